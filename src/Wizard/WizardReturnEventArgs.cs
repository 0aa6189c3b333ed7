/*
 * Event arguments that carry a wizard result and an untyped payload, together with their handler
 * delegate; both values are set once, in the constructor.
 */
using System;

namespace RaldaDor.bsDDEditorUI.Wizard
{
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);

    public class WizardReturnEventArgs : EventArgs
    {
        public WizardResult Result { get; private set; }

        public object Data { get; private set; }

        public WizardReturnEventArgs(WizardResult result, object data)
        {
            Result = result;
            Data = data;
        }
    }
}
