/*
 * One shared category under which alarm management messages are filed into
 * APEnvironment.MessageStorage. Callers can use the static AddMessage or the interface AddMessage.
 * Both wrap their arguments in an AlarmManagementMessage, casting the EditorPosition to long, and
 * store it under the instance held in Singleton. Because of this, every message added through
 * these paths refers to the same category object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Message category for alarm management messages.
    /// </summary>
    [TypeGuid("{41DB65B7-AAA7-484F-BB34-E7631996A6BB}")]
    internal class AlarmManagementMessageCategory : IMessageCategory, IAlarmManagementMessageCategory
    {
        /// <summary>
        /// Created once during type initialization. Both AddMessage paths file their messages under
        /// this instance.
        /// </summary>
        private static AlarmManagementMessageCategory s_singleton = new AlarmManagementMessageCategory();

        public static IMessageCategory Singleton
        {
            get { return s_singleton; }
        }

        #region IMessageCategory Members

        public string Text
        {
            get
            {
                // The display name comes from the localized resource strings.
                return Strings.AlarmManagement;
            }
        }

        public Icon Icon
        {
            get
            {
                // No icon is supplied for this category; callers receive null.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Adds a message under the singleton category.
        /// </summary>
        public static void AddMessage(string stErrMsg, int iProjectHandle, System.Guid gdObject, EditorPosition position, Severity severity)
        {
            IMessageCategory category = Singleton;
            // The EditorPosition is stored as a long in the message's Position. PositionOffset and
            // Length stay 0.
            AlarmManagementMessage message = new AlarmManagementMessage(stErrMsg, iProjectHandle, gdObject, (long)position, severity);
            APEnvironment.MessageStorage.AddMessage(category, message);
        }

        #region IAlarmManagementMessageCategory Member

        /// <summary>
        /// Explicit interface version of the static helper, with identical steps. It returns true
        /// unconditionally, whatever the storage did with the message.
        /// </summary>
        bool IAlarmManagementMessageCategory.AddMessage(string stErrMsg, int iProjectHandle, System.Guid gdObject, EditorPosition position, Severity severity)
        {
            IMessageCategory category = Singleton;
            AlarmManagementMessage message = new AlarmManagementMessage(stErrMsg, iProjectHandle, gdObject, (long)position, severity);
            APEnvironment.MessageStorage.AddMessage(category, message);
            return true;
        }

        #endregion
    }
}
