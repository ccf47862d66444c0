/*
 * Supplies input-assistant icons and documentation for the generated alarm-group ID enum. It is
 * registered under the GUID that AlarmGroupEnumGenerator writes into its identifying attribute.
 * The enum-level text is the same for every item, while members starting with ID_ get text naming
 * the group.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    [TypeGuid("{BE10C9AB-C8D2-477E-840E-881BB4FC7A45}")]
    internal sealed class AlarmGroupEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
    {
        #region IGeneratedCodeInputAssistantItemProvider type implementation

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                IResourceManager rm = ((IEngine)APEnvironment.Engine).ResourceManager;
                // The configuration icon is used for the enum; its members get the group icon.
                return rm.GetIcon(GetType(), @"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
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
            return rm.GetIcon(GetType(), @"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
        }

        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;    // no HTML documentation implemented
        }

        public string GetDocumentation(string stItem)
        {
            // The item name is ignored; the resource texts are concatenated with line breaks and
            // are not passed through String.Format.
            return               
                Strings.AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text + ": AlarmManager.g_AlarmHandler.RaiseEvent." + Environment.NewLine +             
                Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text + Environment.NewLine + Environment.NewLine +
                Strings.AlarmGroupEnumAdditionalUsages_Text;
        }

        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            string stEnumItemDocu = null;
            // Other items yield null; "ID_Motor" gives "Motor" as the {0} argument.
            if (stItem.StartsWith("ID_"))
            {
                string stEnumValue = stItem.Substring(3);

                stEnumItemDocu = String.Format(
                    Strings.AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text,
                    stEnumValue);
            }
            return stEnumItemDocu;
        }
        #endregion
    }
}
