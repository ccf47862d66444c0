/*
 * Reads and writes an XML index of motor description entries for one MotorDescriptionType, and the
 * root element name depends on whether that type is UserMotor. Load requires the root's
 * ContentType, Format, Hash and Creation attributes, collects feature names from an optional
 * FeatureList, and then loads each Entry child through MotorDescriptionIndexEntry.Load. It returns
 * false at the first missing attribute, failed entry or exception. Save writes the same layout but
 * always stamps this implementation's format and the full supported feature list, then writes the
 * file inside a SingleGlobalInstance. Load, Add, Remove, the lookups and Save all share one entry
 * list, and Load appends to it without clearing it first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;


namespace Lanrovel.Implementations.Motor
{
    internal class MotorDescriptionIndex : IMotorDescriptionIndex
    {
        /// <summary>
        /// Feature names written to and expected in the FeatureList element; SupportedFeatures
        /// lists all five.
        /// </summary>
        private const string FeatureThermalSensorItem = @"ThermalSensorItem";
        private const string FeatureThermalSensorOldAndAvailableWithoutSensor = @"ThermalSensorOldAndAvailableWithoutThermalSensor";
        private const string FeatureCompatibilityEntries = @"CompatibilityEntries";
        private const string FeatureMotorsWithUserPackageIdInstallStrategy = @"MotorsWithUserPackageIdInstallStrategy";
        private const string FeatureMainsVoltage = @"MainsVoltage";

        /// <summary>
        /// Save stamps this value on every write, whatever format was read.
        /// </summary>
        private const string FormatSupportedByThisImplementation = "1.2";

        /// <summary>
        /// A DateTimeFormatInfo built with the parameterless constructor is culture-independent.
        /// This shared static instance is used both to parse Creation in Load and to supply the
        /// sortable pattern in Save.
        /// </summary>
        internal static DateTimeFormatInfo Dtfi = new DateTimeFormatInfo();

        internal string Hash;
        internal string ContentType;
        /// <summary>
        /// Holds the construction time until a successful Load replaces it.
        /// </summary>
        internal DateTime Creation = DateTime.Now;

        private readonly List<IMotorDescriptionIndexEntry> entryList = new List<IMotorDescriptionIndexEntry>();
        /// <summary>
        /// A new list is built on each access, so the copy that Save assigns to
        /// featureListReadFromFile is not shared with later callers.
        /// </summary>
        private static List<string> SupportedFeatures
        {
            get
            {
                return new List<string>
                       {
                           FeatureThermalSensorItem,
                           FeatureThermalSensorOldAndAvailableWithoutSensor,
                           FeatureCompatibilityEntries,
                           FeatureMotorsWithUserPackageIdInstallStrategy,
                           FeatureMainsVoltage
                       };
            }
        }

        /// <summary>
        /// Filled by Load from the file's FeatureList and replaced by the full supported list on
        /// Save.
        /// </summary>
        private List<string> featureListReadFromFile = new List<string>();
        private string formatReadFromFile = @"1.0";

        /// <summary>
        /// True only when every one of the five supported names is present; extra names in the file
        /// are ignored. The list starts empty, so this is false before any Load and true after a
        /// Save.
        /// </summary>
        internal bool FeatureListFromFileContainsAllSupportedFeatures
        {
            get
            {
                foreach (string supportedFeature in SupportedFeatures)
                {
                    if (!featureListReadFromFile.Contains(supportedFeature))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal MotorDescriptionIndex(MotorDescriptionType descriptionType)
        {
            MotorDescriptionType = descriptionType;
        }

        /// <summary>
        ///     Load the index from the package file.
        /// </summary>
        /// <param name="motorDescriptionIndexFile">The file to read the index from.</param>
        /// <returns>true for success.</returns>
        internal bool Load(FileInfo motorDescriptionIndexFile)
        {
            // A null file yields false instead of an exception.
            if (null == motorDescriptionIndexFile)
            {
                return false;
            }

            // Refresh discards cached FileInfo state, so Exists reflects the disk at this moment.
            motorDescriptionIndexFile.Refresh();
            if (!motorDescriptionIndexFile.Exists)
            {
                return false;
            }

            try
            {
                System.Xml.XmlDocument fileAsXmlDocument = new System.Xml.XmlDocument();
                fileAsXmlDocument.Load(motorDescriptionIndexFile.FullName);

                // The root is selected by name from the document, so a UserMotor index does not
                // load as a standard index, and a standard index does not load as a UserMotor one.
                string rootElementName = GetRootElementName(MotorDescriptionType);
                System.Xml.XmlElement rootElement = fileAsXmlDocument.SelectSingleNode(rootElementName) as System.Xml.XmlElement;
                if (null == rootElement)
                {
                    return false;
                }

                // GetAttribute returns an empty string for a missing attribute, so any of these
                // four attributes being absent makes Load return false. Fields assigned before
                // that point keep their new values.
                this.ContentType = rootElement.GetAttribute("ContentType");
                if (string.IsNullOrEmpty(this.ContentType))
                {
                    return false;
                }

                formatReadFromFile = rootElement.GetAttribute("Format");
                if (string.IsNullOrEmpty(formatReadFromFile))
                {
                    return false;
                }

                this.Hash = rootElement.GetAttribute("Hash");
                if (string.IsNullOrEmpty(this.Hash))
                {
                    return false;
                }

                var dateStr = rootElement.GetAttribute("Creation");
                if (string.IsNullOrEmpty(dateStr))
                {
                    return false;
                }

                // A string that does not parse throws, and the catch below turns that into false.
                this.Creation = Convert.ToDateTime(dateStr, Dtfi);

                // Clearing first makes the list reflect only this file; a file without FeatureList
                // leaves it empty.
                featureListReadFromFile.Clear();
                System.Xml.XmlNode featureListElement = rootElement.SelectSingleNode("FeatureList");
                if (null != featureListElement)
                {
                    foreach (var featureNode in featureListElement.ChildNodes)
                    {
                        System.Xml.XmlElement featureElement = featureNode as System.Xml.XmlElement;
                        if (null != featureElement)
                        {
                            // A Feature element without a Name attribute adds an empty string.
                            string featureName = featureElement.GetAttribute("Name");
                            featureListReadFromFile.Add(featureName);
                        }
                    }
                }

                // An index with zero Entry elements still loads successfully with no entries.
                System.Xml.XmlNodeList entryNodes = rootElement.SelectNodes("Entry");
                if (null == entryNodes)
                {
                    return false;
                }

                // One entry that fails to load aborts the whole Load with false, and entries
                // already added in this call stay in the list.
                foreach (var entryNode in entryNodes)
                {
                    System.Xml.XmlElement entryElement = entryNode as System.Xml.XmlElement;
                    if (null == entryElement)
                    {
                        return false;
                    }

                    MotorDescriptionIndexEntry motorDescriptionIndexEntry = new MotorDescriptionIndexEntry();
                    if (motorDescriptionIndexEntry.Load(entryElement, this.MotorDescriptionType))
                    {
                        this.Add(motorDescriptionIndexEntry);
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception from XML parsing, file access or date conversion becomes false
                // without being traced.
                return false;
            }
        }

        /// <summary>
        ///     Save the index to the package file.
        /// </summary>
        /// <param name="motorDescriptionIndexFile">The file to save the index to.</param>
        internal void Save(FileInfo motorDescriptionIndexFile)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            System.Xml.XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration(@"1.0", @"UTF-8", null);
            document.AppendChild(xmlDeclaration);

            string rootElementName = GetRootElementName(MotorDescriptionType);
            System.Xml.XmlElement motorDescriptionIndex = document.CreateElement(rootElementName);
            document.AppendChild(motorDescriptionIndex);

            System.Xml.XmlAttribute contentType = document.CreateAttribute(@"ContentType");
            contentType.Value = this.ContentType;
            motorDescriptionIndex.Attributes.Append(contentType);

            System.Xml.XmlAttribute format = document.CreateAttribute(@"Format");
            // The format is always the current implementation's value, not the one read by Load.
            format.Value = FormatSupportedByThisImplementation;
            motorDescriptionIndex.Attributes.Append(format);

            System.Xml.XmlAttribute hash = document.CreateAttribute(@"Hash");
            hash.Value = this.Hash;
            motorDescriptionIndex.Attributes.Append(hash);

            System.Xml.XmlAttribute creation = document.CreateAttribute("Creation");
            // The invariant culture with the sortable pattern gives a year-month-day "T"
            // hour:minute:second text with no zone, which Load can parse back with Dtfi.
            creation.Value = Creation.ToString(Dtfi.SortableDateTimePattern, CultureInfo.InvariantCulture);
            motorDescriptionIndex.Attributes.Append(creation);


            System.Xml.XmlElement featureListElement = document.CreateElement("FeatureList");
            motorDescriptionIndex.AppendChild(featureListElement);

            // Writes the full supported set rather than the names read from the file.
            foreach (string featureName in SupportedFeatures)
            {
                System.Xml.XmlElement featureElement = document.CreateElement("Feature");
                featureListElement.AppendChild(featureElement);

                System.Xml.XmlAttribute featureNameAttribute = document.CreateAttribute("Name");
                featureNameAttribute.Value = featureName;
                featureElement.Attributes.Append(featureNameAttribute);
            }
            
            // Pupulate info.
            featureListReadFromFile = SupportedFeatures;
            // populate list of entries.
            foreach (IMotorDescriptionIndexEntry entry in entryList)
            {
                // Only concrete MotorDescriptionIndexEntry instances are written; any other
                // IMotorDescriptionIndexEntry added through Add is skipped.
                MotorDescriptionIndexEntry motorDescIndexEntry = entry as MotorDescriptionIndexEntry;
                if (motorDescIndexEntry != null)
                {
                    System.Xml.XmlElement entryNode = motorDescIndexEntry.Save(document);
                    motorDescriptionIndex.AppendChild(entryNode);
                }
            }

            // The timeout in milliseconds is passed to SingleGlobalInstance for acquiring the
            // shared lock.
            const int timeoutMilliseconds = 1000;
            // Sync access, wait 1 second.
            using (SingleGlobalInstance instance = new SingleGlobalInstance(timeoutMilliseconds))
            {
                // The file is written while the instance is held, and the instance is released
                // when the using block ends.
                document.Save(motorDescriptionIndexFile.FullName);
            }
        }

        /// <summary>
        ///     Add an <see cref="IMotorDescriptionIndexEntry" /> to the package.
        /// </summary>
        /// <param name="entry">The
        ///     <see cref="IMotorDescriptionIndexEntry" />
        ///     to add.
        /// </param>
        internal void Add(IMotorDescriptionIndexEntry entry)
        {
            // There is no duplicate check, so the same entry can be added more than once.
            entryList.Add(entry);
        }

        /// <summary>
        ///     Remove an <see cref="IMotorDescriptionIndexEntry" /> from the package.
        /// </summary>
        /// <param name="entry">The
        ///     <see cref="IMotorDescriptionIndexEntry" />
        ///     to remove.
        /// </param>
        internal void Remove(IMotorDescriptionIndexEntry entry)
        {
            // Removes only the first matching occurrence and does nothing if the entry is absent.
            entryList.Remove(entry);
        }

        /// <summary>
        /// Gets the entry with the given id.
        /// </summary>
        /// <param name="id">The id of the requested entry.</param>
        /// <returns>The entry for the given id. If no entry is found <c>null</c> is returned.</returns>
        internal IMotorDescriptionIndexEntry GetEntryWithId(string id)
        {
            foreach (IMotorDescriptionIndexEntry entry in entryList)
            {
                // Equals on strings compares ordinally and case-sensitively, and the first match
                // in list order wins.
                if (entry.Id.Equals(id))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        ///     Get a list of all entries.
        /// </summary>
        /// <value>
        ///     A <see cref="ReadOnlyCollection&lt;IMotorDescriptionIndexEntry&gt;" /> of
        ///     <see cref="MotorDescriptionIndexEntry" />.
        /// </value>
        public System.Collections.ObjectModel.ReadOnlyCollection<IMotorDescriptionIndexEntry> Entries
        {
            // The wrapper is built over the live list, so later Add and Remove calls show through
            // a collection returned earlier.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<IMotorDescriptionIndexEntry>(entryList); }
        }

        /// <summary>
        ///     Get the motor description type.
        /// </summary>
        internal MotorDescriptionType MotorDescriptionType { get; }

        /// <summary>
        /// Only UserMotor maps to the user root name, and every other value maps to the standard
        /// name.
        /// </summary>
        private static string GetRootElementName(MotorDescriptionType motorDescriptionType)
        {
            if (MotorDescriptionType.UserMotor == motorDescriptionType)
            {
                return "UserMotorDescriptionIndex";
            }
            return "MotorDescriptionIndex";
        }
    }
}
