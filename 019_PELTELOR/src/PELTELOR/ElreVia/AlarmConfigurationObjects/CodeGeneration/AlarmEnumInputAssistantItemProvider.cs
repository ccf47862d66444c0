/*
 * Supplies input-assistant icons and documentation for generated alarm ID enums. It is registered
 * under the same type GUID that AlarmEnumGeneratorBase writes into each enum's identifying
 * attribute. Documentation is produced only for enum names of the form Alm_<group>_Alarm_IDs and
 * for members starting with ID_; the group name is recovered by stripping that prefix and suffix.
 * No HTML documentation is provided.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    [TypeGuid("{43FE0B64-671E-4699-A719-A163A9383E89}")]
    internal sealed class AlarmEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
    {
        #region IGeneratedCodeInputAssistantItemProvider type implementation

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                IResourceManager rm = ((IEngine)APEnvironment.Engine).ResourceManager;
                // The alarm group icon is used for the enum itself; embedded members get the
                // single-alarm icon.
                return rm.GetIcon(GetType(), @"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
            }
        }

        public string GetHtmlDocumentation(string stItem)
        {
            return null;
        }
        #endregion

        #region IGeneratedCodeInputAssistantItemProvider2 type implementation

        public string Provider
        {
            get { return Strings.AlarmConfigurationProvider; }
        }

        public System.Drawing.Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            IResourceManager rm = ((IEngine)APEnvironment.Engine).ResourceManager;
            return rm.GetIcon(GetType(), @"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmSmall.ico");
        }

        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;    // no HTML documentation implemented
        }

        private string GetAlarmGroupName(string stEnumName)
        {
            string prefix = "Alm_";
            string postfix = "_Alarm_IDs";

            string stAlarmGroupName = null;
            if (stEnumName.StartsWith(prefix) && stEnumName.EndsWith(postfix))
            {
                // Returns null when the name lacks either the prefix or the suffix;
                // "Alm_Motor_Alarm_IDs" yields Substring(4, 19 - 4 - 10) = "Motor".
                stAlarmGroupName = stEnumName.Substring(prefix.Length, stEnumName.Length - prefix.Length - postfix.Length);
            }
            return stAlarmGroupName;
        }

        public string GetDocumentation(string stItem)
        {
            string stEnumDocu = null;
            string stAlarmGroupName = GetAlarmGroupName(stItem);
            // An empty or missing group name leaves the result null, so no documentation is shown.
            if (!String.IsNullOrEmpty(stAlarmGroupName))
            {
                // The group name fills the {0} placeholder in the combined resource texts.
                stEnumDocu = String.Format(
                    Strings.AlarmEnumInputAssistantItemProviderHtmlDocu_Text + ": AlarmManager.g_AlarmHandler.RaiseEvent." + Environment.NewLine +
                    Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text + Environment.NewLine + Environment.NewLine +
                    Strings.AlarmEnumAdditionalUsages_Text,
                    stAlarmGroupName);

            }
            return stEnumDocu;
        }

        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            string stEnumItemDocu = null;
            string stAlarmGroupName = GetAlarmGroupName(stParentItem);
            // Both the member prefix and a parsable parent enum name are required; otherwise null
            // is returned.
            if (stItem.StartsWith("ID_") && !String.IsNullOrEmpty(stAlarmGroupName))
            {
                // "ID_Overheat" gives "Overheat", formatted as {0}, with the group name as {1}.
                string stEnumValue = stItem.Substring(3);

                stEnumItemDocu = String.Format(
                    Strings.AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text,
                    stEnumValue, stAlarmGroupName);
            }
            return stEnumItemDocu;
        }
        #endregion
    }
}
