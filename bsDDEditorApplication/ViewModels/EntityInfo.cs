namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    /// <summary>
    /// An entity file of the open project, as listed in the main window.
    /// </summary>
    public class EntityInfo
    {
        /// <summary>
        /// Class name, that is the file name without extension.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Pset or Qset, from the folder that holds the file.
        /// </summary>
        public WizardViewModel.Filter EntityType { get; set; }

        public string File { get; set; }
    }
}
