/*
 * Converts an LXD motor description into an MDXF XML document and offers static checks a caller
 * can run on the LXD first. The check methods (motor document, missing user package id,
 * incomplete, unknown compatibility entries) each read the motor identity, properties or
 * compatibility list and return a flag; none of them is called by Convert. Convert builds the root
 * element and hands off to CreateMotor, which writes the identity and then each property group in
 * a fixed order, so the element order in the output follows that call sequence. Each group pulls
 * named items from named partitions of the motor data set and writes only items that have a value,
 * formatting numbers through GetNumericValue. Several groups are removed again when they end up
 * without children.
 */
#region Using directives

using DorsaVo;
using DorsaVo.Common;
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Collections.Generic;

#endregion

namespace SelleVik.Mdxf
{
    #region Class MotorLxd2MdxfConverter

    /// <summary>
    /// Converter from LXD-MotorDescription to MDXF
    /// </summary>
    public class MotorLxd2MdxfConverter
    {
        #region Constants

        /// <summary>
        /// Used both as the name of the LXD property read for user motors and as the name of the
        /// attribute written on the Motor element.
        /// </summary>
        private const string UserPackageId = "UserPackageId";
        /// <summary>
        /// Together with the category below, forms the only compatibility entry that
        /// ContainsUnknownCompatibilityEntries accepts.
        /// </summary>
        private const string MotorsWithUserPackageIdInstallStrategySupported = "MotorsWithUserPackageIdInstallStrategySupported";
        private const string CompatibilityCategoryRequest = "Request";

        #endregion // Constants

        #region Public static methods

        /// <summary>
        /// Only passes through the LXD's own IsMotorDocument flag; a null argument throws
        /// ArgumentNullException.
        /// </summary>
        public static bool IsMotorDescription(LXD lxd)
        {
            if (lxd == null)
                throw new ArgumentNullException(nameof(lxd));

            return lxd.IsMotorDocument;
        }

        /// <summary>
        /// Returns true when the motor or its identity is absent, false for a non-user motor, and
        /// for a user motor true only when the UserPackageId property value is null or empty.
        /// </summary>
        public static bool MissingUserPackageId(LXD lxd)
        {
            if (lxd == null)
                throw new ArgumentNullException(nameof(lxd));

            // A missing motor or identity counts as missing, so callers treat an unusable document
            // the same as one lacking the id.
            if (lxd.Motor?.MotorIdentity == null)
                return true;

            // Non-user motors take their id from the file name in CreateMotor, so they never need
            // the property.
            if (!lxd.Motor.MotorIdentity.UserMotor)
                return false;

            string productCode = lxd.Motor.GetPropertyValue(UserPackageId);
            return string.IsNullOrEmpty(productCode);
        }

        /// <summary>
        /// True when the motor or identity is missing; otherwise true only for a user motor whose
        /// InComplete flag is set, so non-user motors are never reported as incomplete.
        /// </summary>
        public static bool IsInComplete(LXD lxd)
        {
            if (lxd == null)
                throw new ArgumentNullException(nameof(lxd));

            if (lxd.Motor?.MotorIdentity == null)
                return true;

            return lxd.Motor.MotorIdentity.UserMotor && lxd.Motor.InComplete;
        }

        /// <summary>
        /// Throws ArgumentNullException when either the LXD or its Motor is null, unlike the other
        /// checks, which accept a null Motor.
        /// </summary>
        public static bool ContainsUnknownCompatibilityEntries(LXD lxd)
        {
            if (lxd?.Motor == null)
                throw new ArgumentNullException(nameof(lxd));

            // No compatibility section or an empty entry list means nothing is unknown.
            if (lxd.Motor.Compatibility == null || lxd.Motor.Compatibility.Entries.Count == 0)
                return false;

            foreach (LXDCompatibilityEntry entry in lxd.Motor.Compatibility.Entries)
            {
                // Stops at the first entry whose category/name pair is not on the supported list;
                // one unsupported entry is enough for true.
                if (!LxdCompatibilityEntryIsSupported(entry.Category, entry.Name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Throws ArgumentNullException when the LXD, its motor, the motor identity or the motor
        /// data set is null, because every group builder dereferences these without checking. The
        /// document is returned in memory and not saved.
        /// </summary>
        public static XmlDocument Convert(LXD lxd)
        {
            if (lxd?.Motor?.MotorIdentity == null || lxd.Motor?.MotorDataSet == null)
                throw new ArgumentNullException(nameof(lxd));

            // Root element is created and appended before the SchemaVersion attribute is set to
            // the fixed value "1.0".
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement xmlElement = xmlDocument.CreateElement("MotorDataExchangeFormat");
            xmlDocument.AppendChild(xmlElement);
            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("SchemaVersion");
            xmlAttribute.Value = "1.0";
            xmlElement.Attributes.Append(xmlAttribute);

            // Builds the whole Motor subtree under the root; all further content hangs below it.
            CreateMotor(xmlDocument, xmlElement, lxd);

            return xmlDocument;
        }

        #endregion // Public static methods

        #region Private members

        /// <summary>
        /// Case-sensitive comparison of both parts against each pair; a null category or name never
        /// matches, because Equals is called on the stored strings.
        /// </summary>
        private static bool LxdCompatibilityEntryIsSupported(string category, string name)
        {
            foreach (Tuple<string, string> tuple in SupportedLxdCompatibilityEntries)
            {
                if (tuple.Item1.Equals(category) && tuple.Item2.Equals(name))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Expression-bodied, so each access builds a new one-element list; adding a tuple here
        /// widens what counts as a supported compatibility entry.
        /// </summary>
        private static IList<Tuple<String, String>> SupportedLxdCompatibilityEntries =>
            new List<Tuple<String, String>>()
            {
                new Tuple<string, string>(CompatibilityCategoryRequest, MotorsWithUserPackageIdInstallStrategySupported),
            };

        /// <summary>
        /// Writes the Motor element with its UserPackageId attribute, then calls the identity and
        /// group builders in the order the MDXF elements should appear.
        /// </summary>
        private static void CreateMotor(XmlDocument xmlDocument, XmlNode xmlParent, LXD lxd)
        {
            XmlElement xmlElement = xmlDocument.CreateElement("Motor");
            xmlParent.AppendChild(xmlElement);

            // The attribute is appended before it has a value; the assignments below set the value
            // on the same attached node.
            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(UserPackageId);
            xmlElement.Attributes.Append(xmlAttribute);

            // For user motors the stored property wins when it has text; otherwise the id is built
            // from identity fields, e.g. VendorName "V1", ProductFamily "F2", ProductName "P3"
            // give "V1_F2_P3".
            if (lxd.Motor.MotorIdentity.UserMotor)
            {
                LXDProperty property = lxd.Motor.GetProperty(UserPackageId);
                if (property != null && !string.IsNullOrEmpty(property.Value))
                {
                    xmlAttribute.Value = property.Value;
                }
                else
                {
                    xmlAttribute.Value = lxd.Motor.MotorIdentity.VendorName + "_" + lxd.Motor.MotorIdentity.ProductFamily + "_" + lxd.Motor.MotorIdentity.ProductName;
                }
            }
            else
            {
                // Non-user motors use the LXD file name without directory or extension, e.g.
                // "abc.lxd" becomes "abc"; a null FileName makes GetFileNameWithoutExtension
                // return null, which turns into InvalidOperationException.
                xmlAttribute.Value = Path.GetFileNameWithoutExtension(lxd.FileName) ?? throw new InvalidOperationException();
            }
            // Caps the id at 128 characters by cutting off the tail, whichever branch produced it.
            if (128 < xmlAttribute.Value.Length)
            {
                xmlAttribute.Value = xmlAttribute.Value.Substring(0, 128);
            }

            // CommonData and EquivalentCircuit are always emitted, even when empty; the later
            // groups may be skipped or removed when they have no data.
            CreateMotorIdentity(xmlDocument, xmlElement, lxd);
            CreatePropertyGroupCommonData(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupEquivalentCircuit(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupSaturationLss(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupSaturationLh(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupMotorUtilization(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupMotorTemperatureMonitoring(xmlDocument, lxd, xmlElement);
            CreatePropertyGroupBehaviorOfMagnets(xmlDocument, lxd, xmlElement);
        }

        /// <summary>
        /// Writes name, family and manufacturer as CDATA sections, each trimmed and then cut to at
        /// most 25 characters; the three identity strings must be non-null because Trim is called
        /// on them directly.
        /// </summary>
        private static void CreateMotorIdentity(XmlDocument xmlDocument, XmlNode xmlParent, LXD lxd)
        {
            XmlElement xmlElement = xmlDocument.CreateElement("MotorIdentity");
            xmlParent.AppendChild(xmlElement);

            //MotorName: Maximaler Wert begrenzt auf 25
            XmlElement xmlChild = xmlDocument.CreateElement("MotorName");
            // Trimming happens before the length check, so surrounding whitespace does not use up
            // the 25 characters.
            string attributeValue = lxd.Motor.MotorIdentity.ProductName.Trim();
            if (attributeValue.Length > 25)
            {
                attributeValue = attributeValue.Substring(0, 25);
            }

            xmlChild.AppendChild(xmlDocument.CreateCDataSection(attributeValue));
            xmlElement.AppendChild(xmlChild);

            //MotorFamily: Maximaler Wert begrenzt auf 25
            XmlElement motorFamily = xmlDocument.CreateElement("MotorFamily");
            string motorFamilyValue = lxd.Motor.MotorIdentity.ProductFamily.Trim();
            if (motorFamilyValue.Length > 25)
            {
                motorFamilyValue = motorFamilyValue.Substring(0, 25);
            }
            motorFamily.AppendChild(xmlDocument.CreateCDataSection(motorFamilyValue));
            xmlElement.AppendChild(motorFamily);


            //Manufacturer: Maximaler Wert begrenzt auf 25
            XmlElement manufacturer = xmlDocument.CreateElement("Manufacturer");
            string manufacturerValue = lxd.Motor.MotorIdentity.VendorName.Trim();
            if (manufacturerValue.Length > 25)
            {
                manufacturerValue = manufacturerValue.Substring(0, 25);
            }

            // Compared after the 25-character cut, upper-cased invariantly, so any casing of this
            // vendor name is replaced by the generic manufacturer text.
            if (manufacturerValue.ToUpperInvariant().Trim().Equals("LANROVEL"))
            {
                manufacturerValue = "Manufacturer company";
            }

            manufacturer.AppendChild(xmlDocument.CreateCDataSection(manufacturerValue));
            xmlElement.AppendChild(manufacturer);
        }

        /// <summary>
        /// Reads two partitions by their German names; a partition that is absent just drops the
        /// items it would have supplied, and the group element stays even if nothing is written.
        /// </summary>
        private static void CreatePropertyGroupCommonData(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            XmlElement commonData = xmlDocument.CreateElement("PropertyGroup_CommonData");
            xmlParent.AppendChild(commonData);

            LXDMDSPartition commonMetaDataLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Allgemeine Daten");
            LXDMDSPartition additionalMetaDataLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Zusätzliche Motordaten");

            // The motor type is read from the additional-data partition, not the general one, and
            // is only written when the item has a non-empty value.
            LXDMotorDataItem motorTypeMdsItem = additionalMetaDataLxdMdsPartition?.GetItem("Motor Type");
            if (motorTypeMdsItem != null && !string.IsNullOrEmpty(motorTypeMdsItem.Value))
            {
                string motorType;
                // Only the two servo codes map to servo types; any other non-empty value,
                // including unknown codes, is written as a three-phase AC motor.
                switch (motorTypeMdsItem.Value)
                {
                    case "Servo-SM":
                        motorType = "Synchronous servo motor";
                        break;
                    case "Servo-ASM":
                        motorType = "Asynchronous servo motor";
                        break;
                    default:
                        motorType = "Three-phase AC motor";
                        break;
                }

                if (!string.IsNullOrEmpty(motorType))
                {
                    CreateProperty(xmlDocument, "MotorType", motorType, commonData);
                }
            }

            // The second argument to each call is the number of decimals kept by GetNumericValue,
            // e.g. rated current is written with 3 digits and rated speed as a whole number.
            if (commonMetaDataLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "RatedPower", 2, commonMetaDataLxdMdsPartition.GetItem("PN"), commonData);
                CreateNumericProperty(xmlDocument, "RatedSpeed", 0, commonMetaDataLxdMdsPartition.GetItem("nN"), commonData);
                CreateNumericProperty(xmlDocument, "RatedCurrent", 3, commonMetaDataLxdMdsPartition.GetItem("IN"), commonData);
                CreateNumericProperty(xmlDocument, "RatedFrequency", 1, commonMetaDataLxdMdsPartition.GetItem("fN"), commonData);
                CreateNumericProperty(xmlDocument, "RatedVoltage", 0, commonMetaDataLxdMdsPartition.GetItem("UN"), commonData);
                CreateNumericProperty(xmlDocument, "RatedCosinePhi", 2, commonMetaDataLxdMdsPartition.GetItem("cos phi"), commonData);
            }

            if (additionalMetaDataLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "RatedTorque", 3, additionalMetaDataLxdMdsPartition.GetItem("MN"), commonData);
            }

            // The general partition is checked a second time so that RatedTorque from the other
            // partition lands between rated cosine phi and moment of inertia in the output.
            if (commonMetaDataLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "MomentOfInertia", 2, commonMetaDataLxdMdsPartition.GetItem("J"), commonData);
                CreateNumericProperty(xmlDocument, "UltimateMotorCurrent", 1, commonMetaDataLxdMdsPartition.GetItem("Imax"), commonData);
                CreateNumericProperty(xmlDocument, "UltimateMotorSpeed", 0, commonMetaDataLxdMdsPartition.GetItem("nmax"), commonData);
            }

            if (additionalMetaDataLxdMdsPartition != null)
            {
                // Insulation class is copied as text without numeric formatting.
                CreateProperty(xmlDocument, "InsulationClass", additionalMetaDataLxdMdsPartition.GetItem("Iso.Cl."), commonData);
            }
        }

        /// <summary>
        /// Fills the equivalent-circuit group from the general, impedance and additional
        /// partitions, interleaving them so the output order is Circuit, impedances, EMF constant,
        /// then Ld and Lq.
        /// </summary>
        private static void CreatePropertyGroupEquivalentCircuit(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            XmlElement equivalentCircuitData = xmlDocument.CreateElement("PropertyGroup_EquivalentCircuit");
            xmlParent.AppendChild(equivalentCircuitData);

            LXDMDSPartition commonMetaDataLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Allgemeine Daten");
            LXDMDSPartition additionalMetaDataLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Zusätzliche Motordaten");

            if (commonMetaDataLxdMdsPartition != null)
            {
                LXDMotorDataItem circuit = commonMetaDataLxdMdsPartition.GetItem("Schaltung");
                if (circuit != null && !string.IsNullOrEmpty(circuit.Value))
                {
                    string equivalentCircuitMdxf = string.Empty;
                    // Only the two German connection names are translated; any other value leaves
                    // the string empty, and then no Circuit element is written.
                    switch (circuit.Value)
                    {
                        case "Stern":
                            equivalentCircuitMdxf = "Star";
                            break;
                        case "Dreieck":
                            equivalentCircuitMdxf = "Delta";
                            break;
                    }

                    if (!string.IsNullOrEmpty(equivalentCircuitMdxf))
                    {
                        CreateProperty(xmlDocument, "Circuit", equivalentCircuitMdxf, equivalentCircuitData);
                    }
                }
            }

            // Item names include the phase suffix text exactly as stored in the LXD, so lookups
            // must match them character for character.
            LXDMDSPartition motorImpedancesLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Einsträngiges Ersatzschaltbild");
            if (motorImpedancesLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "StatorResistance", 4, motorImpedancesLxdMdsPartition.GetItem("Rs (Strang)"), equivalentCircuitData);
                CreateNumericProperty(xmlDocument, "StatorLeakageInductance", 3, motorImpedancesLxdMdsPartition.GetItem("L1s"), equivalentCircuitData);
                CreateNumericProperty(xmlDocument, "MutualInductance", 1, motorImpedancesLxdMdsPartition.GetItem("Lh"), equivalentCircuitData);
                CreateNumericProperty(xmlDocument, "RotorResistance", 4, motorImpedancesLxdMdsPartition.GetItem("R2' (Strang)"), equivalentCircuitData);
                CreateNumericProperty(xmlDocument, "MagnetisingCurrent", 2, motorImpedancesLxdMdsPartition.GetItem("IµN (Strang)"), equivalentCircuitData);
            }

            if (additionalMetaDataLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "EmfConstant", 1, additionalMetaDataLxdMdsPartition.GetItem("KELL,20°C"), equivalentCircuitData);
            }

            // Checked again after the EMF constant so that Ld and Lq follow it in the output.
            if (motorImpedancesLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "LdAbsolut", 3, motorImpedancesLxdMdsPartition.GetItem("Ld (absolut)"), equivalentCircuitData);
                CreateNumericProperty(xmlDocument, "LqAbsolut", 3, motorImpedancesLxdMdsPartition.GetItem("Lq (absolut)"), equivalentCircuitData);
            }
        }

        /// <summary>
        /// Skips the group entirely when the partition is absent; otherwise writes up to 17 ratio
        /// points with 0 decimals, so each value is cut to its integer part.
        /// </summary>
        private static void CreatePropertyGroupSaturationLss(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            LXDMDSPartition saturationLssLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Lss-Sättigungskennlinie");
            // Returning before the element is created keeps an absent partition from leaving even
            // an empty group.
            if (saturationLssLxdMdsPartition == null)
                return;

            XmlElement saturationLssData = xmlDocument.CreateElement("PropertyGroup_Saturation_Lss");
            xmlParent.AppendChild(saturationLssData);

            CreateNumericProperty(xmlDocument, "Saturation_Lss1", 0, saturationLssLxdMdsPartition.GetItem("L1/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss2", 0, saturationLssLxdMdsPartition.GetItem("L2/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss3", 0, saturationLssLxdMdsPartition.GetItem("L3/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss4", 0, saturationLssLxdMdsPartition.GetItem("L4/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss5", 0, saturationLssLxdMdsPartition.GetItem("L5/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss6", 0, saturationLssLxdMdsPartition.GetItem("L6/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss7", 0, saturationLssLxdMdsPartition.GetItem("L7/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss8", 0, saturationLssLxdMdsPartition.GetItem("L8/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss9", 0, saturationLssLxdMdsPartition.GetItem("L9/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss10", 0, saturationLssLxdMdsPartition.GetItem("L10/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss11", 0, saturationLssLxdMdsPartition.GetItem("L11/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss12", 0, saturationLssLxdMdsPartition.GetItem("L12/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss13", 0, saturationLssLxdMdsPartition.GetItem("L13/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss14", 0, saturationLssLxdMdsPartition.GetItem("L14/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss15", 0, saturationLssLxdMdsPartition.GetItem("L15/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss16", 0, saturationLssLxdMdsPartition.GetItem("L16/Ln"), saturationLssData);
            CreateNumericProperty(xmlDocument, "Saturation_Lss17", 0, saturationLssLxdMdsPartition.GetItem("L17/Ln"), saturationLssData);

            // A partition that exists but holds none of the L1/Ln to L17/Ln items produces no
            // children, so the empty group is detached again.
            if (saturationLssData.ChildNodes.Count == 0)
                xmlParent.RemoveChild(saturationLssData);
        }

        /// <summary>
        /// Same pattern as the Lss curve, but reads the Lh partition and writes elements named
        /// Saturation_Lh1 to Saturation_Lh17.
        /// </summary>
        private static void CreatePropertyGroupSaturationLh(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            LXDMDSPartition saturationLhLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Lh-Sättigungskennlinie");
            if (saturationLhLxdMdsPartition == null)
                return;

            XmlElement saturationLhData = xmlDocument.CreateElement("PropertyGroup_Saturation_Lh");
            xmlParent.AppendChild(saturationLhData);

            CreateNumericProperty(xmlDocument, "Saturation_Lh1", 0, saturationLhLxdMdsPartition.GetItem("L1/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh2", 0, saturationLhLxdMdsPartition.GetItem("L2/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh3", 0, saturationLhLxdMdsPartition.GetItem("L3/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh4", 0, saturationLhLxdMdsPartition.GetItem("L4/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh5", 0, saturationLhLxdMdsPartition.GetItem("L5/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh6", 0, saturationLhLxdMdsPartition.GetItem("L6/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh7", 0, saturationLhLxdMdsPartition.GetItem("L7/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh8", 0, saturationLhLxdMdsPartition.GetItem("L8/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh9", 0, saturationLhLxdMdsPartition.GetItem("L9/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh10", 0, saturationLhLxdMdsPartition.GetItem("L10/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh11", 0, saturationLhLxdMdsPartition.GetItem("L11/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh12", 0, saturationLhLxdMdsPartition.GetItem("L12/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh13", 0, saturationLhLxdMdsPartition.GetItem("L13/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh14", 0, saturationLhLxdMdsPartition.GetItem("L14/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh15", 0, saturationLhLxdMdsPartition.GetItem("L15/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh16", 0, saturationLhLxdMdsPartition.GetItem("L16/Ln"), saturationLhData);
            CreateNumericProperty(xmlDocument, "Saturation_Lh17", 0, saturationLhLxdMdsPartition.GetItem("L17/Ln"), saturationLhData);

            if (saturationLhData.ChildNodes.Count == 0)
                xmlParent.RemoveChild(saturationLhData);
        }

        /// <summary>
        /// Combines I2t thermal data and up to four S1 curve points into one group; the group is
        /// created when at least one of the two partitions exists.
        /// </summary>
        private static void CreatePropertyGroupMotorUtilization(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            LXDMDSPartition i2TLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Thermischer Motorschutz, I2t");
            LXDMDSPartition s1CurvePointsLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("S1-Kennlinie");
            // With neither partition present nothing is appended at all.
            if (i2TLxdMdsPartition == null && s1CurvePointsLxdMdsPartition == null)
                return;

            XmlElement motorUtilizationData = xmlDocument.CreateElement("PropertyGroup_MotorUtilization");
            xmlParent.AppendChild(motorUtilizationData);

            if (i2TLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "I2t_InfluenceOfWinding", 0, i2TLxdMdsPartition.GetItem("Q1e/Qe"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_ThermalTimeConstantWinding", 1, i2TLxdMdsPartition.GetItem("t1"), motorUtilizationData);

                // A t2 value of exactly "0" is replaced by "0.1" before formatting, so the
                // lamination time constant is never written as zero; this assignment writes into
                // the LXD item itself, so the caller's document also holds "0.1" afterwards.
                LXDMotorDataItem i2Timet2 = i2TLxdMdsPartition.GetItem("t2");
                // The comparison is on the raw string, so variants such as "0.0" or " 0" are not
                // replaced.
                if (i2Timet2?.Value != null && i2Timet2.Value.Equals("0"))
                {
                    i2Timet2.Value = "0.1";
                }

                CreateNumericProperty(xmlDocument, "I2t_ThermalTimeConstantLaminations", 1, i2TLxdMdsPartition.GetItem("t2"), motorUtilizationData);
            }

            if (s1CurvePointsLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "I2t_x1", 0, s1CurvePointsLxdMdsPartition.GetItem("n1/nn"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_y1", 0, s1CurvePointsLxdMdsPartition.GetItem("I1/In"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_x2", 0, s1CurvePointsLxdMdsPartition.GetItem("n2/nn"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_y2", 0, s1CurvePointsLxdMdsPartition.GetItem("I2/In"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_x3", 0, s1CurvePointsLxdMdsPartition.GetItem("n3/nn"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_y3", 0, s1CurvePointsLxdMdsPartition.GetItem("I3/In"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_x4", 0, s1CurvePointsLxdMdsPartition.GetItem("n4/nn"), motorUtilizationData);
                CreateNumericProperty(xmlDocument, "I2t_y4", 0, s1CurvePointsLxdMdsPartition.GetItem("I4/In"), motorUtilizationData);
            }

            // Present partitions without any of the listed items leave the group empty, and it is
            // then removed.
            if (motorUtilizationData.ChildNodes.Count == 0)
                xmlParent.RemoveChild(motorUtilizationData);
        }

        /// <summary>
        /// Writes the group only when the temperature sensor partition and its Sensor item both
        /// exist; in that case exactly one TemperatureSensorType element is always written.
        /// </summary>
        private static void CreatePropertyGroupMotorTemperatureMonitoring(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            LXDMotorDataItem temperatureSensorMdsItem = lxd.Motor.MotorDataSet.GetPartition("Temperatursensor")?.GetItem("Sensor");

            if (temperatureSensorMdsItem == null)
                return;

            XmlElement data = xmlDocument.CreateElement("PropertyGroup_MotorTemperatureMonitoring");
            xmlParent.AppendChild(data);

            //Sensorart
            string temperatureSensorType = "Other sensor / without sensor";
            // A null value is treated as empty, which falls through to the default sensor text.
            string lxdSensorValue = temperatureSensorMdsItem.Value ?? string.Empty;
            if (lxdSensorValue.Equals("KTY83-110") || lxdSensorValue.Equals("KTY83+2xPTC") ||
                lxdSensorValue.Equals("PT1000") || lxdSensorValue.Equals("PT1000+2xPTC"))
            {
                temperatureSensorType = lxdSensorValue;
            }

            // Only the four listed sensor codes pass through unchanged; anything else is written
            // as the generic other/without-sensor text.
            CreateProperty(xmlDocument, "TemperatureSensorType", temperatureSensorType, data);
        }

        /// <summary>
        /// Writes the magnet temperature coefficient and up to four current/kT ratio points; the
        /// group is created when either partition exists.
        /// </summary>
        private static void CreatePropertyGroupBehaviorOfMagnets(XmlDocument xmlDocument, LXD lxd, XmlNode xmlParent)
        {
            LXDMDSPartition additionalMetaDataLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Zusätzliche Motordaten");
            LXDMDSPartition kT0KurveLxdMdsPartition = lxd.Motor.MotorDataSet.GetPartition("Stromabhängigkeit Kt-Faktor");

            // The additional-data partition is shared with other groups, so this group is usually
            // created and relies on the removal below when TCBr and the curve points are absent.
            if (additionalMetaDataLxdMdsPartition == null && kT0KurveLxdMdsPartition == null)
                return;

            XmlElement behaviorOfMagnetsData = xmlDocument.CreateElement("PropertyGroup_BehaviorOfMagnets");
            xmlParent.AppendChild(behaviorOfMagnetsData);

            if (additionalMetaDataLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "Magnets_TemperatureCoefficient", 3, additionalMetaDataLxdMdsPartition.GetItem("TCBr"), behaviorOfMagnetsData);
            }

            if (kT0KurveLxdMdsPartition != null)
            {
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_x1", 0, kT0KurveLxdMdsPartition.GetItem("I1/I0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_y1", 0, kT0KurveLxdMdsPartition.GetItem("kT1/kT0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_x2", 0, kT0KurveLxdMdsPartition.GetItem("I2/I0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_y2", 0, kT0KurveLxdMdsPartition.GetItem("kT2/kT0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_x3", 0, kT0KurveLxdMdsPartition.GetItem("I3/I0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_y3", 0, kT0KurveLxdMdsPartition.GetItem("kT3/kT0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_x4", 0, kT0KurveLxdMdsPartition.GetItem("I4/I0"), behaviorOfMagnetsData);
                CreateNumericProperty(xmlDocument, "MagnetCurrentCharacteristic_y4", 0, kT0KurveLxdMdsPartition.GetItem("kT4/kT0"), behaviorOfMagnetsData);
            }

            // Removes the group when no item produced an element.
            if (behaviorOfMagnetsData.ChildNodes.Count == 0)
                xmlParent.RemoveChild(behaviorOfMagnetsData);

        }

        /// <summary>
        /// Text set through InnerText is escaped by XmlDocument, so values with markup characters
        /// still yield well-formed XML.
        /// </summary>
        private static void CreateProperty(XmlDocument xmlDocument, string elementName, string innerText,
            XmlElement xmlParent)
        {
            XmlElement property = xmlDocument.CreateElement(elementName);
            xmlParent.AppendChild(property);
            property.InnerText = innerText;
        }

        /// <summary>
        /// Formats the raw text through GetNumericValue before storing it; text that does not parse
        /// is stored unchanged.
        /// </summary>
        private static void CreateNumericProperty(XmlDocument xmlDocument, string elementName, string innerText,
            int fractionDigits, XmlElement xmlParent)
        {
            XmlElement property = xmlDocument.CreateElement(elementName);
            xmlParent.AppendChild(property);
            property.InnerText = GetNumericValue(innerText, fractionDigits);
        }

        /// <summary>
        /// Skips the element entirely when the item or its value is null, which is how missing data
        /// leads to omitted elements and possibly empty groups.
        /// </summary>
        private static void CreateProperty(XmlDocument xmlDocument, string elementName, LXDMotorDataItem lxdMotorDataItem,
            XmlElement xmlParent)
        {
            if (lxdMotorDataItem?.Value == null)
                return;

            CreateProperty(xmlDocument, elementName, lxdMotorDataItem.Value, xmlParent);
        }

        /// <summary>
        /// Same null skip as the text variant; an empty string is not skipped and goes on to
        /// GetNumericValue, which returns it unchanged.
        /// </summary>
        private static void CreateNumericProperty(XmlDocument xmlDocument, string elementName, int fractionDigits,
            LXDMotorDataItem lxdMotorDataItem, XmlElement xmlParent)
        {
            if (lxdMotorDataItem?.Value == null)
                return;

            CreateNumericProperty(xmlDocument, elementName, lxdMotorDataItem.Value, fractionDigits, xmlParent);
        }

        /// <summary>
        /// With 0 digits the value is cut to its integer part, not rounded; otherwise it is parsed
        /// as a double, rounded and written with exactly that many decimals, and unparseable input
        /// is returned as it came.
        /// </summary>
        private static string GetNumericValue(string input, int fractionDigits)
        {
            if (fractionDigits == 0)
            {
                // Whole numbers are normalised through long, e.g. "+1500" becomes "1500".
                if (long.TryParse(input, NumberStyles.Integer, LXD.CiEnUs, out long result))
                    return result.ToString(LXD.CiEnUs);

                // A period is looked for first, then a comma, so "12.7" and "12,7" both give the
                // integer part "12".
                int separatorIndex = input.IndexOf(".", StringComparison.Ordinal);
                if (0 > separatorIndex)
                {
                    separatorIndex = input.IndexOf(",", StringComparison.Ordinal);
                }
                // The separator must not be at position 0, so ".5" is not parsed and is returned
                // as is; "-0.5" gives "0".
                if (0 < separatorIndex && long.TryParse(input.Substring(0, separatorIndex), NumberStyles.Integer, LXD.CiEnUs, out result))
                {
                    return result.ToString(LXD.CiEnUs);
                }

                // Values such as "1,234.5" land here, since "1,234" is not a plain integer, and
                // are returned unchanged.
                return input;
            }
            
            // Parsed with the LXD.CiEnUs provider, so only a period is accepted as the decimal
            // separator in this branch; "1,25" does not parse here and is returned as is.
            if (double.TryParse(input, NumberStyles.Float, LXD.CiEnUs, out double value))
            {
                value = Math.Round(value, fractionDigits);
                // Math.Round uses round-half-to-even by default, so "1.25" with 1 digit gives 1.2
                // and is written as "1.2"; the F format pads, e.g. "3" with 2 digits becomes
                // "3.00".
                return value.ToString("F" + fractionDigits.ToString(CultureInfo.InvariantCulture), LXD.CiEnUs);
            }

            return input;
        }

        #endregion Private members
    }
    #endregion Class MotorLxd2MdxfConverter
}
