using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Provider of input assistant items for internally used alarm class IDs enumeration
    /// </summary>
    [TypeGuid("{57FD3019-C8EE-47A1-8E78-A63528DEB35F}")]
    internal sealed class AlarmClassInternalEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2, IGeneratedCodeInputAssistantItemProvider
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
            // Null means no HTML file; plain text comes from GetDocumentation.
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
            // All embedded items share the class icon regardless of the arguments.
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), $"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassSmall.ico");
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
            return Strings.AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text;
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

            // Only "ID_" members get a tooltip; the placeholder shows "NoAlarmClasses", and a null
            // stItem throws.
            if (stItem.StartsWith("ID_"))
            {
                // Namespaced members keep underscores, e.g. "ID_A_B_C" yields "A_B_C", not the
                // dotted name.
                string alarmClassName = stItem.Substring(3);
                // The resource text must contain a {0} placeholder for the name.
                iaDoc = String.Format(Strings.AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, alarmClassName);
            }

            return iaDoc;
        }

        #endregion
    }
}
