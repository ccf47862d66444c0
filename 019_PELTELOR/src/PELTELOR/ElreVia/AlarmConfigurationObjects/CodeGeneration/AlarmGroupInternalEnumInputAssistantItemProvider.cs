using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Provider of input assistant items for internally used alarm group IDs enumeration
    /// </summary>
    [TypeGuid("{0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6}")]
    internal sealed class AlarmGroupInternalEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2, IGeneratedCodeInputAssistantItemProvider
    {
        /// <summary>
        /// Returns the small sized icon for the item provider
        /// </summary>
        public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), $"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");

        /// <summary>
        /// Returns html documentation to be shown in the description box.
        /// </summary>
        /// <param name="stItem">Name of the entry</param>
        /// <returns>Name of the bitmap or html file to be shown in the description box.</returns>
        public string GetHtmlDocumentation(string stItem)
        {
            // Null means no HTML file; plain text comes from GetDocumentation instead.
            return null;
        }

        /// <summary>
        /// Returns the name of the item provider
        /// </summary>
        public string Provider => Strings.AlarmConfigurationProvider;

        #region IGeneratedCodeInputAssistantItemProvider2 Members

        /// <summary>
        /// Returns the image that is shown in the auto completion list in the IAssist.
        /// </summary>
        /// <param name="stItem">Actually requested item of the item provider.</param>
        /// <param name="stParentItem">The higher level (parent) item.</param>
        /// <returns>Image that can be shown in the auto completion list in the IAssist.</returns>
        public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            // Every embedded item gets the same group icon regardless of stItem or stParentItem.
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), $"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
        }

        /// <summary>
        /// Returns the html documentation to be shown in the info tool tip window.
        /// </summary>
        /// <param name="stItem">Actually requested item of the item provider</param>
        /// <param name="stParentItem">The higher level (parent) item</param>
        /// <returns>Name of the html file to be shown in the info tool tip window</returns>
        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;
        }

        #endregion

        #region IGeneratedCodeInputAssistantItemProvider Members

        /// <summary>
        /// Returns the documentation to be shown in the description box.
        /// </summary>
        /// <param name="stItem">The one and only entry for this item provider</param>
        /// <returns>The documentation</returns>
        public string GetDocumentation(string stItem)
        {
            // One text is used for the whole enum; stItem is not looked at.
            return Strings.AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text;
        }

        /// <summary>
        /// Returns the documentation to be shown in the info tool tip window.
        /// </summary>
        /// <param name="stItem">Actually requested item of the item provider</param>
        /// <param name="stParentItem">The higher level (parent) item</param>
        /// <returns>String containing the meta description</returns>
        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            string iaDoc = null;

            // Only members built as "ID_" plus a name get a tooltip, so the placeholder
            // "ID_NoAlarmGroups" shows "NoAlarmGroups"; other items return null.
            if (stItem.StartsWith("ID_"))
            {
                // Skips the three characters of "ID_", e.g. "ID_Motor" yields "Motor".
                string alarmGroupName = stItem.Substring(3);
                // The resource text must contain a {0} placeholder; a null stItem would throw
                // above.
                iaDoc = String.Format(Strings.AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, alarmGroupName);
            }

            return iaDoc;
        }

        #endregion
    }
}
