/*
 * Provides the file-selection page of the wizard and hands all of its UI to a FileSelectionControl
 * that it creates and owns, passing itself to that control as the context. The wizard drives the
 * page through its show and hide hooks: showing offers only the Back button and reinitializes the
 * control with no parameters, and hiding persists the control's data. InitWizard instead seeds the
 * control from command-line input, passing the input files and an optional loader password. The
 * remaining properties hold state that is shared with the wizard and the control, and Dispose
 * releases the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Resources;
using Lanrovel.Gui.Wizard;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.ApplicationLoader
{
    internal class FileSelection : IDefaultWizardEntry, IMyWizardEntry, IDisposable
    {
        private FileSelectionControl wizardControl;

        #region IWizardEntry members

        public string NavigationText
        {
            get
            {
                return navigationText;
            }
        }

        readonly string navigationText = Texts.Wizard_Page_Select_file;
        
        private string ftpUser = "admin";
        private string ftpPassword = "admin";

        public FileSelection()
        {
            // The control receives this instance, and the page keeps it from construction until
            // Dispose.
            wizardControl = new FileSelectionControl(this);
        }

        public Control WizardControl
        {
            get
            {
                return wizardControl;
            }
        }

        public void BeforeShow()
        {

        }

        public void AfterShow()
        {
            ShowBackButton = true;
            // Only Back is offered when the page appears.
            ShowNextButton = false;

            // Passing null initializes the control without command-line files, and this happens
            // every time the page is shown.
            wizardControl.Init(null);
        }

        public void BeforeHide()
        {
            // Saves the control's state before the wizard moves away, so the selection survives
            // leaving the page.
            wizardControl.PersistDataByNext();
        }

        public void AfterHide()
        {

        }

        public void Cancel()
        {
            // Cancelling ends the whole application, not only this page.
            System.Windows.Forms.Application.Exit();
        }

        public void Finish()
        {

        }

        public bool ShowBackButton { get; set; }
        public bool ShowNextButton { get; set; }
        public bool ShowBackToStartButton { get; set; }
        public bool RebootDeviceAfterDownload { get; set; }
        public bool ToStart { get; set; }
        public bool Next { get; set; }

        public IApplicationDataSet ApplicationData { get; set; }
        public Lanrovel.Engineering.IReadOnlyCollection<IConnection> Connection { get; set; }
        public IDevice Device { get; set; }
        public bool ConnectionControlIsInitialized { get; set; }
        public NonBusServerCommunication UseNonBusServerCommunication { get; set; }

        /// <summary>
        /// Gets or sets the FTP user.
        /// </summary>
        /// <value>The FTP user.</value>
        public string FtpUser
        {
            get
            {
                return ftpUser;
            }
            set
            {
                ftpUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the FTP password.
        /// </summary>
        /// <value>The FTP password.</value>
        public string FtpPassword
        {
            get
            {
                return ftpPassword;
            }
            set
            {
                ftpPassword = value;
            }
        }

        public bool DeviceListForceReset { get; set; }

        public int? IntrenalNavigationIndex { get; set; }

        public void InitWizard()
        {
            Dictionary<string, object> parameter = null;
            // With no arguments, or an empty list, parameter stays null, so the control is
            // initialized the same way as in AfterShow.
            if (Main.CmdLineInput != null && Main.CmdLineInput.Any())
            {
                GuiCmdLine cmdLineArgs = new GuiCmdLine(Main.CmdLineInput);
                if (cmdLineArgs.IsInput && cmdLineArgs.InputFiles != null && cmdLineArgs.InputFiles.Any())
                {
                    parameter = new Dictionary<string, object>();
                    // The "File" key carries a new list copied from the input files; "LoaderPwd"
                    // is added only when a loader password was given on the command line.
                    parameter.Add("File", new List<string>(cmdLineArgs.InputFiles));
                    if (cmdLineArgs.HasLoaderPwd)
                    {
                        parameter.Add("LoaderPwd", cmdLineArgs.LoaderPwdValue);
                    }
                }
            }

            wizardControl.Init(parameter);
        }

        #region IDisposable

        public void Dispose()
        {
            // The null check lets Dispose run more than once; after it runs the page holds no
            // control, so WizardControl returns null.
            if (wizardControl != null)
            {
                wizardControl.Dispose();
                wizardControl = null;
            }
        }

        #endregion IDisposable

        #endregion
    }
}
