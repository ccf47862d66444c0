/*
 * Builds one motor entry for an index in one of two ways: from a motor description package file
 * through Init, or from a previously saved XML element through Load. Save writes the entry back
 * out as XML. Init opens the package and reads each main document that has all the required parts.
 * From it, Init collects the identity, localized product names, compatibility entries, a fixed set
 * of named motor items and any extension-supplied additional items. Save and Load use the same
 * element and attribute names, so a rename in one must be matched in the other. Load reuses one
 * cached CultureInfo per culture string for motor names, and the cache is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using DorsaVo.Common;
using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Implementations.Motor
{
    /// <summary>
    /// Neither Init nor Load clears the collections first, so each instance is meant to be filled
    /// once; a second fill adds to earlier data or throws on duplicate keys.
    /// </summary>
    internal class MotorDescriptionIndexEntry : IMotorDescriptionIndexEntry
    {
        #region InnerTypes
        #region Variables
        /// <summary>
        /// Used only by LoadAdditionalItems, to report additional items that cannot be built.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Backing value for LanrovelMotorIdC86; it is stored for every motor, but the property
        /// exposes it only for standard motors.
        /// </summary>
        private int lanrovelMotorIdC86;
        /// <summary>
        /// Keyed by the English item name (for example "RatedPower"); Dictionary.Add throws when
        /// the same name is added twice.
        /// </summary>
        private readonly Dictionary<string, MotorItem> motorItemList;

        /// <summary>
        /// Shared by every instance and grows by one entry for each distinct culture string seen in
        /// Load.
        /// </summary>
        private static readonly Dictionary<string, CultureInfo> CultureList = new Dictionary<string, CultureInfo>();
        #endregion Variables

        #region Properties
        public string Ldp { get; private set; }
        public string Id { get; private set; }
        public Version Version { get; private set; }
        /// <summary>
        /// Reports 0 for user motors whatever was stored. For example, a stored 4711 reads as 0
        /// when the type is UserMotor, so Save then omits the C86 attribute.
        /// </summary>
        public int LanrovelMotorIdC86 { get => MotorDescriptionType == MotorDescriptionType.StandardMotor ? lanrovelMotorIdC86 : 0; private set => lanrovelMotorIdC86 = value; }
        /// <summary>
        /// One product name per culture; in Load the keys come from GetCulture, so entries for the
        /// same culture share one instance.
        /// </summary>
        public Dictionary<CultureInfo, string> MotorNameList { get; }

        public MotorDescriptionType MotorDescriptionType { get; private set; }
        /// <summary>
        /// Filled by Init from the description or by Load from the Compatibility element; each
        /// entry is either Request or SubsystemFunction.
        /// </summary>
        public IList<ICompatibilityEntry> CompatibilityEntries { get; private set; }
        #endregion Properties
        #endregion InnerTypes

        /// <summary>
        /// Null until Init runs with an extension that returns items; Load always replaces it with
        /// a list, which may be empty. The getters and Save both accept null.
        /// </summary>
        private List<IndexTextItem> additionalTextItems;
        private List<IndexValueItem> additionalValueItems;

        #region Constructor
        /// <summary>
        /// Starts with empty collections; Init or Load must run before the entry carries any data.
        /// </summary>
        internal MotorDescriptionIndexEntry()
        {
            tracing = SystemManager.GetTracing(this);

            MotorNameList = new Dictionary<CultureInfo, string>();
            motorItemList = new Dictionary<string, MotorItem>();
            CompatibilityEntries = new List<ICompatibilityEntry>();
        }
        #endregion Constructor

        #region Methods

        #region general access methods
        /// <summary>
        /// A hit returns the stored item with a null message; a miss returns a null item with a
        /// message instead of throwing. Dictionary lookup still throws for a null name.
        /// </summary>
        public IResult<IMotorItem> GetMotorItem(string name)
        {
            if (motorItemList.ContainsKey(name))
            {
                return new Result<IMotorItem>(motorItemList[name], null);
            }
            return new Result<IMotorItem>(null, "Item not found.");
        }

        /// <summary>
        /// Linear search that returns the first item whose culture and exact, case-sensitive name
        /// both match. It returns null when no list exists or nothing matches.
        /// </summary>
        public IndexTextItem GetAdditionalTextItem(CultureInfo culture, string name)
        {
            if (additionalTextItems != null)
            {
                foreach (var textItem in additionalTextItems)
                {
                    // CultureInfo equality compares the cultures, not the references, so an
                    // instance created elsewhere for the same culture name still matches.
                    if (textItem.Culture.Equals(culture) && textItem.Name == name)
                    {
                        return textItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match linear search as above, matching on name only, because value items
        /// carry no culture.
        /// </summary>
        public IndexValueItem GetAdditionalValueItem(string name)
        {
            if (additionalValueItems != null)
            {
                foreach (var valueItem in additionalValueItems)
                {
                    if (valueItem.Name == name)
                    {
                        return valueItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown culture name makes the CultureInfo constructor throw
        /// CultureNotFoundException; the exception leaves Load, because that call is not guarded
        /// there.
        /// </summary>
        private static CultureInfo GetCulture(string cultureString)
        {
            // return CultureInfo instance with exact cultureString instead of new CultureInfo instance
            if (!CultureList.ContainsKey(cultureString))
            {
                var culture = new CultureInfo(cultureString);
                CultureList.Add(cultureString, culture);
            }
            return CultureList[cultureString];
        }
        #endregion general access methods

        #region internal methods
        /// <summary>
        /// Extracts the necessarry information of a motor from a motor description file
        /// </summary>
        /// <param name="ldpFile">Motor description file</param>
        /// <param name="packageManifest">Manifest of the package</param>
        /// <param name="motorIndexExtension">Extension for index entry creation</param>
        /// <returns>Success</returns>
        internal bool Init(FileInfo ldpFile, PackageManifest packageManifest, IMotorIndexExtension motorIndexExtension, MotorDescriptionType expectedMotorDescriptionType)
        {
            // Created outside the try block so the finally block can close it on every exit path.
            LDP ldp = new LDP();
            // Any exception in this block makes Init return false with the exception discarded.
            // That includes the type mismatch thrown below and duplicate dictionary keys.
            try
            {
                // load the LDP file
                ldp.Open(ldpFile.FullName, FileAccess.Read);
                // These three are set before any document is checked. If no document qualifies,
                // Init still returns true, with no names and no items.
                Ldp = ldpFile.Name;
                Id = packageManifest.IdString;
                Version = packageManifest.Version;

                // find the LXD object
                foreach (string mainDocument in ldp.GetMainDocumentNames())
                {
                    // Cultures of the string tables, used below both to load the document and to
                    // collect the product name per culture.
                    var allCultures = ldp.GetCulturesOfStringTables(mainDocument);
                    LXD lxdRoot = ldp.GetLXD(mainDocument, allCultures);
                    // Documents missing the root, motor, identity or data set are skipped without
                    // error; the loop goes on to the next document.
                    if (lxdRoot == null)
                    {
                        continue;
                    }

                    if (lxdRoot.Motor == null)
                    {
                        continue;
                    }

                    if (lxdRoot.Motor.MotorIdentity == null)
                    {
                        continue;
                    }

                    if (lxdRoot.Motor.MotorDataSet == null)
                    {
                        continue;
                    }

                    // The description decides the type, and it must equal what the caller expects;
                    // otherwise the throw below turns into a false result.
                    MotorDescriptionType = lxdRoot.Motor.MotorIdentity.UserMotor ? MotorDescriptionType.UserMotor : MotorDescriptionType.StandardMotor;
                    if (!MotorDescriptionType.Equals(expectedMotorDescriptionType))
                    {
                        throw new System.Exception($"Mismatch in motor description type - expected by index: {expectedMotorDescriptionType}, read from LDP: {MotorDescriptionType}");
                    }

                    // Entries are added before the partition checks below, so a document that is
                    // skipped later still leaves its compatibility entries in the list.
                    if (lxdRoot.Motor.Compatibility?.Entries != null && 0 < lxdRoot.Motor.Compatibility.Entries.Count)
                    {
                        foreach (LXDCompatibilityEntry compatibilityEntry in lxdRoot.Motor.Compatibility.Entries)
                        {
                            // Only the exact, case-sensitive text "Request" maps to Request; any
                            // other value maps to SubsystemFunction. A null Category throws, and
                            // Init returns false.
                            var entry = new CompatibilityEntry(compatibilityEntry.Name, compatibilityEntry.Category.Equals("Request") ? Category.Request : Category.SubsystemFunction);
                            CompatibilityEntries.Add(entry);
                        }
                    }

                    // get highlighted data: circuit, cos phi, current, frequency, iso cl., motor type, power, speed, voltage, TSM
                    LXDMDSPartition partitionGeneralData = lxdRoot.Motor.MotorDataSet.GetPartition("Allgemeine Daten");
                    // The German partition and item names are lookup keys into the description
                    // data and must match its text exactly.
                    if (partitionGeneralData == null)
                    {
                        continue;
                    }

                    // Both partitions are required; a document lacking either one contributes no
                    // identity, names or items.
                    LXDMDSPartition partitionAdditionalData = lxdRoot.Motor.MotorDataSet.GetPartition("Zusätzliche Motordaten");
                    if (partitionAdditionalData == null)
                    {
                        continue;
                    }

                    // The ID is copied for every motor; the property getter hides it again for
                    // user motors.
                    LanrovelMotorIdC86 = lxdRoot.Motor.MotorIdentity.LanrovelMotorIdC86;

                    // product name
                    MotorNameList.Add(lxdRoot.Culture, lxdRoot.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(lxdRoot.Culture));
                    foreach (var culture in allCultures)
                    {
                        MotorNameList.Add(culture, lxdRoot.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture));
                    }

                    // Each item is optional; a missing item is just left out. The English names
                    // given to MotorItem are the keys that GetMotorItem and Save use.
                    LXDMotorDataItem item = partitionGeneralData.GetItem(@"Schaltung");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("MotorCircuitConfiguration", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionAdditionalData.GetItem(@"Iso.Cl.");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("IsolationClass", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionAdditionalData.GetItem(@"Motor Type");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("MotorType", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"cos phi");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedCosinePhi", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"IN");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedCurrent", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"fN");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedFrequency", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"PN");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedPower", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"nN");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedSpeed", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }
                    item = partitionGeneralData.GetItem(@"UN");
                    if (item != null)
                    {
                        MotorItem motorItem = new MotorItem("RatedVoltage", item.Value, item.Unit);
                        motorItemList.Add(motorItem.Name, motorItem);
                    }

                    // The thermal sensor partitions are optional, and their items carry no unit.
                    LXDMDSPartition partitionThermalSensor = lxdRoot.Motor.MotorDataSet.GetPartition(@"Temperatursensor");
                    if (partitionThermalSensor != null)
                    {
                        item = partitionThermalSensor.GetItem(@"Sensor");
                        if (item != null)
                        {
                            MotorItem motorItem = new MotorItem("ThermalSensor", item.Value, null);
                            motorItemList.Add(motorItem.Name, motorItem);
                        }
                    }

                    LXDMDSPartition partitionThermalSensorConversion = lxdRoot.Motor.MotorDataSet.GetPartition(@"Umstellung Temperatursensor");
                    if (partitionThermalSensorConversion != null)
                    {
                        item = partitionThermalSensorConversion.GetItem(@"Sensor alt");
                        if (item != null)
                        {
                            MotorItem motorItem = new MotorItem("ThermalSensorOld", item.Value, null);
                            motorItemList.Add(motorItem.Name, motorItem);
                        }
                        item = partitionThermalSensorConversion.GetItem(@"Ohne Sensor verfügbar");
                        if (item != null)
                        {
                            MotorItem motorItem = new MotorItem("AvailableWithoutThermalSensor", item.Value, null);
                            motorItemList.Add(motorItem.Name, motorItem);
                        }
                    }

                    // Added for every qualifying document, so an entry built by Init has at least
                    // one item and meets Load's requirement of a non-empty ItemList.
                    MotorItem identItem = new MotorItem("Kennung", lxdRoot.Motor.MotorIdentity.ProductInfoText, null);
                    motorItemList.Add(identItem.Name, identItem);

                    // Without an extension, the additional item fields stay as they were (null on
                    // a fresh instance).
                    if (motorIndexExtension != null)
                    {
                        // The extension receives the document culture first, then the string-table
                        // cultures: the same order used for the product names.
                        var cultures = new List<CultureInfo> { lxdRoot.Culture };
                        cultures.AddRange(allCultures);
                        var additionalTextItems = motorIndexExtension.GetAdditionalTextItems(cultures, lxdRoot);
                        // Copying into a new list reads the returned sequence once; a null return
                        // keeps the field null.
                        this.additionalTextItems = additionalTextItems != null ? new List<IndexTextItem>(additionalTextItems) : null;
                        var additionalValueItems = motorIndexExtension.GetAdditionalValueItems(lxdRoot);
                        this.additionalValueItems = additionalValueItems != null ? new List<IndexValueItem>(additionalValueItems) : null;
                    }
                }
            }
            catch
            {
                // State filled before the failure stays in the object; callers should discard the
                // entry on false.
                return false;
            }
            finally
            {
                ldp.Close();
            }
            return true;
        }

        /// <summary>
        /// The element is created by the given document but not appended to it; the caller must
        /// insert the returned element.
        /// </summary>
        internal XmlElement Save(XmlDocument xmlDocument)
        {
            // create entry tag
            var xmlEntry = xmlDocument.CreateElement("Entry");

            // create and set entry attributes
            XmlAttribute xmlAttributeId = xmlDocument.CreateAttribute("Id");
            xmlAttributeId.Value = Id;
            xmlEntry.Attributes.Append(xmlAttributeId);

            XmlAttribute xmlAttributeVersion = xmlDocument.CreateAttribute("Version");
            xmlAttributeVersion.Value = Version.ToString();
            xmlEntry.Attributes.Append(xmlAttributeVersion);

            // Written only for a positive ID, so user motors, which always report 0, never get a
            // C86 attribute.
            if (0 < LanrovelMotorIdC86)
            {
                XmlAttribute xmlAttributeMotorIdC86 = xmlDocument.CreateAttribute("C86");
                // An example: ID 1234 is written as "1234".
                xmlAttributeMotorIdC86.Value = LanrovelMotorIdC86.ToString(CultureInfo.InvariantCulture);
                xmlEntry.Attributes.Append(xmlAttributeMotorIdC86);
            }

            XmlAttribute xmlAttributeLDP = xmlDocument.CreateAttribute("Ldp");
            xmlAttributeLDP.Value = Ldp;
            xmlEntry.Attributes.Append(xmlAttributeLDP);

            // create motor name tag
            foreach (var culture in MotorNameList)
            {
                XmlElement xmlMotorName = xmlDocument.CreateElement("MotorName");
                xmlEntry.AppendChild(xmlMotorName);

                XmlAttribute xmlAttributeCulture = xmlDocument.CreateAttribute("Culture");
                xmlAttributeCulture.Value = culture.Key.ToString();
                xmlMotorName.Attributes.Append(xmlAttributeCulture);

                // CDATA keeps the name text verbatim; Load reads it back through InnerText.
                XmlCDataSection xmlCData = xmlDocument.CreateCDataSection(culture.Value);
                xmlMotorName.AppendChild(xmlCData);
            }

            // Always written, even when empty; Load treats an empty or missing Compatibility
            // element the same way.
            XmlElement xmlCompatibilityList = xmlDocument.CreateElement("Compatibility");
            xmlEntry.AppendChild(xmlCompatibilityList);

            foreach (ICompatibilityEntry compatibilityEntry in CompatibilityEntries)
            {
                XmlElement compatibilityEntryElement = xmlDocument.CreateElement("CompatibilityEntry");
                xmlCompatibilityList.AppendChild(compatibilityEntryElement);

                XmlAttribute xmlAttributeName = xmlDocument.CreateAttribute("Name");
                xmlAttributeName.Value = compatibilityEntry.Name;
                compatibilityEntryElement.Attributes.Append(xmlAttributeName);

                XmlAttribute xmlAttributeCategory = xmlDocument.CreateAttribute("Category");
                // The enum name is written; Load maps "Request" back to Request and every other
                // text to SubsystemFunction, so both values survive a round trip.
                xmlAttributeCategory.Value = compatibilityEntry.Category.ToString();
                compatibilityEntryElement.Attributes.Append(xmlAttributeCategory);
            }

            // create item list tag
            XmlElement xmlItemList = xmlDocument.CreateElement("ItemList");
            xmlEntry.AppendChild(xmlItemList);

            // create item tags
            foreach (var item in motorItemList)
            {
                XmlElement xmlItem = xmlDocument.CreateElement("Item");
                xmlItemList.AppendChild(xmlItem);

                XmlAttribute xmlAttributeName = xmlDocument.CreateAttribute("Name");
                xmlAttributeName.Value = item.Key;
                xmlItem.Attributes.Append(xmlAttributeName);

                XmlAttribute xmlAttributeValue = xmlDocument.CreateAttribute("Value");
                xmlAttributeValue.Value = item.Value.Value;
                xmlItem.Attributes.Append(xmlAttributeValue);

                XmlAttribute xmlAttributeUnit = xmlDocument.CreateAttribute("Unit");
                xmlAttributeUnit.Value = item.Value.Unit;
                xmlItem.Attributes.Append(xmlAttributeUnit);
            }

            // create additional item tag
            XmlElement xmlItemAdditional = xmlDocument.CreateElement("AdditionalItems");
            xmlEntry.AppendChild(xmlItemAdditional);

            // add add. text items to this tag
            if (additionalTextItems != null && additionalTextItems.Count > 0)
            {
                foreach (var indexTextItem in additionalTextItems)
                {
                    XmlElement xmlTextItem = xmlDocument.CreateElement("TextItem");
                    xmlItemAdditional.AppendChild(xmlTextItem);
                    // AppendAttribute leaves out empty values. A value item without a unit
                    // therefore has no Unit attribute, and Load builds it with the two-argument
                    // constructor.
                    AppendAttribute(xmlDocument, xmlTextItem, "Name", indexTextItem.Name);
                    // Uses the culture name, which Load passes to the CultureInfo constructor.
                    AppendAttribute(xmlDocument, xmlTextItem, "Culture", indexTextItem.Culture.Name);
                    AppendAttribute(xmlDocument, xmlTextItem, "Value", indexTextItem.Text);
                }
            }

            // add the value items to this tag
            if (additionalValueItems != null && additionalValueItems.Count > 0)
            {
                // The loop variable name aside, these are value items, written as ValueItem
                // elements with Name, Value and Unit attributes.
                foreach (var indexTextItem in additionalValueItems)
                {
                    XmlElement xmlTextItem = xmlDocument.CreateElement("ValueItem");
                    xmlItemAdditional.AppendChild(xmlTextItem);
                    AppendAttribute(xmlDocument, xmlTextItem, "Name", indexTextItem.Name);
                    AppendAttribute(xmlDocument, xmlTextItem, "Value", indexTextItem.Value);
                    AppendAttribute(xmlDocument, xmlTextItem, "Unit", indexTextItem.Unit);
                }
            }

            // return this entry
            return xmlEntry;
        }

        /// <summary>
        /// Returns false at the first missing or malformed required part, and fields set before
        /// that point stay set. The type comes from the caller, not from the XML.
        /// </summary>
        internal bool Load(XmlElement xmlEntry, MotorDescriptionType motorDescriptionType)
        {
            // get attributes from entry
            Id = xmlEntry.GetAttribute("Id");
            // GetAttribute returns an empty string for an absent attribute, so missing and empty
            // are rejected alike.
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }

            string versionString = xmlEntry.GetAttribute("Version");
            if (string.IsNullOrEmpty(versionString))
            {
                return false;
            }
            // Set before the C86 ID is read; the getter applies it at read time, so a user motor
            // loaded here still reports 0.
            MotorDescriptionType = motorDescriptionType;
            try
            {
                // The Version constructor needs at least two parts. For example, "1.2" parses but
                // "1" throws, and Load then returns false.
                Version = new Version(versionString);
            }
            catch (Exception)
            {
                return false;
            }


            // The attribute is optional; when absent, the ID keeps its default of 0.
            string c86String = xmlEntry.GetAttribute("C86");
            if (!string.IsNullOrEmpty(c86String))
            {
                try
                {
                    // Non-numeric text such as "abc" makes Convert throw, and Load returns false.
                    LanrovelMotorIdC86 = Convert.ToInt32(c86String, Engineering.CultureSettings.RegionalSettings);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // Not validated; an absent attribute leaves an empty string.
            Ldp = xmlEntry.GetAttribute("Ldp");

            // get motor name tags
            var xmlMotorNameList = xmlEntry.SelectNodes("MotorName");
            // At least one product name is required for a valid entry.
            if (xmlMotorNameList == null || xmlMotorNameList.Count == 0)
            {
                return false;
            }

            foreach (var xmlMN in xmlMotorNameList)
            {
                var xmlMotorName = xmlMN as XmlElement;
                if (xmlMotorName == null)
                {
                    return false;
                }
                string cultureString = xmlMotorName.GetAttribute("Culture");
                if (string.IsNullOrEmpty(cultureString))
                {
                    return false;
                }

                var culture = GetCulture(cultureString);
                string motorName = xmlMotorName.InnerText;
                // A second MotorName with the same culture makes Add throw, and the exception
                // leaves Load instead of producing false.
                MotorNameList.Add(culture, motorName);
            }

            // get compatibility tags
            var xmlCompatibilityList = xmlEntry.SelectSingleNode("Compatibility");
            if (xmlCompatibilityList != null)
            {
                var xmlCompatibilityEntries = xmlCompatibilityList.SelectNodes("CompatibilityEntry");
                if (xmlCompatibilityEntries != null && 0 < xmlCompatibilityEntries.Count)
                {
                    foreach (var xmlCompatibilityEntryElement in xmlCompatibilityEntries)
                    {
                        // Unlike items, compatibility entries with a missing name or category are
                        // skipped silently, without failing the load.
                        if (xmlCompatibilityEntryElement is XmlElement xmlCompatibilityEntry)
                        {
                            string name = xmlCompatibilityEntry.GetAttribute("Name");
                            if (!string.IsNullOrEmpty(name))
                            {
                                string categoryString = xmlCompatibilityEntry.GetAttribute("Category");
                                if (!string.IsNullOrEmpty(categoryString))
                                {
                                    var entry = new CompatibilityEntry(name, categoryString.Equals("Request") ? Category.Request : Category.SubsystemFunction);
                                    CompatibilityEntries.Add(entry);
                                }
                            }
                        }
                    }
                }
            }

            // get item list tag
            var xmlItemList = xmlEntry.SelectSingleNode("ItemList");
            // ItemList is required; Save always writes it.
            if (xmlItemList == null)
            {
                return false;
            }

            // foreach item tag in itemlist tag
            var xmlItems = xmlItemList.SelectNodes("Item");
            if (xmlItems == null || xmlItems.Count == 0)
            {
                return false;
            }

            // get important item data
            foreach (var xmlI in xmlItems)
            {
                XmlElement xmlItem = xmlI as XmlElement;
                if (xmlItem == null)
                {
                    return false;
                }

                string nameString = xmlItem.GetAttribute("Name");
                if (string.IsNullOrEmpty(nameString))
                {
                    return false;
                }

                // An item with an empty value makes the whole entry invalid.
                string itemValueString = xmlItem.GetAttribute("Value");
                if (string.IsNullOrEmpty(itemValueString))
                {
                    return false;
                }

                // An absent Unit comes back as an empty string, not null.
                string unitString = xmlItem.GetAttribute("Unit");

                // Duplicate item names make Add throw out of Load.
                motorItemList.Add(nameString, new MotorItem(nameString, itemValueString, unitString));
            }

            // Errors in the additional items never change the result; bad items are traced and
            // dropped.
            LoadAdditionalItems(xmlEntry);

            return true;
        }

        /// <summary>
        /// Always replaces both lists with new ones, so after Load they are non-null even when the
        /// XML has no AdditionalItems element.
        /// </summary>
        private void LoadAdditionalItems(XmlElement xmlEntry)
        {
            additionalTextItems = new List<IndexTextItem>();
            additionalValueItems = new List<IndexValueItem>();

            XmlNode xmlItemAdditional = xmlEntry.SelectSingleNode("AdditionalItems");
            if (xmlItemAdditional != null)
            {
                XmlNodeList xmlAdditionalTextItems = xmlItemAdditional.SelectNodes("TextItem");
                if (xmlAdditionalTextItems != null && xmlAdditionalTextItems.Count > 0)
                {
                    // Each item has its own try, so one failing item is traced and skipped while
                    // the rest are still loaded.
                    foreach (XmlElement xmlItem in xmlAdditionalTextItems)
                    {
                        try
                        {
                            string name = xmlItem.GetAttribute("Name");
                            string culture = xmlItem.GetAttribute("Culture");
                            string value = xmlItem.GetAttribute("Value");
                            // Items missing a name, culture or value are dropped without a trace
                            // entry.
                            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(culture) && !string.IsNullOrEmpty(value))
                            {
                                // Creates a new CultureInfo instead of using the cache; an unknown
                                // culture name throws here and lands in the catch below.
                                var textItem = new IndexTextItem(name, new CultureInfo(culture), value);
                                additionalTextItems.Add(textItem);
                            }
                        }
                        catch (Exception ex)
                        {
                            tracing.Exception("Can not create additional text item.", ex);
                        }
                    }
                }

                XmlNodeList xmlAdditionalValueItems = xmlItemAdditional.SelectNodes("ValueItem");
                if (xmlAdditionalValueItems != null && xmlAdditionalValueItems.Count > 0)
                {
                    foreach (XmlElement xmlItem in xmlAdditionalValueItems)
                    {
                        try
                        {
                            string name = xmlItem.GetAttribute("Name");
                            string value = xmlItem.GetAttribute("Value");
                            string unit = xmlItem.GetAttribute("Unit");
                            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                            {
                                IndexValueItem valueItem;
                                // The three-argument constructor is used only when a unit is
                                // present, mirroring Save, which omits an empty Unit attribute.
                                if (!string.IsNullOrEmpty(unit))
                                {
                                    valueItem = new IndexValueItem(name, value, unit);
                                }
                                else
                                {
                                    valueItem = new IndexValueItem(name, value);
                                }
                                additionalValueItems.Add(valueItem);
                            }
                        }
                        catch (Exception ex)
                        {
                            tracing.Exception("Can not create additional value item.", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the attribute only when both the name and the value are non-empty, so an empty or
        /// null value produces no attribute at all.
        /// </summary>
        private static void AppendAttribute(XmlDocument doc, XmlElement element, string name, string value)
        {
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
            {
                XmlAttribute xmlAttribute = doc.CreateAttribute(name);
                xmlAttribute.Value = value;
                element.Attributes.Append(xmlAttribute);
            }
        }
        #endregion internal methods

        #endregion Methods
    }
}
