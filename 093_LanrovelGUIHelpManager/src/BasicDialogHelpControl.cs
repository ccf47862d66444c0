using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;

namespace Lanrovel.GUI.HelpManager
{
    /// <summary>
    /// Provides help function for dialog controls.
    /// </summary>
    [HelpContextType(HelpTargetContext.Dialogs)]
    [HelpDialogReferenceName("BasicDialogHelpControl")]
    [CLSCompliant(true)]
    public class BasicDialogHelpControl : UserControl
    {
        /// <summary>
        /// Stays null until a non-null provider is assigned, so help may be requested with no
        /// provider.
        /// </summary>
        private IHelpProvider helpProvider;

        /// <summary>
        /// Creates a ne instance of the help manager.
        /// </summary>
        protected BasicDialogHelpControl()
            : base()
        {
            HelpRequested += BasicDialogHelpControlHelpRequested;
        }

        /// <summary>
        /// Calls the dialog help.
        /// </summary>
        public bool CallDialogHelp()
        {
            return CallHelp();
        }

        /// <summary>
        /// Provides access to the help provider.
        /// </summary>
        public virtual IHelpProvider HelpProvider
        {
            get { return helpProvider ?? null; }
            // Null assignments are ignored, so once set the provider can be replaced but never
            // cleared.
            set { if (value != null) helpProvider = value; }
        }

        /// <summary>
        /// Help request method.
        /// </summary>
        protected void BasicDialogHelpControlHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            // Any held modifier key skips help and leaves the event unhandled for other handlers.
            if (ModifierKeys != Keys.None)
            {
                return;
            }

            if (CallHelp() == true)
            {
                // Handled is set only when the help page opened, so a failed lookup lets the
                // request bubble on.
                helpEvent.Handled = true;
            }
        }

        private bool CallHelp()
        {
            var chm = SystemManager.GetService<IHelpChmFiles>();
            // Without a registered help service no help is shown and false is returned.
            if (chm == null)
            {
                return false;
            }

            return chm.ShowDialogHelp(this, HelpProvider);
        }
    }
}
