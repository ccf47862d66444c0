using System;
using System.Diagnostics;
using System.Threading;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
    /// <summary>
    /// Help-menu command that opens the feedback survey in the default browser, choosing the page
    /// by the UI language.
    /// </summary>
    [TypeGuid("{40A5D509-FA27-476F-A0E9-0480C00D57E1}")]
    public class CommandLanrovelFeedbackPage : IStandardCommand
    {
        /// <summary>
        /// Same category GUID as the homepage command, so both entries land in the Help menu.
        /// </summary>
        private static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");
        private static readonly string[] BATCH_COMMAND = new string[] {"help", "Lanrovel Feedback Page"};

        /// <summary>
        /// English page; it is used for every UI language except German.
        /// </summary>
        private static readonly string LANROVEL_FEEDBACK_EN =
            "https://feedback.vendor.example/form/survey";

        /// <summary>
        /// German page, chosen only when the two-letter UI language is "de".
        /// </summary>
        private static readonly string LANROVEL_FEEDBACK_DE =
            "https://feedback.vendor.example/form/survey";

        #region IStandardCommand Members

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public void AddedToUI()
        { }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public Guid Category
        {
            get { return GUID_HELPCOMMANDCATEGORY; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string Description
        {
            get
            {
                return Properties.Resources.FeedbackMenuItemText;
            }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // CurrentUICulture is read on the calling thread at run time, so a language switch
            // applies on the next click. On .NET Framework, Process.Start with a URL hands it to
            // the shell, which opens the registered browser.
            Process.Start(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant() == "de" ? LANROVEL_FEEDBACK_DE : LANROVEL_FEEDBACK_EN);
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if(bContextMenu)
                return false;
            return true;
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return Properties.Resources.UserFeedback; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string Name
        {
            get { return Properties.Resources.FeedbackMenuItemText; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public void RemovedFromUI()
        { }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return Properties.Resources.UserFeedback; }
        }

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string ToolTipText
        {
            get { return Properties.Resources.FeedbackMenuItemText; }
        }

        #endregion
    }
}
