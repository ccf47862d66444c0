/*
 * Adds checks to a motor data XML document that go beyond what the XSD schema enforces, and loads
 * that XSD from the directory of the entry assembly. BeyondSchemaValidation reads the common data
 * group first. Depending on the motor type, it then requires certain equivalent-circuit entries
 * and a saturation group, and it rejects one manufacturer value. Every failed check throws a plain
 * Exception with a resource-formatted message. SearchMdxfSchema returns null when the assembly,
 * its directory or the schema file is missing, but a schema that exists and fails to load ends in
 * an exception from the handler.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace SelleVik.Mdxf
{
    public class MdxfValidator
    {
        /// <summary>
        /// A null document or one with no root element passes silently. The XPath paths are
        /// relative to the root element, so Motor must be a direct child of the root. Checking
        /// stops at the first missing element.
        /// </summary>
        public static void BeyondSchemaValidation(XmlDocument mdxfXmlDocument)
        {
            // Nachdem das MDXF Schema geprüft wurde, fügen wir zusätzliche Prüfungen hinzu

            if (mdxfXmlDocument?.DocumentElement == null)
            {
                return;
            }

            XmlNode propertyGroupCommonDataNode = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_CommonData");
            if (propertyGroupCommonDataNode == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_CommonData"));
            }

            // Prüfungen abhängig vom Motortyp
            if ((propertyGroupCommonDataNode.SelectSingleNode("MotorType") is XmlElement motorTypeElement) && !String.IsNullOrEmpty(motorTypeElement.InnerText))
            {
                // In PropertyGroup_EquivalentCircuit gibt es folgende optionale Einträge:
                //   EmfConstant
                //   MutualInductance
                //   RotorResistance
                //   MagnetisingCurrent
                XmlNode propertyGroupEquivalentCircuitNode = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_EquivalentCircuit");
                // This group is required for any non-empty motor type, even one that matches none
                // of the names tested below.
                if (propertyGroupEquivalentCircuitNode == null)
                {
                    throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_EquivalentCircuit"));
                }

                // Regeln, die sich aus der Motortype ergeben
                if (motorTypeElement.InnerText.Equals("Synchronous servo motor"))
                {
                    // bei synchronen Servomotoren:
                    //   EmfConstant ist Pflicht
                    XmlNode emfConstantNode = propertyGroupEquivalentCircuitNode.SelectSingleNode("EmfConstant");
                    if (emfConstantNode == null)
                    {
                        throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElementWhichIsMandatory, "EmfConstant", motorTypeElement.InnerText));
                    }
                }

                // Both motor types share the same four required entries.
                // PropertyGroup_Saturation_Lh is looked up under Motor, not inside the equivalent
                // circuit group.
                if (motorTypeElement.InnerText.Equals("Asynchronous servo motor") || motorTypeElement.InnerText.Equals("Three-phase AC motor"))
                {
                    // bei asynchronen Servomotoren:
                    //   MutualInductance ist Pflicht
                    //   RotorResistance ist Pflicht
                    //   MagnetisingCurrent ist Pflicht
                    //   PropertyGroup_Saturation_Lh ist Pflicht
                    // bei 3-phasen Motoren:
                    //   MutualInductance ist Pflicht
                    //   RotorResistance ist Pflicht
                    //   MagnetisingCurrent ist Pflicht
                    //   PropertyGroup_Saturation_Lh ist Pflicht
                    XmlNode mutualInductanceNode = propertyGroupEquivalentCircuitNode.SelectSingleNode("MutualInductance");
                    if (mutualInductanceNode == null)
                    {
                        throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElementWhichIsMandatory, "MutualInductance", motorTypeElement.InnerText));
                    }

                    XmlNode rotorResistanceNode = propertyGroupEquivalentCircuitNode.SelectSingleNode("RotorResistance");
                    if (rotorResistanceNode == null)
                    {
                        throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElementWhichIsMandatory, "RotorResistance", motorTypeElement.InnerText));
                    }

                    XmlNode magnetisingCurrentNode = propertyGroupEquivalentCircuitNode.SelectSingleNode("MagnetisingCurrent");
                    if (magnetisingCurrentNode == null)
                    {
                        throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElementWhichIsMandatory, "MagnetisingCurrent", motorTypeElement.InnerText));
                    }

                    XmlNode propertyGroupSaturationLhNode = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_Saturation_Lh");
                    if (propertyGroupSaturationLhNode == null)
                    {
                        throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElementWhichIsMandatory, "PropertyGroup_Saturation_Lh", motorTypeElement.InnerText));
                    }
                }
            }

            // Der Hersteller darf nicht Lanrovel sein
            if ((mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/MotorIdentity/Manufacturer") is XmlElement manufacturerElement) && !String.IsNullOrEmpty(manufacturerElement.InnerText) && manufacturerElement.InnerText.ToUpperInvariant().Trim().Equals("LANROVEL"))
            {
                // Unlike the motor type checks, this comparison trims and upper-cases the text
                // first, so a lower-case value with spaces around it still matches. The message
                // reports the raw text.
                throw new Exception(Definitions.GetFormattedString(MdxfResources.ValueIsNotAllowedToBeUsed, manufacturerElement.InnerText, "Manufacturer"));
            }
        }

        /// <summary>
        /// Returns a set holding a single schema. A null result means not found, so callers must
        /// test for it.
        /// </summary>
        internal static XmlSchemaSet SearchMdxfSchema()
        {
            // Get path of entry assembly
            Assembly currentAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when no managed entry point exists, for example under
            // some hosts.
            if (null == currentAssembly)
            {
                return null;
            }

            string path = Path.GetDirectoryName(currentAssembly.Location);
            if (path == null)
            {
                return null;
            }

            // append file name of MDXF xsd schema
            string mdxfSchemaPath = Path.Combine(path, "MotorDataExchangeFormat.xsd");

            if (!File.Exists(mdxfSchemaPath))
            {
                return null;
            }

            XmlSchema mdxfSchema;
            // The reader is disposed right after parsing, because XmlSchema.Read has already built
            // the full object model in memory.
            using (XmlReader mdxfSchemaReader = XmlReader.Create(mdxfSchemaPath))
            {
                // Because a handler is passed, schema errors and warnings go to the handler
                // instead of being raised as XmlSchemaException.
                mdxfSchema = XmlSchema.Read(mdxfSchemaReader, LoadMdxfSchemaValidationEventHandler);
            }

            XmlSchemaSet mdxfSchemaSet = new XmlSchemaSet();

            // The set is not compiled here; compilation happens when it is used for validation or
            // compiled explicitly.
            mdxfSchemaSet.Add(mdxfSchema);

            return mdxfSchemaSet;
        }

        private static void LoadMdxfSchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // The message, position and severity in e are discarded, so even a warning aborts the
            // loading with a generic message.
            throw new Exception(MdxfResources.ErrorWhileLoadingMdxfSchema);
        }
    }
}
