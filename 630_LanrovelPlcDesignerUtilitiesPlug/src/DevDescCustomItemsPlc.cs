/*
 * Fills the switches from the XML of custom items named DevDescProject. Read visits every element
 * of each item and sends it one of three ways: the SupportOfSoftPlcParameters attributes go to the
 * fix point object; the two nested-object elements have their attributes copied by reflection onto
 * the matching object's properties; any other element sets the property of the same name from its
 * trimmed inner text. ParseValue turns that text into bool, int, Version or string.
 */
using System;
using System.Reflection;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// The plc switches of a device description, read from its "DevDescProject" custom item. Each
    /// element is named like the member it sets and holds the value as text; the fix point support
    /// comes from the SupportOfSoftPlcParameters element (FixPointSupport, FixPointOverWriteEnabled),
    /// the parameter set and parameter file settings from the attributes of their element, named like
    /// their members. What the description leaves out keeps its default (false, 0, empty).
    /// </summary>
    internal class DevDescCustomItemsPlc : IDevDescCustomItemsPlc
    {
        /// <summary>
        /// Matched in Read with ordinal, case-sensitive string equality.
        /// </summary>
        internal const string CustomItemDevDescProject = "DevDescProject";

        private class FixPointSupport : IFixPointSupport
        {
            public bool IsSupported { get; set; }
            public bool IsOverwritable { get; set; }
        }

        private class FieldDeviceParameterSets : IFieldDeviceParameterSets2
        {
            public bool ParSetConfigFileWithParSetChangedDate { get; set; }
            public bool SupportsSaveFieldParameterSets { get; set; }
            public bool I550AdvancedSupported { get; set; }
            public bool SupportsSaveFieldParameterSetsDisableCheckBootProject { get; set; }
        }

        private class SeparatedParameterFile : ISeparatedParameterFile
        {
            public bool IsSupported { get; set; }
            public string Path { get; set; } = string.Empty;
        }

        public string TargetDirectory { get; set; } = string.Empty;
        public string TargetTempDirectory { get; set; } = string.Empty;
        public bool SupportsLicensePoints { get; set; }
        public int CreditPointsOffset { get; set; }
        public bool SupportsSoftPlcParameters { get; set; }
        public bool SoftPlcParaMgrAsIecLibrary { get; set; }
        public bool SoftPlcParaMgrCreateTemplates { get; set; }
        /// <summary>
        /// These three objects are get-only, so the reflection path skips them as not writable;
        /// Read changes their contents in place instead.
        /// </summary>
        public IFixPointSupport SoftPlcParaMgrFixPoint { get; } = new FixPointSupport();
        /// <summary>
        /// The instance also implements IFieldDeviceParameterSets2, and reflection on its concrete
        /// type reaches all four of its properties.
        /// </summary>
        public IFieldDeviceParameterSets SupportFieldDeviceParameterSets { get; } = new FieldDeviceParameterSets();
        public bool SupportsLanrovelMotionCamFiles { get; set; }
        public bool SupportsMultiChecksumCall { get; set; }
        public bool SupportsSavingParValuesInCustomItems { get; set; }
        public bool SupportsSavingParValuesInElreviaParameters { get; set; }
        public bool SupportFASTMotion { get; set; }
        public bool SupportFASTProfile { get; set; }
        /// <summary>
        /// Stays null unless the description gives a version.
        /// </summary>
        public Version MinFASTProfileVersion { get; set; }
        public Version MaxFASTProfileVersion { get; set; }
        public bool SupportOfTaSelection { get; set; }
        public bool SupportOfDualUse { get; set; }
        public bool CreateSlaveLdps { get; set; }
        public bool SupportOfCheckElreviaWebVisu { get; set; }
        public bool SupportNonBlockingLesCommunication { get; set; }
        public bool CreatePlcPrgLibraryList { get; set; }
        public bool CreateHwComponentList { get; set; }
        public ISeparatedParameterFile SupportOfSeperatedParameterFile { get; } = new SeparatedParameterFile();
        public int MaxAllowedCredits { get; set; }
        public bool SupportSelectableParSets { get; set; }
        public bool SupportOfHalDevices { get; set; }

        /// <summary>
        /// Reads every DevDescProject custom item of the device into this object; a later item
        /// overwrites what an earlier one set. A null device leaves the defaults.
        /// </summary>
        internal void Read(IDeviceObject devObj)
        {
            if (devObj == null)
                return;

            foreach (ICustomItem item in devObj.CustomItems)
            {
                if (item.Name != CustomItemDevDescProject)
                    continue;

                XmlDocument document = new XmlDocument();
                // With no resolver, external resources named in the text are not fetched while
                // loading.
                document.XmlResolver = null;
                // Malformed data throws XmlException out of Read, and values taken from earlier
                // items stay set.
                document.LoadXml(item.Data);
                // "*" matches every element at any depth in document order, so nesting does not
                // matter.
                foreach (XmlElement element in document.GetElementsByTagName("*"))
                {
                    if (element.Name == "SupportOfSoftPlcParameters")
                    {
                        FixPointSupport fixPoint = (FixPointSupport)SoftPlcParaMgrFixPoint;
                        if (element.HasAttribute("FixPointSupport"))
                            fixPoint.IsSupported = element.GetAttribute("FixPointSupport").ToLower() == "true";
                        if (element.HasAttribute("FixPointOverWriteEnabled"))
                            fixPoint.IsOverwritable = element.GetAttribute("FixPointOverWriteEnabled").ToLower() == "true";
                    }
                    else if (element.Name == nameof(SupportFieldDeviceParameterSets) || element.Name == nameof(SupportOfSeperatedParameterFile))
                    {
                        // GetValue returns the live nested object, so the values set below persist
                        // in it.
                        object target = GetType().GetProperty(element.Name).GetValue(this);
                        foreach (PropertyInfo property in target.GetType().GetProperties())
                        {
                            // For example, an attribute IsSupported="true" sets IsSupported to
                            // true, and Path="x" sets Path to "x"; attribute values are not
                            // trimmed, unlike inner text.
                            if (element.HasAttribute(property.Name))
                                property.SetValue(target, ParseValue(property.PropertyType, element.GetAttribute(property.Name)));
                        }
                    }
                    else
                    {
                        // Names matching no public property give null and are skipped, as are
                        // get-only properties.
                        PropertyInfo property = GetType().GetProperty(element.Name);
                        if (property != null && property.CanWrite)
                            property.SetValue(this, ParseValue(property.PropertyType, element.InnerText.Trim()));
                    }
                }
            }
        }

        private static object ParseValue(Type type, string text)
        {
            if (type == typeof(bool))
                return text.ToLower() == "true";
            if (type == typeof(int))
                return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            // "1.2.3" gives Version 1.2.3; the text needs two to four numeric components, or the
            // constructor throws.
            if (type == typeof(Version))
                return new Version(text);
            // String properties such as TargetDirectory take the text unchanged.
            return text;
        }
    }
}
