/*
 * Reads an upper version limit for a plug-in from a dependency element. The element allows PlugIn,
 * Version and Annotation children and no attributes. PlugIn must parse as a GUID and Version as a
 * version, and both are required. Annotation is accepted but not read. The values land in auto
 * properties that callers may replace later.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal class MaximumPlugInVersionDependency : IMaximumPlugInVersionDependency, IHasAssociatedOnlineHelpTopic
    {
        #region constructors

        internal MaximumPlugInVersionDependency(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            XmlHelper.CheckAllowedElementsNoAttributes(element, "PlugIn", "Version", "Annotation");
            PlugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
            MaximumVersion = XmlHelper.GetRequiredVersionElement(element, "Version");
        }

        #endregion

        #region IMaximumPlugInVersionDependency Members

        public Version MaximumVersion { get; set; }

        public Guid PlugInGuid { get; set; }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// No keyword is given; the help topic is located only by the fixed URL below.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return @"ELREVIA_Package_Designer.chm::/PD_MaximumPlugInVersionDependency.htm";
        }

        #endregion
    }
}
