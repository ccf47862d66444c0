using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages
{
    /// <summary>
    /// Message-Category for Alarm Management.
    /// </summary>
    [TypeGuid("{BAF0BC39-FAFB-4369-9581-BF8B0A686070}")]
    internal sealed class AlarmManagementMessageCategory : IMessageCategory
    {
        #region AddMessage

        /// <summary>
        /// Adds an error message to the message category.
        /// </summary>
        /// <param name="stErrMsg">The error message to be displayed.</param>
        /// <param name="iProjectHandle">The handle to the project in which the error occurred.</param>
        /// <param name="gdObject">The GUID of the faulty object.</param>
        /// <param name="position">The position of the error message.</param>
        internal static void AddErrorMessage(string stErrMsg, int iProjectHandle, Guid gdObject, EditorPosition position)
        {
            // Every error is filed under this one lazily created category object, so they all
            // appear together in the message view.
            IMessageCategory messageCategory = Instance;
            AlarmManagementMessage message = new AlarmManagementMessage();
            message.ProjectHandle = iProjectHandle;
            message.Severity = Severity.Error;
            message.Text = stErrMsg;
            message.ObjectGuid = gdObject;
            // Only Position is filled from the editor position, so PositionOffset and Length keep
            // their default of 0.
            message.Position = (long)position;
            APEnvironment.MessageStorage.AddMessage(messageCategory, message);
        }

        #endregion

        #region Private fields

        private static AlarmManagementMessageCategory _instance;

        #endregion //Private fields

        #region Private methods/properties

        /// <summary>
        /// Private constructor
        /// </summary>
        private AlarmManagementMessageCategory()
        {
        }

        /// <summary>
        /// Returns the message-category instance. Creates it if needed.
        /// </summary>
        private static AlarmManagementMessageCategory Instance
        {
            get
            {
                // Created on first use, then reused for every later message.
                if (_instance == null)
                {
                    _instance = new AlarmManagementMessageCategory();
                }
                return _instance;
            }
        }

        #endregion //Private methods/properties

        #region Implementation of IMessageCategory

        /// <summary>
        /// Text to be displayed in MessageView.
        /// </summary>
        public string Text
        {
            get { return Strings.MessageCategory_Text; }
        }

        /// <summary>
        /// The icon
        /// </summary>
        public Icon Icon
        {
            get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmConfigurationSmall"); }
        }

        #endregion
    }
}
