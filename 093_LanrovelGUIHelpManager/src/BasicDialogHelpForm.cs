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
    [HelpDialogReferenceName("BasicDialogHelpForm")]
    [System.CLSCompliant(true)]
    public class BasicDialogHelpForm : Form
    {
        /// <summary>
        /// Help Provider.
        /// </summary>
        protected IHelpProvider helpProviderVar;

        /// <summary>
        /// Creates a new instance of the help manager.
        /// </summary>
        protected BasicDialogHelpForm()
            : base()
        {
            // Subscribed in the constructor so every derived form answers the help key without
            // extra wiring.
            HelpRequested += BasicDialogHelpControlHelpRequested;
        }

        /// <summary>
        /// Provides access to the help provider.
        /// </summary>
        public virtual IHelpProvider HelpProvider
        {
            get { return helpProviderVar ?? null; }
            // Null assignments are ignored, so the provider cannot be cleared through this
            // property.
            set { if (value != null) helpProviderVar = value; }
        }

        /// <summary>
        /// Help request method.
        /// </summary>
        public void BasicDialogHelpControlHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            // Help opens only for a plain help key press; with modifiers the event is left alone.
            if (ModifierKeys != Keys.None)
            {
                return;
            }

            var chm = SystemManager.GetService<IHelpChmFiles>();
            if (chm == null)
            {
                // With no help service registered the event stays unhandled.
                return;
            }

            if (chm.ShowDialogHelp(this, HelpProvider) == true)
            {
                helpEvent.Handled = true;
            }
        }
    }
}
