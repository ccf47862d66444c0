/*
 * Converts an MDXF motor description file, which is XML, into an LXD motor document, and writes
 * that document to disk. The public Convert method checks the file, then loads it with schema
 * validation and reads the user package id. It builds the LXD in two steps: a description header
 * stamped with the current local time, then a motor element holding compatibility data, identity
 * and a motor data set split into named partitions. Each partition helper reads one MDXF property
 * group and, for each value, throws, marks the motor incomplete or adds a formatted item. The
 * partitions, and some of their entries, are then put into a fixed order. Save writes the result
 * and, when no name is given, names the file from the same creation time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DorsaVo;
using DorsaVo.Common;

namespace SelleVik.Mdxf
{
    /// <summary>
    /// Every member is static, and the only shared data are the constant partition names and
    /// read-only entry orders, so calls need no setup and carry nothing from one conversion to the
    /// next.
    /// </summary>
    public class Mdxf2MotorLxdConverter
    {
        /// <summary>
        /// Instance containing the converted MDXF motor data (LXD) and the LXD header information.
        /// </summary>
        /// <param name="mdxfFile">[in] .mdxf file</param>
        /// <param name="logFileWriter">The stream writer used for logging.</param>
        public static UserMotorLxd Convert(FileInfo mdxfFile, StreamWriter logFileWriter)
        {
            // These guards run before any file access, so a null argument, a missing file or a
            // file without a directory name fails before the schema is looked up.
            if (mdxfFile == null)
            {
                throw new ArgumentNullException(nameof(mdxfFile));
            }

            if (!mdxfFile.Exists)
            {
                // The message is built from a resource format whose only argument is the full
                // path.
                throw new FileNotFoundException(
                    Definitions.GetFormattedString(MdxfResources.FileNotFound, new object[] {mdxfFile.FullName}));
            }

            if (mdxfFile.DirectoryName == null)
            {
                throw new ArgumentException(nameof(mdxfFile));
            }

            //parse .mdxf file into xml document
            var xmlDocument = LoadMdxfFile(mdxfFile);

            //generate LXD instance
            var packageId = GetUserPackageId(xmlDocument);
            // The package id is passed down so that the compatibility section and the
            // UserPackageId property are only emitted when it is non-empty. It is also handed to
            // UserMotorLxd with the LXD and its creation time.
            var lxdResult = Convert(xmlDocument, mdxfFile, packageId);

            //create the LXD motor data set parent class
            return new UserMotorLxd(lxdResult.Item1, lxdResult.Item2, packageId);
        }

        /// <summary>
        /// The XPath //Motor matches a Motor element at any depth, and the first one in document
        /// order is used. XmlElement.GetAttribute returns an empty string when the attribute is
        /// absent, so the result is null only when there is no Motor element at all. Callers treat
        /// null and empty alike through IsNullOrEmpty.
        /// </summary>
        private static string GetUserPackageId(XmlDocument mdxfXmlDocument)
        {
            if (mdxfXmlDocument.SelectSingleNode("//Motor") is XmlElement element)
            {
                return element.GetAttribute("UserPackageId");
            }

            return null;
        }

        /// <summary>
        /// Parses the file with schema validation switched on, so structural errors show up during
        /// Load rather than later in the conversion helpers. It then runs BeyondSchemaValidation on
        /// the loaded tree.
        /// </summary>
        private static XmlDocument LoadMdxfFile(FileInfo mdxfFile)
        {
            // get XML schemas
            var xmlSchemaCollection = MdxfValidator.SearchMdxfSchema();
            // Without a schema collection the reader could not validate, so the conversion stops
            // here rather than loading XML that was never checked.
            if (xmlSchemaCollection == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.UnableToLocateMdxfSchema));
            }

            // set XML parser settings
            var xmlReaderSettings = new XmlReaderSettings
            {
                Schemas = xmlSchemaCollection,
                ValidationType = ValidationType.Schema
            };
            // Once a handler is attached, the reader reports validation errors to it instead of
            // throwing itself. With the default validation flags warnings are not reported, so
            // only errors reach the handler, and it throws.
            xmlReaderSettings.ValidationEventHandler += XmlReaderSettingsOnValidationEventHandler;
            // The reader is disposed when this method exits, which closes the file handle.
            using var xmlReader = XmlReader.Create(mdxfFile.FullName, xmlReaderSettings);

            // start XML parsing
            var xmlDocument = new XmlDocument();
            // Load pulls every node through the validating reader. The first validation error is
            // thrown from the handler and aborts the load, so no partly read document comes back.
            xmlDocument.Load(xmlReader);

            // This runs after Load, so it sees the complete tree that passed schema validation.
            MdxfValidator.BeyondSchemaValidation(xmlDocument);

            return xmlDocument;
        }


        private static void XmlReaderSettingsOnValidationEventHandler(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException(
                Definitions.GetFormattedString(MdxfResources.Line, e.Exception.LineNumber) + ", "
                + Definitions.GetFormattedString(MdxfResources.Position, e.Exception.LinePosition) + ": " +
                e.Message, e.Exception);
        }

        #region Mdxf to motor LXD conversion

        /// <summary>
        /// Generates the HMI preview LXD for the user motor and the file's creation time.
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="mdxfFile">The mdxf user motor file.</param>
        /// <param name="userPackageId">The user package id.</param>
        /// <returns>A generated HMI preview LXD of a user motor and the file's creation time.</returns>
        private static Tuple<LXD, DateTime> Convert(XmlDocument xmlDocument, FileInfo mdxfFile,
            string userPackageId)
        {
            // The header is built before the motor so that the returned creation time is the same
            // value written into the description info. Save later reuses that value for the
            // default file name.
            var lxdMotor = new LXD
            {
                SchemaVersion = "1.0",
                Lang = LXD.CiEnUs.ToString()
            };

            //header information of user motor
            var creation = CreateLxdDescriptionInformation(lxdMotor, mdxfFile);

            //data related to the user motor
            CreateMotor(lxdMotor, xmlDocument, userPackageId);

            return new Tuple<LXD, DateTime>(lxdMotor, creation);
        }

        #endregion LXD conversion

        /// <summary>
        /// Saves the LXD file of the given user motor at the specified location.
        /// </summary>
        /// <param name="userMotorLxd">The user motor to be saved as LXD.</param>
        /// <param name="targetDirectory">The target directory the LXD file should be saved in.</param>
        /// <param name="targetFileName">The name of the target file.</param>
        /// <returns>The resulting LXD file.</returns>
        public static FileInfo Save(UserMotorLxd userMotorLxd, FileSystemInfo targetDirectory,
            string targetFileName)
        {
            // Writes the LXD held by userMotorLxd into targetDirectory. A null or empty name is
            // replaced by one derived from the creation time captured during conversion.
            var lxdWriter = new LXDWriter();

            //Compose filename from UserMotor_yyyy_MM_dd_HH_mm_ss_fff.lxd
            if (string.IsNullOrEmpty(targetFileName))
            {
                // Each part is zero-padded to a fixed width, so month 3 becomes 03 and millisecond
                // 7 becomes 007. The parts are joined by underscores and the name ends in .lxd.
                // Two conversions created within the same millisecond get the same default name.
                targetFileName = string.Format("UserMotor_{0:D4}_", userMotorLxd.Creation.Year)
                                 + string.Format("{0:D2}_", userMotorLxd.Creation.Month)
                                 + string.Format("{0:D2}_", userMotorLxd.Creation.Day)
                                 + string.Format("{0:D2}_", userMotorLxd.Creation.Hour)
                                 + string.Format("{0:D2}_", userMotorLxd.Creation.Minute)
                                 + string.Format("{0:D2}_", userMotorLxd.Creation.Second)
                                 + string.Format("{0:D3}.lxd", userMotorLxd.Creation.Millisecond);
            }
            // A caller-supplied name is used as given, including its extension. Only the default
            // name gets .lxd appended.
            var lxdFile = new FileInfo(Path.Combine(targetDirectory.FullName, targetFileName));
            // The writer receives the full combined path, and the returned FileInfo describes that
            // same path.
            lxdWriter.Write(userMotorLxd.Lxd, lxdFile.FullName);

            return lxdFile;
        }

        #region Sort partitions and entries of LXD motor data sets

        /// <summary>
        /// These names serve two purposes: the creation helpers use them to create or find a
        /// partition, and the sort step uses them to look it up again. Changing a string here
        /// changes both sides at once.
        /// </summary>
        public const string LxdMdsPartitionNameAllgemeineDaten = "Allgemeine Daten";
        public const string LxdMdsPartitionNameEinsträngigesErsatzschaltbild = "Einsträngiges Ersatzschaltbild";

        /// <summary>
        /// Entries must match the item names written by CreateMdsPartitionAllgemeineDaten exactly.
        /// A listed name that the conversion never writes, such as I0, is skipped by
        /// SortPartitionChildElements.
        /// </summary>
        private static readonly string[] sortedEntriesOfMdsPartitionAllgemeineDaten =
        {
            // Order of items as shown in FENVAVEL, Engineering v1.14.1.2.
            "Schaltung",
            "PN",
            "nN",
            "IN",
            "fN",
            "UN",
            "cos phi",
            "I0",
            "Imax",
            "nmax",
            "J"
        };

        /// <summary>
        /// Orders the per-phase equivalent circuit entries. L2s' is listed but not written by this
        /// class, so the sort skips it. The optional Ld and Lq items are not listed, so the sort
        /// gives them no explicit index.
        /// </summary>
        private static readonly string[] sortedEntriesOfMdsPartitionEinsträngigesErsatzschaltbild =
        {
            // Order of items as shown in FENVAVEL, Engineering v1.14.1.2.
            "Rs (Strang)",
            "Lh",
            "R2\' (Strang)",
            "L1s",
            "L2s\'",
            "IµN (Strang)"
        };

        /// <summary>
        /// Only the thermal protection and additional data partitions have an entry list among
        /// these. The items in the other partitions are not reordered.
        /// </summary>
        public const string LxdMdsPartitionNameZusätzlicheMotordaten = "Zusätzliche Motordaten";
        public const string LxdMdsPartitionNameThermischerMotorschutz = "Thermischer Motorschutz, I2t";
        public const string LxdMdsPartitionNameS1Kennlinie = "S1-Kennlinie";
        public const string LxdMdsPartitionNameTemperatursensor = "Temperatursensor";
        public const string LxdMdsPartitionNameStromabhängigkeitKtFaktor = "Stromabhängigkeit Kt-Faktor";
        public const string LxdMdsPartitionNameLssSättigungskennlinie = "Lss-Sättigungskennlinie";
        public const string LxdMdsPartitionNameLhSättigungskennlinie = "Lh-Sättigungskennlinie";

        /// <summary>
        /// Q2e/Qe is listed but no value is ever written for it, so only Q1e/Qe, t1 and t2 are
        /// placed.
        /// </summary>
        private static readonly string[] sortedEntriesOfMdsPartitionThermischerMotorschutz =
        {
            // Order of items as shown in FENVAVEL, Engineering v1.14.1.2.
            "Q1e/Qe",
            "Q2e/Qe",
            "t1",
            "t2"
        };

        /// <summary>
        /// Besides the items this class writes, the list names M0, kT0 and Mmax. They are skipped
        /// whenever they are absent.
        /// </summary>
        private static readonly string[] sortedEntriesOfMdsPartitionZusätzlicheMotordaten =
        {
            // Order of items as shown in FENVAVEL, Engineering v1.14.1.2.
            "Motor Type",
            "MN",
            "Iso.Cl.",
            "KELL,20°C",
            "TCBr",
            "M0",
            "kT0",
            "Mmax"
        };

        /// <summary>
        /// Sorts the partitions of the MDS to the requested order.
        /// </summary>
        /// <param name="lxdMotor">The motor having a MDS filled with partitions.</param>
        /// <remarks>FENVAVEL V1.5.0 specifies a different sequence of the partitions as presented by FENVAVEL Engineering V1.14.1.2.</remarks>
        public static void SortMotorDataSetPartitions(LXDMotor lxdMotor)
        {
            //The order of partition of the MDS dependents from the MCI module.
            //
            //List of motor module IDs and respective MCI module filename.
            // 0x200473FF: {FENVAVELCatalogMotors_20_V171       216001.mci} //MCI-Material number 00300030.mci
            // 0x200475FF: {FENVAVELCatalogMotors_20_V171       216501.mci} //MCI-Material number 00300031.mci
            // 0x200477FF: {FENVAVELCatalogMotors_20_V171       216601.mci} //MCI-Material number 00300032.mci
            // 0x200479FF: {FENVAVELCatalogMotors_20_V171       216701.mci} //MCI-Material number 00300033.mci
            //
            //For the time being FENVAVEL expects user motors partitions to be in the following order.
            //Any deviation in the order of partitions will cause FENVAVEL import of user motors to fail.

            //2016-Dec-19: Sort partitions of the MDS to the requested order.
            var requestedOrderOfPartitions = new List<LXDMDSPartition>();

            // Each partition is fetched by name and added only if it exists, so the collected list
            // has no gaps. With all nine partitions, Allgemeine Daten ends at index 0 and
            // Stromabhängigkeit Kt-Faktor at index 8. Without the Lh partition, Temperatursensor
            // moves from index 4 to index 3.
            var partitionAllgemeineDaten = lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameAllgemeineDaten);
            if (partitionAllgemeineDaten != null)
            {
                // The entries are sorted before the partition is placed. The two steps do not
                // affect each other because each acts on a different parent.
                SortPartitionChildElements(partitionAllgemeineDaten, sortedEntriesOfMdsPartitionAllgemeineDaten);
                requestedOrderOfPartitions.Add(partitionAllgemeineDaten);
            }

            var partitionEinsträngigesErsatzschaltbild =
                lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameEinsträngigesErsatzschaltbild);
            if (partitionEinsträngigesErsatzschaltbild != null)
            {
                SortPartitionChildElements(partitionEinsträngigesErsatzschaltbild,
                    sortedEntriesOfMdsPartitionEinsträngigesErsatzschaltbild);
                requestedOrderOfPartitions.Add(partitionEinsträngigesErsatzschaltbild);
            }

            // Lss is placed before Lh here, although CreateLxdMotorDataSet creates Lh first.
            // Temperatursensor is also moved ahead of S1. This step really moves partitions rather
            // than confirming the order they were created in.
            var partitionLssSättigungskennlinie =
                lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameLssSättigungskennlinie);
            if (partitionLssSättigungskennlinie != null)
            {
                requestedOrderOfPartitions.Add(partitionLssSättigungskennlinie);
            }

            var partitionLhSättigungskennlinie =
                lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameLhSättigungskennlinie);
            if (partitionLhSättigungskennlinie != null)
            {
                requestedOrderOfPartitions.Add(partitionLhSättigungskennlinie);
            }

            var partitionTemperatursensor = lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameTemperatursensor);
            if (partitionTemperatursensor != null)
            {
                requestedOrderOfPartitions.Add(partitionTemperatursensor);
            }

            var partitionThermischerMotorschutz =
                lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameThermischerMotorschutz);
            if (partitionThermischerMotorschutz != null)
            {
                SortPartitionChildElements(partitionThermischerMotorschutz,
                    sortedEntriesOfMdsPartitionThermischerMotorschutz);
                requestedOrderOfPartitions.Add(partitionThermischerMotorschutz);
            }

            var partitionS1Kennlinie = lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameS1Kennlinie);
            if (partitionS1Kennlinie != null)
            {
                requestedOrderOfPartitions.Add(partitionS1Kennlinie);
            }

            var partitionZusätzlicheMotordaten = lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameZusätzlicheMotordaten);
            if (partitionZusätzlicheMotordaten != null)
            {
                SortPartitionChildElements(partitionZusätzlicheMotordaten,
                    sortedEntriesOfMdsPartitionZusätzlicheMotordaten);
                requestedOrderOfPartitions.Add(partitionZusätzlicheMotordaten);
            }

            var partitionStromabhängigkeitKtFaktor =
                lxdMotor.MotorDataSet.GetPartition(LxdMdsPartitionNameStromabhängigkeitKtFaktor);
            if (partitionStromabhängigkeitKtFaktor != null)
            {
                requestedOrderOfPartitions.Add(partitionStromabhängigkeitKtFaktor);
            }

            for (var index = 0; index < requestedOrderOfPartitions.Count; index++)
            {
                var partition = requestedOrderOfPartitions[index];
                // Indices are assigned upward from 0, following the filtered list. A partition
                // missing from this list is never given an index by this loop.
                lxdMotor.MotorDataSet.SetIndexOfChild(partition, index);
            }
        }

        /// <summary>
        /// Sorts the child elements of a MDS partition.
        /// </summary>
        /// <param name="lxdMdsPartition">An MDS partition to be sorted.</param>
        /// <param name="requestedOrderOfPartitionEntries">The order of entries to be set on the requested partition.</param>
        private static void SortPartitionChildElements(LXDMDSPartition lxdMdsPartition,
            IReadOnlyList<string> requestedOrderOfPartitionEntries)
        {
            //2016-Dec-19: Sort child elements of the MDS partition to the requested order.
            var requestedOrderOfPartitionEntries_ = new List<LXDElement>();

            // Works in two passes. The first resolves the requested names to the items actually
            // present and drops the missing ones; the second assigns consecutive indices. For the
            // thermal partition holding Q1e/Qe, t1 and t2, the resolved list is those three items,
            // because Q2e/Qe is absent, and they get indices 0, 1 and 2.
            for (var index = 0; index < requestedOrderOfPartitionEntries.Count; index++)
            {
                // GetItem looks items up by exact name, so the list must match character for
                // character, including primes and the µ sign.
                var partitionChildElement = lxdMdsPartition.GetItem(requestedOrderOfPartitionEntries[index]);
                if (partitionChildElement != null)
                {
                    requestedOrderOfPartitionEntries_.Add(partitionChildElement);
                }
            }

            for (var index = 0; index < requestedOrderOfPartitionEntries_.Count; index++)
            {
                var partitionChildElement = requestedOrderOfPartitionEntries_[index];
                // Indices follow the filtered list rather than the name list, so skipped names
                // never leave holes in the index sequence.
                lxdMdsPartition.SetIndexOfChild(partitionChildElement, index);
            }
        }

        #endregion Sort partitions and entries of LXD motor data sets

        #region Create LXD

        /// <summary>
        /// Creates a motor.
        /// </summary>
        /// <param name="lxd">The LXD file containing a motor.</param>
        /// <param name="xmlDocument">The MDXF user motor.</param>        
        /// <param name="userPackageId">The user package id.</param>
        private static void CreateMotor(LXD lxd, XmlDocument xmlDocument, string userPackageId)
        {
            // The motor element is created on the LXD and then filled in a fixed sequence:
            // compatibility section, identity, the optional UserPackageId property, and finally
            // the motor data set.
            var lxdMotor = lxd.CreateChild<LXDMotor>();

            CreateLxdCompatibility(lxdMotor, userPackageId);
            CreateLxdMotorIdentity(lxdMotor, xmlDocument);
            // The property is added under the same non-empty condition that CreateLxdCompatibility
            // uses, so the compatibility entry and the property appear together or not at all.
            if (!string.IsNullOrEmpty(userPackageId))
            {
                lxdMotor.AddProperty("UserPackageId", userPackageId);
            }
            CreateLxdMotorDataSet(lxdMotor, xmlDocument);
        }

        /// <summary>
        /// Create an Lxd compatibility section with UserPackageId install strategy.
        /// </summary>
        /// <param name="lxdMotor">The <see cref="LXDMotor"/>.</param>
        /// <param name="userPackageId">user package id</param>
        private static void CreateLxdCompatibility(LXDMotor lxdMotor, string userPackageId)
        {
            // With no package id, nothing is created and the motor gets no compatibility child.
            // Otherwise a single Request entry is written, naming the UserPackageId install
            // strategy.
            if (string.IsNullOrEmpty(userPackageId))
            {
                return;
            }

            var lxdCompatibility = lxdMotor.CreateChild<LXDCompatibility>();

            if (!string.IsNullOrEmpty(userPackageId))
            {
                var compatibilityEntry = lxdCompatibility.CreateChild<LXDCompatibilityEntry>();
                compatibilityEntry.Category = "Request";
                compatibilityEntry.Name = "MotorsWithUserPackageIdInstallStrategySupported";
            }
        }

        /// <summary>
        /// Creates HMI preview LXD header information.
        /// </summary>
        /// <param name="lxd"></param>
        /// <param name="mdxfFile">The mdxf user motor.</param>
        private static DateTime CreateLxdDescriptionInformation(LXD lxd, FileInfo mdxfFile)
        {
            // DateTime.Now gives local time. This one captured value is used for the creation
            // stamp, for the modification entry and as the returned timestamp, so all three agree
            // exactly.
            var creation = DateTime.Now;

            var lxdDescriptionInfo = lxd.CreateChild<LXDDescriptionInfo>();
            lxdDescriptionInfo.TypedDocumentVersion = new Version(1, 0, 0, 0);
            lxdDescriptionInfo.TypedCreation = creation;

            //Determine the date time the original mdxf file was last modified.
            CreateLxdModification(creation, lxdDescriptionInfo, mdxfFile);

            return creation;
        }

        /// <summary>
        /// Writes one modification entry dated with the conversion time. Its text names the current
        /// operating system user, the source file name without its directory, and the source file's
        /// last write time.
        /// </summary>
        private static void CreateLxdModification(DateTime creation, LXDDescriptionInfo lxdDescriptionInfo,
            FileInfo mdxFile)
        {
            // The entry's date is the conversion time, not the time of the source file. The source
            // file's time appears only inside the text.
            var lxdModification = lxdDescriptionInfo.CreateChild<LXDModification>();
            lxdModification.TypedDateTime = creation;
            var lxdModificationText = string.Empty;

            //Get the last times the .mdxf file has been written.
            var lastWriteTime = File.GetLastWriteTime(mdxFile.FullName);

            // The stamp uses the sortable pattern of a new DateTimeFormatInfo, which does not
            // depend on culture: year-month-day, a T, then hours:minutes:seconds. For a source
            // named motor.mdxf, the text reads Generated by, the user name, from "motor.mdxf"
            // saved at, and then that stamp.
            lxdModificationText = string.Concat(new object[]
            {
                "Generated by ", Environment.UserName, " from " + "\"", Path.GetFileName(mdxFile.FullName), "\"",
                " saved at ", lastWriteTime.ToString(new DateTimeFormatInfo().SortableDateTimePattern)
            });

            lxdModification.Text = lxdModificationText;
        }

        /// <summary>
        /// Creates an LXD motor identity.
        /// </summary>
        /// <param name="lxdMotor">The LXD motor to insert a motor identity.</param>
        /// <param name="mdxfXmlDocument">The MDXF user motor.</param>
        private static void CreateLxdMotorIdentity(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            // Builds the identity block: an empty OrderNumber and the user-motor flag, followed by
            // vendor, family, info text and name taken from Motor/MotorIdentity. That path is
            // resolved from the root element, so Motor must be a direct child of the root. This
            // differs from the //Motor search in GetUserPackageId, which matches at any depth.
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString("{0}: {1}",
                    new object[] {MdxfResources.MissingElement, "DocumentElement"}));
            }

            var lxdMotorIdentity = lxdMotor.CreateChild<LXDMotorIdentity>();
            // UserMotor is set to true for every file this class converts.
            lxdMotorIdentity.UserMotor = true;
            // OrderNumber is always written with an empty value.
            lxdMotorIdentity.CreateChild<LXDElement>("OrderNumber").CDATA = string.Empty;

            var motorIdentity = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/MotorIdentity");

            if (motorIdentity == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorIdentity"));
            }

            // The property pattern binds InnerText only when it is non-null. Text made only of
            // whitespace passes the emptiness check and becomes an empty VendorName after Trim; it
            // does not throw.
            if (motorIdentity.SelectSingleNode("Manufacturer") is XmlElement {InnerText: { } innerText} &&
                !string.IsNullOrEmpty(innerText))
            {
                lxdMotorIdentity.CreateChild<LXDElement>("VendorName").CDATA = innerText.Trim();
            }
            else
            {
                // Identity children created before this point stay in place, but the exception
                // also leaves Convert, so no result is returned.
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "Manufacturer"));
            }

            // DeviceFamily is always written with its resource id and an empty value.
            var lxdProductStringDeviceFamily = lxdMotorIdentity.CreateChild<LXDLocalizedElement>("DeviceFamily");
            lxdProductStringDeviceFamily.RID = "DeviceFamily";
            lxdProductStringDeviceFamily.CDATA = string.Empty;

            if (motorIdentity.SelectSingleNode("MotorFamily") is XmlElement {InnerText: { } motorFamily} &&
                !string.IsNullOrEmpty(motorFamily))
            {
                // ProductFamily is created only after the text check passes, so a missing family
                // throws before the element is added.
                var lxdProductStringProductFamily = lxdMotorIdentity.CreateChild<LXDLocalizedElement>("ProductFamily");
                lxdProductStringProductFamily.RID = "ProductFamily";
                lxdProductStringProductFamily.CDATA = motorFamily.Trim();
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "MotorFamily"));
            }

            var lxdProductStringProductInfoText = lxdMotorIdentity.CreateChild<LXDLocalizedElement>("ProductInfoText");
            lxdProductStringProductInfoText.RID = "ProductInfoText";
            // ProductInfoText holds the short code from GetKennung. That code is empty when the
            // MotorType or Circuit text is empty.
            lxdProductStringProductInfoText.CDATA = GetKennung(mdxfXmlDocument);

            if (motorIdentity.SelectSingleNode("MotorName") is XmlElement {InnerText: { } motorName} &&
                !string.IsNullOrEmpty(motorName))
            {
                var lxdProductStringProductName = lxdMotorIdentity.CreateChild<LXDLocalizedElement>("ProductName");
                lxdProductStringProductName.RID = "ProductName";
                lxdProductStringProductName.CDATA = motorName.Trim();
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "MotorName"));
            }

            // ProductNumber and ProductRevision are created without a value.
            lxdMotorIdentity.CreateChild<LXDElement>("ProductNumber");
            lxdMotorIdentity.CreateChild<LXDElement>("ProductRevision");
        }

        /// <summary>
        /// Builds a code from MotorType and Circuit. The first letter is S for the two servo types
        /// and N otherwise. The second is A for the asynchronous types and S otherwise. Then comes
        /// the fixed -?-, and last S for Star or D otherwise. Synchronous servo motor with Star
        /// gives SS-?-S; Three-phase AC motor with Delta gives NA-?-D. Values are compared
        /// untrimmed and case-sensitively.
        /// </summary>
        private static string GetKennung(XmlDocument mdxfXmlDocument)
        {
            string result = string.Empty;

            var mdxfDocumentElement = mdxfXmlDocument?.DocumentElement;

            if (mdxfDocumentElement == null)
            {
                // Identity is built before the data set, so a missing PropertyGroup_CommonData or
                // MotorType element is reported from here rather than from the partition helpers.
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            //Get the motors technical information
            var motorPropertyGroup = mdxfDocumentElement.SelectSingleNode("Motor/PropertyGroup_CommonData");

            if (motorPropertyGroup == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_CommonData"));
            }

            // A missing element throws, but an element with empty text makes the method return the
            // empty code a few lines below.
            var motorTypeNode = motorPropertyGroup.SelectSingleNode("MotorType");

            if (motorTypeNode == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorType"));
            }

            //Get the motors technical information
            var motorType = motorTypeNode.InnerText;

            //If the mdxf GUI is not setup correct, the node may be empty.
            if (string.IsNullOrEmpty(motorType))
                return result;


            // get the motors circuit type

            motorPropertyGroup = mdxfDocumentElement.SelectSingleNode("Motor/PropertyGroup_EquivalentCircuit");

            // The equivalent circuit group is only needed once MotorType has text, because the
            // empty-type case has already returned.
            if (motorPropertyGroup == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_EquivalentCircuit"));
            }

            var circuitNode = motorPropertyGroup.SelectSingleNode("Circuit");

            if (circuitNode == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "Circuit"));
            }

            //Get the motors technical information
            string motorCircuit = circuitNode.InnerText;

            //If the mdxf GUI is not setup correct, the node may be empty.
            if (string.IsNullOrEmpty(motorCircuit))
                return result;


            // check if the motor is a servo motor

            if (motorType.Equals("Synchronous servo motor") || motorType.Equals("Asynchronous servo motor"))
            {
                // Only the two exact servo type strings produce S here. A value with surrounding
                // spaces does not match and falls to N.
                result += 'S';
            }
            else
            {
                result += 'N';
            }


            // check if the motor is asynchronous or synchronous
            if (motorType.Equals("Asynchronous servo motor") || motorType.Equals("Three-phase AC motor"))
            {
                // Overall, Asynchronous servo motor maps to SA, Three-phase AC motor to NA,
                // Synchronous servo motor to SS, and any other text to NS.
                result += 'A';
            }
            else
            {
                result += 'S';
            }


            // The middle part is the same literal for every motor.
            result += "-?-";


            // Only the exact text Star gives S. Every other circuit text, not just Delta, gives D.
            if (motorCircuit.Equals("Star"))
            {
                result += 'S';
            }
            else
            {
                result += 'D';
            }

            // A non-empty result is always six characters long: two letters, the three-character
            // literal, and one letter.
            return result;
        }

        /// <summary>
        /// Creates the LXD motor data set.
        /// </summary>
        /// <param name="lxdMotor">The LXD motor to insert a motor data set.</param>
        /// <param name="mdxfXmlDocument">The MDXF user motor.</param>
        private static void CreateLxdMotorDataSet(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            // The data set child is created before any partition helper runs, and the helpers
            // reach it through lxdMotor.MotorDataSet. A partition appears only when
            // CreateLxdMotorDataItem first writes into it.
            var lxdMotorDataSet = lxdMotor.CreateChild<LXDMotorDataSet>();

            string mdxfMotorType;

            // The common data helper runs first because it produces the trimmed motor type. Three
            // later helpers use that type to decide which values are mandatory.
            CreateMdsPartitionAllgemeineDaten(lxdMotor, mdxfXmlDocument, out mdxfMotorType);
            CreateMdsPartitionEinsträngigesErsatzschaltbild(lxdMotor, mdxfXmlDocument, mdxfMotorType);
            // Lh is created before Lss here, which is the reverse of their final order after
            // sorting.
            CreateMdsPartitionLhSättigungskennlinie(lxdMotor, mdxfXmlDocument, mdxfMotorType);
            CreateMdsPartitionLssSättigungskennlinie(lxdMotor, mdxfXmlDocument);
            // S1 runs before the thermal protection helper, and both read
            // PropertyGroup_MotorUtilization. S1 throws if that group is absent, so on this path
            // the thermal helper's quiet return for a missing group is never reached.
            CreateMdsPartitionS1Kennlinie(lxdMotor, mdxfXmlDocument);
            CreateMdsPartitionTemperatursensor(lxdMotor, mdxfXmlDocument);
            CreateMdsPartitionThermischerMotorschutz(lxdMotor, mdxfXmlDocument);
            // This helper throws for any motor type other than the three known strings. The
            // earlier helpers only compared the type against the asynchronous names.
            CreateMdsPartitionZusätzlicheMotordaten(lxdMotor, mdxfXmlDocument, mdxfMotorType);
            CreateMdsPartitionStromabhängigkeitKtFaktor(lxdMotor, mdxfXmlDocument);

            // Sorting happens once, after all partitions and items exist, so the final order does
            // not depend on the creation order above.
            SortMotorDataSetPartitions(lxdMotor);
        }

        /// <summary>
        /// Each mandatory value follows the same three-way rule. A missing element or empty text
        /// throws. Text made only of whitespace sets InComplete and writes nothing. Any other text
        /// is trimmed, formatted to a fixed number of decimals and written with its unit. Moment of
        /// inertia is the one optional value.
        /// </summary>
        private static void CreateMdsPartitionAllgemeineDaten(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument,
            out string mdxfMotorType)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            // Both groups are checked up front, so a missing equivalent circuit group throws
            // before MotorType is even read.
            var mdxfCommonData = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_CommonData");

            if (mdxfCommonData == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_CommonData"));
            }

            var mdxfEquivalentCircuit =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_EquivalentCircuit");

            if (mdxfEquivalentCircuit == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_EquivalentCircuit"));
            }

            // The trimmed type leaves through the out parameter even when trimming leaves it
            // empty. In that case CreateMdsPartitionZusätzlicheMotordaten marks the motor
            // incomplete.
            if (mdxfCommonData.SelectSingleNode("MotorType") is XmlElement {InnerText: { } rawMotorType} &&
                !string.IsNullOrEmpty(rawMotorType))
            {
                mdxfMotorType = rawMotorType.Trim();
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "MotorType"));
            }

            if (mdxfEquivalentCircuit.SelectSingleNode("Circuit") is XmlElement {InnerText: { } circuit} &&
                !string.IsNullOrEmpty(circuit))
            {
                // Trim turns text made only of whitespace into an empty string. That is the only
                // way the InComplete branch below, and the matching branches in the blocks that
                // follow, can be reached.
                circuit = circuit.Trim();
                if (string.IsNullOrEmpty(circuit))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Schaltung stores the circuit under its German name: exact Star becomes
                    // Stern, and any other text becomes Dreieck.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "Schaltung",
                        circuit.Equals("Star") ? "Stern" : "Dreieck", null);
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "Circuit"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedPower") is XmlElement {InnerText: { } ratedPower} &&
                !string.IsNullOrEmpty(ratedPower))
            {
                ratedPower = ratedPower.Trim();
                if (string.IsNullOrEmpty(ratedPower))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Two decimals in kW, so 7.5 becomes 7.50 and 11 becomes 11.00.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "PN",
                        CreateNumericValueWithDecimalDigits(ratedPower, 2), "kW");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "RatedPower"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedSpeed") is XmlElement {InnerText: { } ratedSpeed} &&
                !string.IsNullOrEmpty(ratedSpeed))
            {
                ratedSpeed = ratedSpeed.Trim();
                if (string.IsNullOrEmpty(ratedSpeed))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Zero decimals drop the fraction, so 1450.4 rpm becomes 1450.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "nN",
                        CreateNumericValueWithDecimalDigits(ratedSpeed, 0), "rpm");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "RatedSpeed"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedCurrent") is XmlElement {InnerText: { } ratedCurrent} &&
                !string.IsNullOrEmpty(ratedCurrent))
            {
                ratedCurrent = ratedCurrent.Trim();
                if (string.IsNullOrEmpty(ratedCurrent))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Three decimals in A, so 12.5 becomes 12.500.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "IN",
                        CreateNumericValueWithDecimalDigits(ratedCurrent, 3), "A");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "RatedCurrent"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedFrequency") is XmlElement {InnerText: { } ratedFrequency} &&
                !string.IsNullOrEmpty(ratedFrequency))
            {
                ratedFrequency = ratedFrequency.Trim();
                if (string.IsNullOrEmpty(ratedFrequency))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // One decimal in Hz, so 50 becomes 50.0.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "fN",
                        CreateNumericValueWithDecimalDigits(ratedFrequency, 1), "Hz");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "RatedFrequency"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedVoltage") is XmlElement {InnerText: { } ratedVoltage} &&
                !string.IsNullOrEmpty(ratedVoltage))
            {
                ratedVoltage = ratedVoltage.Trim();
                if (string.IsNullOrEmpty(ratedVoltage))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Zero decimals in V, so 400 stays 400 and 400.3 becomes 400.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "UN",
                        CreateNumericValueWithDecimalDigits(ratedVoltage, 0), "V");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "RatedVoltage"));
            }

            if (mdxfCommonData.SelectSingleNode("RatedCosinePhi") is XmlElement {InnerText: { } ratedCosinePhi} &&
                !string.IsNullOrEmpty(ratedCosinePhi))
            {
                ratedCosinePhi = ratedCosinePhi.Trim();
                if (string.IsNullOrEmpty(ratedCosinePhi))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // cos phi is written with two decimals and without a unit, so 0.8 becomes
                    // 0.80.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "cos phi",
                        CreateNumericValueWithDecimalDigits(ratedCosinePhi, 2), null);
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "RatedCosinePhi"));
            }

            if (mdxfCommonData.SelectSingleNode("UltimateMotorCurrent") is XmlElement {InnerText: { } ultimateMotorCurrent} &&
                !string.IsNullOrEmpty(ultimateMotorCurrent))
            {
                ultimateMotorCurrent = ultimateMotorCurrent.Trim();
                if (string.IsNullOrEmpty(ultimateMotorCurrent))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // One decimal in A, so 25 becomes 25.0.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "Imax",
                        CreateNumericValueWithDecimalDigits(ultimateMotorCurrent, 1), "A");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "UltimateMotorCurrent"));
            }

            if (mdxfCommonData.SelectSingleNode("UltimateMotorSpeed") is XmlElement {InnerText: { } ultimateMotorSpeed} &&
                !string.IsNullOrEmpty(ultimateMotorSpeed))
            {
                ultimateMotorSpeed = ultimateMotorSpeed.Trim();
                if (string.IsNullOrEmpty(ultimateMotorSpeed))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Zero decimals in rpm, like the rated speed.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "nmax",
                        CreateNumericValueWithDecimalDigits(ultimateMotorSpeed, 0), "rpm");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "UltimateMotorSpeed"));
            }

            //MDXF 1.0: No "Kα / Kp"

            //MDXF 1.0: No "Impulsstrom"

            if (mdxfCommonData.SelectSingleNode("MomentOfInertia") is XmlElement {InnerText: not null} momentOfInertiaElement &&
                !string.IsNullOrEmpty(momentOfInertiaElement.InnerText))
            {
                // Moment of inertia is optional: a missing element or empty text writes nothing
                // and does not mark the motor incomplete. A present value gets two decimals in
                // kgcm².
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameAllgemeineDaten, "J",
                    CreateNumericValueWithDecimalDigits(momentOfInertiaElement.InnerText.Trim(), 2), "kgcm²");
            }
        }

        /// <summary>
        /// Stator resistance and stator leakage inductance are mandatory for every motor type.
        /// Mutual inductance, rotor resistance and magnetising current are expected only for the
        /// two asynchronous types. For those types a missing value marks the motor incomplete
        /// instead of throwing; for synchronous servo motors it is skipped without effect.
        /// </summary>
        private static void CreateMdsPartitionEinsträngigesErsatzschaltbild(LXDMotor lxdMotor,
            XmlDocument mdxfXmlDocument, string mdxfMotorType)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var mdxfPropertyGroup =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_EquivalentCircuit");

            if (mdxfPropertyGroup == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_EquivalentCircuit"));
            }

            if (mdxfPropertyGroup.SelectSingleNode("StatorResistance") is XmlElement {InnerText: { } statorResistance} &&
                !string.IsNullOrEmpty(statorResistance))
            {
                statorResistance = statorResistance.Trim();
                if (string.IsNullOrEmpty(statorResistance))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Four decimals in Ohm, so 0.5 becomes 0.5000.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                        "Rs (Strang)", CreateNumericValueWithDecimalDigits(statorResistance, 4), "Ohm");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "StatorResistance"));
            }

            // Text made only of whitespace becomes empty after Trim and is then handled exactly
            // like a missing element below.
            string mutualInductance = null;
            if (mdxfPropertyGroup.SelectSingleNode("MutualInductance") is XmlElement {InnerText: { } rawMutualInductance} &&
                !string.IsNullOrEmpty(rawMutualInductance))
            {
                mutualInductance = rawMutualInductance.Trim();
            }

            if (string.IsNullOrEmpty(mutualInductance))
            {
                if (!string.IsNullOrEmpty(mdxfMotorType) && (mdxfMotorType.Equals("Asynchronous servo motor") ||
                                                             mdxfMotorType.Equals("Three-phase AC motor")))
                {
                    lxdMotor.InComplete = true;
                }
            }
            else
            {
                // One decimal in mH, so 85 becomes 85.0.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild, "Lh",
                    CreateNumericValueWithDecimalDigits(mutualInductance, 1), "mH");
            }

            //2016-Dec-13: Editing of "LssAbsolut" is not possible, since its an instantaneous control request.

            string rotorResistance = null;
            if (mdxfPropertyGroup.SelectSingleNode("RotorResistance") is XmlElement {InnerText: { } rawRotorResistance} &&
                !string.IsNullOrEmpty(rawRotorResistance))
            {
                rotorResistance = rawRotorResistance.Trim();
            }

            if (string.IsNullOrEmpty(rotorResistance))
            {
                if (!string.IsNullOrEmpty(mdxfMotorType) && (mdxfMotorType.Equals("Asynchronous servo motor") ||
                                                             mdxfMotorType.Equals("Three-phase AC motor")))
                {
                    lxdMotor.InComplete = true;
                }
            }
            else
            {
                // Four decimals in Ohm, like the stator resistance.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                    "R2' (Strang)", CreateNumericValueWithDecimalDigits(rotorResistance, 4), "Ohm");
            }

            if (mdxfPropertyGroup.SelectSingleNode("StatorLeakageInductance") is XmlElement {InnerText: { } statorLeakageInductance} &&
                !string.IsNullOrEmpty(statorLeakageInductance))
            {
                statorLeakageInductance = statorLeakageInductance.Trim();
                if (string.IsNullOrEmpty(statorLeakageInductance))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // Three decimals in mH, so 2.1 becomes 2.100.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                        "L1s", CreateNumericValueWithDecimalDigits(statorLeakageInductance, 3), "mH");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "StatorLeakageInductance"));
            }

            //2016-Dec-13: Editing of "L2sStrich" is not possible, since its an instantaneous control request.

            string magnetisingCurrent = null;
            if (mdxfPropertyGroup.SelectSingleNode("MagnetisingCurrent") is XmlElement {InnerText: { } rawMagnetisingCurrent} &&
                !string.IsNullOrEmpty(rawMagnetisingCurrent))
            {
                magnetisingCurrent = rawMagnetisingCurrent.Trim();
            }

            if (string.IsNullOrEmpty(magnetisingCurrent))
            {
                if (!string.IsNullOrEmpty(mdxfMotorType) && (mdxfMotorType.Equals("Asynchronous servo motor") ||
                                                             mdxfMotorType.Equals("Three-phase AC motor")))
                {
                    lxdMotor.InComplete = true;
                }
            }
            else
            {
                // Two decimals in A, so 4 becomes 4.00.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                    "IµN (Strang)", CreateNumericValueWithDecimalDigits(magnetisingCurrent, 2), "A");
            }

            // Ld and Lq are optional for every motor type, and the entry order list does not name
            // them.
            string ldAbsolut = null;
            if (mdxfPropertyGroup.SelectSingleNode("LdAbsolut") is XmlElement {InnerText: { } rawLdAbsolut} &&
                !string.IsNullOrEmpty(rawLdAbsolut))
            {
                ldAbsolut = rawLdAbsolut.Trim();
            }

            if (!string.IsNullOrEmpty(ldAbsolut))
            {
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                    "Ld (absolut)", CreateNumericValueWithDecimalDigits(ldAbsolut, 3), "mH");
            }

            string lqAbsolut = null;
            if (mdxfPropertyGroup.SelectSingleNode("LqAbsolut") is XmlElement {InnerText: { } rawLqAbsolut} &&
                !string.IsNullOrEmpty(rawLqAbsolut))
            {
                lqAbsolut = rawLqAbsolut.Trim();
            }

            if (!string.IsNullOrEmpty(lqAbsolut))
            {
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameEinsträngigesErsatzschaltbild,
                    "Lq (absolut)", CreateNumericValueWithDecimalDigits(lqAbsolut, 3), "mH");
            }
        }

        /// <summary>
        /// For the asynchronous types the Lh saturation group must exist; for other types it may be
        /// absent. A group with no child nodes writes nothing.
        /// </summary>
        private static void CreateMdsPartitionLhSättigungskennlinie(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument,
            string mdxfMotorType)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            // LH-Saturation
            var mdxfPropertyGroup = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_Saturation_Lh");

            if (!string.IsNullOrEmpty(mdxfMotorType) && (mdxfMotorType.Equals("Asynchronous servo motor") ||
                                                         mdxfMotorType.Equals("Three-phase AC motor")))
            {
                if (mdxfPropertyGroup == null)
                {
                    // A missing group throws only for the asynchronous types. For a synchronous
                    // servo motor the method returns at the next check instead.
                    throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_Saturation_Lh"));
                }
            }

            if (mdxfPropertyGroup == null || mdxfPropertyGroup.ChildNodes.Count == 0)
            {
                return;
            }


            // Indices 1 to 17 are probed one at a time, so gaps are allowed. If only
            // Saturation_Lh1 and Saturation_Lh3 hold text, items L1/Ln and L3/Ln are written and
            // L2/Ln is not.
            for (var i = 1; i <= 17; i++)
            {
                var mdxfElementName = string.Format("Saturation_Lh{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfElementName) is XmlElement {InnerText: { } saturation} &&
                    !string.IsNullOrEmpty(saturation))
                {
                    var lxdItemName = string.Format("L{0}/Ln", i);

                    // Saturation values are trimmed but not reformatted to fixed decimals. A comma
                    // in them is later turned into a point.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameLhSättigungskennlinie, lxdItemName,
                        saturation.Trim(), "%");
                }
            }
        }

        /// <summary>
        /// Unlike the Lh group, the Lss group is required for every motor type, though an empty
        /// group is accepted and writes nothing. Its items use the same L{i}/Ln names as the Lh
        /// partition but go into a different partition, so the duplicate-name removal in
        /// CreateLxdMotorDataItem never touches the other set.
        /// </summary>
        private static void CreateMdsPartitionLssSättigungskennlinie(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            // LSS-Saturation
            var mdxfPropertyGroup =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_Saturation_Lss");

            if (mdxfPropertyGroup == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_Saturation_Lss"));
            }

            if (mdxfPropertyGroup.ChildNodes.Count == 0)
            {
                return;
            }

            for (var i = 1; i <= 17; i++)
            {
                var mdxfElementName = string.Format("Saturation_Lss{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfElementName) is XmlElement {InnerText: { } saturation} &&
                    !string.IsNullOrEmpty(saturation))
                {
                    var lxdItemName = string.Format("L{0}/Ln", i);

                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameLssSättigungskennlinie, lxdItemName,
                        saturation.Trim(), "%");
                }
            }
        }

        /// <summary>
        /// Reads up to four x/y pairs from the motor utilization group. The group is required, but
        /// each element is optional. For i = 2, I2t_x2 becomes n2/nn and I2t_y2 becomes I2/In, both
        /// as unformatted percentages. Items are written alternately (n1, I1, n2, I2 and so on),
        /// and no entry list reorders them later.
        /// </summary>
        private static void CreateMdsPartitionS1Kennlinie(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var mdxfPropertyGroup =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_MotorUtilization");

            if (mdxfPropertyGroup == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_MotorUtilization"));
            }

            for (var i = 1; i <= 4; ++i)
            {
                var mdxfElementName = string.Format("I2t_x{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfElementName) is XmlElement {InnerText: { } xValue} &&
                    !string.IsNullOrEmpty(xValue))
                {
                    var lxdItemName = string.Format("n{0}/nn", i);

                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameS1Kennlinie, lxdItemName,
                        xValue.Trim(), "%");
                }

                var mdxfYElementName = string.Format("I2t_y{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfYElementName) is XmlElement {InnerText: { } yValue} &&
                    !string.IsNullOrEmpty(yValue))
                {
                    var lxdItemName = string.Format("I{0}/In", i);

                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameS1Kennlinie, lxdItemName,
                        yValue.Trim(), "%");
                }
            }
        }

        /// <summary>
        /// The sensor group is optional, and an empty group writes nothing. Unlike the other
        /// values, the sensor type is written whenever its element exists, even with empty text,
        /// and it skips numeric formatting.
        /// </summary>
        private static void CreateMdsPartitionTemperatursensor(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var generalValues =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_MotorTemperatureMonitoring");

            if (generalValues == null || generalValues.ChildNodes.Count == 0)
            {
                return;
            }

            if (generalValues.SelectSingleNode("TemperatureSensorType") is XmlElement {InnerText: { } sensorType})
            {
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameTemperatursensor, "Sensor",
                    sensorType.Trim(), null);
            }
        }

        /// <summary>
        /// Reads the winding influence and two thermal time constants. Each element must exist, but
        /// empty or whitespace-only text only marks the motor incomplete. That is looser than the
        /// common data rule, where empty text throws.
        /// </summary>
        private static void CreateMdsPartitionThermischerMotorschutz(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var generalValues =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_MotorUtilization");

            if (generalValues == null || generalValues.ChildNodes.Count == 0)
            {
                return;
            }

            // A missing element here throws with the MissingElement message, whereas the common
            // data checks use MissingOrInvalidEntry.
            if (generalValues.SelectSingleNode("I2t_InfluenceOfWinding") is not XmlElement
                {
                    InnerText: { } rawInfluenceOfWinding
                })
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "I2t_InfluenceOfWinding"));
            }

            var influenceOfWinding = rawInfluenceOfWinding.Trim();
            if (string.IsNullOrEmpty(influenceOfWinding))
            {
                lxdMotor.InComplete = true;
            }
            else
            {
                // Zero decimals in percent, so 30.0 becomes 30.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameThermischerMotorschutz, "Q1e/Qe",
                    CreateNumericValueWithDecimalDigits(influenceOfWinding, 0), "%");
            }

            //Q2e/Qe: NOT USED.

            if (generalValues.SelectSingleNode("I2t_ThermalTimeConstantWinding") is XmlElement {InnerText: { } rawThermalTimeConstantWinding})
            {
                var thermalTimeConstantWinding = rawThermalTimeConstantWinding.Trim();
                if (string.IsNullOrEmpty(thermalTimeConstantWinding))
                {
                    lxdMotor.InComplete = true;
                }
                else
                {
                    // One decimal in minutes, so 12 becomes 12.0.
                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameThermischerMotorschutz, "t1",
                        CreateNumericValueWithDecimalDigits(thermalTimeConstantWinding, 1), "min");
                }
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(
                    MdxfResources.MissingElement, "I2t_ThermalTimeConstantWinding"));
            }

            if (generalValues.SelectSingleNode("I2t_ThermalTimeConstantLaminations") is XmlElement {InnerText: { } rawThermalTimeConstantLaminations})
            {
                var thermalTimeConstantLaminations = rawThermalTimeConstantLaminations.Trim();
                if (string.IsNullOrEmpty(thermalTimeConstantLaminations))
                {
                    lxdMotor.InComplete = true;
                    // Returning here has the same effect as falling through, because t2 is the
                    // last value this method writes.
                    return;
                }
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameThermischerMotorschutz, "t2",
                    CreateNumericValueWithDecimalDigits(thermalTimeConstantLaminations, 1), "min");
            }
            else
            {
                throw new Exception(Definitions.GetFormattedString(
                    MdxfResources.MissingElement, "I2t_ThermalTimeConstantLaminations"));
            }
        }

        /// <summary>
        /// Maps the motor type to a short label, then writes rated torque, insulation class, the
        /// EMF constant and, when present, the magnet temperature coefficient. An empty motor type,
        /// which happens when the source text was only whitespace, marks the motor incomplete; any
        /// text other than the three known types throws.
        /// </summary>
        private static void CreateMdsPartitionZusätzlicheMotordaten(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument,
            string mdxfMotorType)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var mdxfCommonData = mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_CommonData");

            if (mdxfCommonData == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_CommonData"));
            }

            if (string.IsNullOrEmpty(mdxfMotorType))
            {
                lxdMotor.InComplete = true;
            }
            else
            {
                string motorType;


                // Synchronous servo motor becomes Servo-SM, Asynchronous servo motor becomes
                // Servo-ASM, and Three-phase AC motor becomes ASM. The comparison is exact and
                // case-sensitive on the already trimmed type.
                if (mdxfMotorType.Equals("Synchronous servo motor"))
                {
                    motorType = "Servo-SM";
                }
                else if (mdxfMotorType.Equals("Asynchronous servo motor"))
                {
                    motorType = "Servo-ASM";
                }
                else if (mdxfMotorType.Equals("Three-phase AC motor"))
                {
                    motorType = "ASM";
                }
                else
                {
                    // This message is a literal string rather than a resource, unlike the other
                    // errors in this class.
                    throw new Exception("Invalid entry for MotorType");
                }

                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameZusätzlicheMotordaten, "Motor Type",
                    motorType, null);
            }

            // A missing element or empty text throws. Text made only of whitespace gets past this
            // check and reaches the InComplete branch after trimming.
            if (mdxfCommonData.SelectSingleNode("RatedTorque") is not XmlElement
                {
                    InnerText: { } rawRatedTorque
                } || string.IsNullOrEmpty(rawRatedTorque))
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry, "RatedTorque"));
            }

            var ratedTorque = rawRatedTorque.Trim();
            if (string.IsNullOrEmpty(ratedTorque))
            {
                lxdMotor.InComplete = true;
            }
            else
            {
                // Three decimals in Nm, so 9.5 becomes 9.500.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameZusätzlicheMotordaten, "MN",
                    CreateNumericValueWithDecimalDigits(ratedTorque, 3), "Nm");
            }

            //MDXF 1.0: Stillstandsdrehmoment not used.

            if (mdxfCommonData.SelectSingleNode("InsulationClass") is not XmlElement
                {
                    InnerText: { } rawInsulationClass
                } || string.IsNullOrEmpty(rawInsulationClass))
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                    "InsulationClass"));
            }

            var insulationClass = rawInsulationClass.Trim();
            if (string.IsNullOrEmpty(insulationClass))
            {
                lxdMotor.InComplete = true;
            }
            else
            {
                // Insulation class is written as trimmed text, without numeric formatting.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameZusätzlicheMotordaten, "Iso.Cl.",
                    insulationClass, null);
            }

            string kell;

            //2016-Dec-13: Editing of "KELL,20°C" is not possible, since its an instantaneous control request.
            var mdxfEquivalentCircuitData =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_EquivalentCircuit");

            if (mdxfEquivalentCircuitData == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "PropertyGroup_EquivalentCircuit"));
            }

            if (mdxfEquivalentCircuitData.SelectSingleNode("EmfConstant") is XmlElement {InnerText: { } rawEmfConstant} &&
                !string.IsNullOrEmpty(rawEmfConstant))
            {
                kell = rawEmfConstant.Trim();
            }
            else
            {
                kell = null;
            }

            // The EMF constant is optional except for synchronous servo motors, where a missing
            // value marks the motor incomplete.
            if (string.IsNullOrEmpty(kell))
            {
                if (!string.IsNullOrEmpty(mdxfMotorType) && mdxfMotorType.Equals("Synchronous servo motor"))
                {
                    lxdMotor.InComplete = true;
                }
            }
            else
            {
                // One decimal with unit V/1000rpm, so 97.26 becomes 97.3.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameZusätzlicheMotordaten, "KELL,20°C",
                    CreateNumericValueWithDecimalDigits(kell, 1), "V/1000rpm");
            }

            //2016-Nov-16: Readall support for TCBr: TCBr is part of the MDXF parameter set since MDXF 1.0.
            var mdxfBehaviorOfMagnets =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_BehaviorOfMagnets") as XmlElement;
            // The magnets group is optional, but once it is present its temperature coefficient
            // element becomes mandatory.
            if (mdxfBehaviorOfMagnets != null)
            {
                if (mdxfBehaviorOfMagnets.SelectSingleNode("Magnets_TemperatureCoefficient") is not XmlElement
                    {
                        InnerText: { } rawMagnetsTemperatureCoefficient
                    } || string.IsNullOrEmpty(rawMagnetsTemperatureCoefficient))
                {
                    throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingOrInvalidEntry,
                        "Magnets_TemperatureCoefficient"));
                }

                // The coefficient is not trimmed before formatting. NumberStyles.Float accepts
                // surrounding whitespace, so a numeric value still parses to three decimals; only
                // text that cannot be parsed keeps its spacing.
                CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameZusätzlicheMotordaten, "TCBr",
                    CreateNumericValueWithDecimalDigits(rawMagnetsTemperatureCoefficient, 3), "%/°C");
            }
        }

        /// <summary>
        /// Optional: without a BehaviorOfMagnets group nothing is written. Up to four x/y pairs
        /// become I{i}/I0 and kT{i}/kT0 items as unformatted percentages; for i = 1 the names are
        /// I1/I0 and kT1/kT0. The same group also supplies TCBr in the additional data partition.
        /// </summary>
        private static void CreateMdsPartitionStromabhängigkeitKtFaktor(LXDMotor lxdMotor, XmlDocument mdxfXmlDocument)
        {
            if ((mdxfXmlDocument?.DocumentElement) == null)
            {
                throw new Exception(Definitions.GetFormattedString(MdxfResources.MissingElement, "MotorDataExchangeFormat"));
            }

            var mdxfPropertyGroup =
                mdxfXmlDocument.DocumentElement.SelectSingleNode("Motor/PropertyGroup_BehaviorOfMagnets");

            if (mdxfPropertyGroup == null)
            {
                return;
            }

            for (var i = 1; i <= 4; i++)
            {
                var mdxfElementName = string.Format("MagnetCurrentCharacteristic_x{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfElementName) is XmlElement {InnerText: { } xValue} &&
                    !string.IsNullOrEmpty(xValue))
                {
                    var lxdItemName = string.Format("I{0}/I0", i);

                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameStromabhängigkeitKtFaktor,
                        lxdItemName, xValue.Trim(), "%");
                }

                var mdxfYElementName = string.Format("MagnetCurrentCharacteristic_y{0}", i);

                if (mdxfPropertyGroup.SelectSingleNode(mdxfYElementName) is XmlElement { InnerText: { } yValue } &&
                    !string.IsNullOrEmpty(yValue))
                {
                    var lxdItemName = string.Format("kT{0}/kT0", i);

                    CreateLxdMotorDataItem(lxdMotor.MotorDataSet, LxdMdsPartitionNameStromabhängigkeitKtFaktor,
                        lxdItemName, yValue.Trim(), "%");
                }
            }
        }

        /// <summary>
        /// Creates an LXD motor data item.
        /// </summary>
        /// <param name="lxdMotorDataSet">The LXD motor data set.</param>
        /// <param name="partitionName">The LXD MDS partition name.</param>
        /// <param name="itemName">The LXD MDS item name.</param>
        /// <param name="itemValue">The LXD MDS item value for CDATA.</param>
        /// <param name="itemUnit">The LXD MDS unit.</param>
        /// <requires>partitionName != null && partitionName.Length > 0</requires>
        /// <requires>itemName != null && itemName.Length > 0</requires>
        private static void CreateLxdMotorDataItem(LXDMotorDataSet lxdMotorDataSet, string partitionName,
            string itemName, string? itemValue, string? itemUnit)
        {
            // Every item in this class is written through here. The partition is looked up by name
            // and created on first use, so a partition exists only if at least one item was
            // written into it. That is why the sort step null-checks each lookup. An existing item
            // with the same name is removed before the new one is created, so writing a name twice
            // keeps only the last value.
            if (lxdMotorDataSet == null)
            {
                throw new ArgumentNullException(nameof(lxdMotorDataSet));
            }

            // itemName is not checked here. Every caller in this class passes a literal or a name
            // built with string.Format.
            if (string.IsNullOrEmpty(partitionName))
            {
                throw new ArgumentNullException(nameof(partitionName));
            }

            //Get partition from the LXD motor module.
            var lxdMdsPartition = lxdMotorDataSet.GetPartition(partitionName) ?? lxdMotorDataSet.CreatePartition(partitionName);

            //Get for a specified LXD item name an already existing LXD motor data item.
            var lxdMotorDataItem = lxdMdsPartition.GetItem(itemName);

            //LXD motor data item already exists
            if (lxdMotorDataItem != null)
            {
                //Remove this existing LXD motor data item.
                lxdMdsPartition.RemoveChild(lxdMotorDataItem);
            }

            //Convert "," in values to "." required by FENVAVEL - Global number recognition is active
            lxdMdsPartition.CreateMotorDataItem(itemName, itemValue!.Replace(",", "."), itemUnit);
        }

        /// <summary>
        /// Formats a parsable number with exactly the given count of fraction digits, using the
        /// invariant culture: 0.12345 with 3 becomes 0.123, and 5 with 2 becomes 5.00.
        /// NumberStyles.Float accepts a decimal point, a sign, an exponent and surrounding
        /// whitespace, but not a comma.
        /// </summary>
        private static string CreateNumericValueWithDecimalDigits(string input, int decimals)
        {
            if (double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
            {
                // The format specifier is also built invariantly, so decimals 4 gives F4.
                return result.ToString("F" + decimals.ToString(CultureInfo.InvariantCulture),
                    CultureInfo.InvariantCulture);
            }
            
            // Unparsable text is returned untouched. For example, 1,5 is returned as is and
            // becomes 1.5 after CreateLxdMotorDataItem replaces the comma, without fixed decimals;
            // 1,000 likewise ends up as 1.000.
            return input;
        }

        #endregion Create LXD
    }
}
