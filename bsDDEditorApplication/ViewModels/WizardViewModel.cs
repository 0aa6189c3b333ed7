namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    public class WizardViewModel
    {
        #region const and enum
        public enum Filter { Undefined, Pset, Qset };
        #endregion
    }
}
