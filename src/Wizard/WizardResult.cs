/*
 * Outcome that a wizard page returns: Finished keeps the choices, Canceled drops them.
 */
namespace RaldaDor.bsDDEditorUI.Wizard
{
    public enum WizardResult { Finished, Canceled };
}
