using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

// ReSharper disable CheckNamespace

namespace DorsaVo
{
    /// <summary>
    /// Offers functionality to check xml files (exported LXD xml documents)
    /// for compliance with the associated xml schema for LXD.
    /// </summary>
    public class LXDValidator
    {
        #region private member

        /// <summary>
        /// This member is used for all string to integer or to double or back conversions and formattings
        /// </summary>
        private static readonly CultureInfo FormatCulture = LXD.CiEnUs;

        /// <summary>
        /// This member is used to split a mapping string into the 2 parts index and subindex.
        /// </summary>
        private static readonly char [] MappingSeparator = (new []{':'});

        /// <summary>
        /// Constructor is private because we want only static methods here.
        /// </summary>
        private LXDValidator()
        {
        }

        #endregion
        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// a current LXD schema which is loaded prior to the call of this method.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema.
        /// </summary>
        /// <param name="documentFilePaths">A collection of file paths of LXD documents to be validated.</param>
        /// <param name="xmlSchema">The current LXD xml schema.</param>
        /// <param name="fullValidation">If this parameter is <b>true</b> the validation algorithm
        /// will search for more than just xml correctness, i.e. missing parameter (sub)definitions etc.
        /// In such a case longer validation time must be expected.</param>
        public static void Validate(StringCollection documentFilePaths, XmlSchema xmlSchema, bool fullValidation)
        {
            // The single flag turns on both the rule checks and the string pool check, so the pool
            // can never be checked here without the other rules.
            LxdValidationOptions lxdValidationOptions = new LxdValidationOptions
            {
                BeyondSchemaValidation = fullValidation,
                CheckStringPool        = fullValidation
            };

            ValidateKernel(documentFilePaths, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// a current LXD schema which is loaded prior to the call of this method.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema.
        /// </summary>
        /// <param name="documentFilePaths">A collection of file paths of LXD documents to be validated.</param>
        /// <param name="xmlSchema">The current LXD xml schema.</param>
        /// <param name="lxdValidationOptions">Options for specialized LXD checks.</param>
        public static void Validate(StringCollection documentFilePaths, XmlSchema xmlSchema,
                                    LxdValidationOptions lxdValidationOptions)
        {
            ValidateKernel(documentFilePaths, xmlSchema, lxdValidationOptions);
        }
        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// the given current LXD schema.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema which also must be loaded.
        /// </summary>
        /// <param name="documentFilePaths">A collection of file paths of LXD documents to be validated.</param>
        /// <param name="schemaFilePath">The file path of the current LXD xml schema</param>
        /// <param name="fullValidation">If this parameter is <b>true</b> the validation algorithm
        /// will search for more than just xml correctness, i.e. missing parameter (sub)definitions etc.
        /// In such a case longer validation time must be expected</param>
        public static void Validate(StringCollection documentFilePaths, string schemaFilePath, bool fullValidation)
        {
            XmlSchema xmlSchema = LoadXmlSchema(schemaFilePath);
            LxdValidationOptions lxdValidationOptions = new LxdValidationOptions
            {
                BeyondSchemaValidation = fullValidation,
                CheckStringPool        = fullValidation
            };
            ValidateKernel(documentFilePaths, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// the given current LXD schema.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema which also must be loaded.
        /// </summary>
        /// <param name="documentFilePaths">A collection of file paths of LXD documents to be validated.</param>
        /// <param name="schemaFilePath">The file path of the current LXD xml schema</param>
        /// <param name="lxdValidationOptions">Options for specialized LXD checks.</param>
        public static void Validate(StringCollection documentFilePaths, string schemaFilePath,
                                    LxdValidationOptions lxdValidationOptions)
        {
            XmlSchema xmlSchema = LoadXmlSchema(schemaFilePath);
            ValidateKernel(documentFilePaths, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// a current LXD schema which is loaded prior to the call of this method.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema.
        /// </summary>
        /// <param name="documentFilePaths">Array of file paths of LXD documents to be validated.</param>
        /// <param name="xmlSchema">The current LXD xml schema.</param>
        /// <param name="fullValidation">If this parameter is <b>true</b> the validation algorithm
        /// will search for more than just xml correctness, i.e. missing parameter (sub)definitions etc.
        /// In such a case longer validation time must be expected.</param>
        public static void Validate(String[] documentFilePaths, XmlSchema xmlSchema, bool fullValidation)
        {
            // The array is copied into a StringCollection because the shared validator only takes
            // that type. A null array throws before anything is validated.
            StringCollection documentFilePathCollection = new StringCollection();
            foreach (string path in documentFilePaths)
            {
                documentFilePathCollection.Add(path);
            }
            LxdValidationOptions lxdValidationOptions = new LxdValidationOptions
            {
                BeyondSchemaValidation = fullValidation,
                CheckStringPool        = fullValidation
            };
            ValidateKernel(documentFilePathCollection, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// a current LXD schema which is loaded prior to the call of this method.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema.
        /// </summary>
        /// <param name="documentFilePaths">Array of file paths of LXD documents to be validated.</param>
        /// <param name="xmlSchema">The current LXD xml schema.</param>
        /// <param name="lxdValidationOptions">Options for specialized LXD checks.</param>
        public static void Validate(String[] documentFilePaths, XmlSchema xmlSchema,
                                    LxdValidationOptions lxdValidationOptions)
        {
            StringCollection xmlDocumentFilePathCollection = new StringCollection();
            foreach (string path in documentFilePaths)
            {
                xmlDocumentFilePathCollection.Add(path);
            }
            ValidateKernel(xmlDocumentFilePathCollection, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// the given current LXD schema.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema which also must be loaded.
        /// </summary>
        /// <param name="documentFilePaths">Array of file paths of LXD documents to be validated.</param>
        /// <param name="schemaFilePath">The file path of the current LXD xml schema</param>
        /// <param name="fullValidation">If this parameter is <b>true</b> the validation algorithm
        /// will search for more than just xml correctness, i.e. missing parameter (sub)definitions etc.
        /// In such a case longer validation time must be expected</param>
        public static void Validate(String[] documentFilePaths, string schemaFilePath, bool fullValidation)
        {
            XmlSchema xmlSchema = LoadXmlSchema(schemaFilePath);
            StringCollection xmlDocumentFilePathCollection = new StringCollection();
            foreach (string path in documentFilePaths)
            {
                xmlDocumentFilePathCollection.Add(path);
            }
            LxdValidationOptions lxdValidationOptions = new LxdValidationOptions
            {
                BeyondSchemaValidation = fullValidation,
                CheckStringPool        = fullValidation
            };
            ValidateKernel(xmlDocumentFilePathCollection, xmlSchema, lxdValidationOptions);
        }

        /// <summary> 
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// This function validates an LXD device or module document according to
        /// the given current LXD schema.
        /// The LXD document or module is loaded internally and then compared with the
        /// given xml schema which also must be loaded.
        /// </summary>
        /// <param name="documentFilePaths">Array of file paths of LXD documents to be validated.</param>
        /// <param name="schemaFilePath">The file path of the current LXD xml schema</param>
        /// <param name="lxdValidationOptions">Options for specialized LXD checks.</param>
        public static void Validate(String[] documentFilePaths, string schemaFilePath,
                                    LxdValidationOptions lxdValidationOptions)
        {
            XmlSchema xmlSchema = LoadXmlSchema(schemaFilePath);
            StringCollection xmlDocumentFilePathCollection = new StringCollection();
            foreach (string path in documentFilePaths)
            {
                xmlDocumentFilePathCollection.Add(path);
            }
            ValidateKernel(xmlDocumentFilePathCollection, xmlSchema, lxdValidationOptions);
        }

        /// <summary>
        /// <para> @FID[fbcca462-3284-0_29b]</para>
        /// Loads and returns an xml schema for LXD.
        /// </summary>
        /// <param name="schemaFilePath">The file path of the LXD Xml schema.</param>
        /// <returns>A reference to the loaded xml schema.</returns>
        public static XmlSchema LoadXmlSchema(string schemaFilePath)
        {
            if (!File.Exists(schemaFilePath))
            {
                // Only the file name goes into the message, while the check uses the full path, so
                // two files sharing a name cannot be told apart from the message.
                throw new System.ApplicationException(
                    "[LXDValidator] Xml schema not found: \n \"" + Path.GetFileName(schemaFilePath) + "\"");
            }

            FileInfo schemaFi = new FileInfo(schemaFilePath);
            try
            {
                // The reader is never closed here, so the schema file handle stays open until the
                // reader is finalized.
                XmlTextReader schemaReader = new XmlTextReader(schemaFi.FullName);
                // With the resolver set to null, includes and imports inside the schema are not
                // fetched. The schema must be self-contained.
                schemaReader.XmlResolver = null;
                // Any schema error or warning reported while reading goes to the handler, which
                // throws, so even a warning aborts loading.
                XmlSchema xmlSchema = XmlSchema.Read(schemaReader, readSchemaEventHandler);
                return xmlSchema;
            }
            catch (Exception ex)
            {
                // The handler's exception is wrapped once more here, so the schema cause sits two
                // InnerException levels deep.
                throw new System.ApplicationException("Error while reading LXD schema", ex);
            }
        }

        /// <summary>
        /// Pipes exception into exception type of LXDValidator
        /// </summary>
        /// <param name="sender">Dummy</param>
        /// <param name="validationEventArgs">Thrown exception</param>
        private static void readSchemaEventHandler(object sender, ValidationEventArgs validationEventArgs)
        {
            throw new System.ApplicationException("[LXDValidator] Error while reading Xml schema", validationEventArgs.Exception);
        }
        /// <summary>
        /// Checks LXD documents which are validated with scheme against additional rules.
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// </remarks>
        private static void BeyondSchemaValidation(ValidationDocument xmlDocument, LxdValidationOptions lxdValidationOptions)
        {
            // Basic device module part
            string xpath = "DorsaVo/Device/CodeList";
            XmlElement xmlCodeList = xmlDocument.SelectSingleNode(xpath) as XmlElement;
            if (xmlCodeList != null)
            {
                CheckCodeList(xmlDocument, xmlCodeList);
            }
            xpath = "DorsaVo/Device/ObjectList";
            XmlElement xmlObjectList = xmlDocument.SelectSingleNode(xpath) as XmlElement;
            if (xmlObjectList != null)
            {
                CheckObjectList(xmlDocument, xmlObjectList);
            }
            xpath = "DorsaVo/Device/ParameterAddressMappingList";
            XmlElement xmlParameterAddressMapping = xmlDocument.SelectSingleNode(xpath) as XmlElement;
            if (xmlParameterAddressMapping != null)
            {
                CheckParameterAddressMappingList(xmlParameterAddressMapping);
            }
            // Passive modules part
            xpath = "//PassiveDeviceModule";
            XmlNodeList xmlPassiveModuleList = xmlDocument.SelectNodes(xpath);
            if (xmlPassiveModuleList != null)
            {
                // The count test only guards the loop, which would do nothing on an empty list
                // anyway.
                if (0 < xmlPassiveModuleList.Count)
                {
                    // Loop over all passive modules
                    foreach (XmlElement passiveModule in xmlPassiveModuleList)
                    {
                        xmlCodeList = passiveModule.SelectSingleNode("CodeList") as XmlElement;
                        if (xmlCodeList != null)
                        {
                            CheckCodeList(xmlDocument, xmlCodeList);
                        }
                        xmlObjectList = passiveModule.SelectSingleNode("ObjectList") as XmlElement;
                        if (xmlObjectList != null)
                        {
                            CheckObjectList(xmlDocument, xmlObjectList);
                        }

                        XmlElement xmlObjectExtensionList = passiveModule.SelectSingleNode("ObjectExtensionList") as XmlElement;
                        if (xmlObjectExtensionList != null)
                        {
                            // The extended objects are searched in the whole document (basic device),
                            // therefore the document is passed and not only the ObjectExtensionList element.
                            CheckObjectExtensionList(
                                xmlDocument,
                                xmlObjectExtensionList);
                        }
                    }
                }
            }
            // maybe DeviceModule part
            xpath = "DorsaVo/DeviceModule/CodeList";
            xmlCodeList = xmlDocument.SelectSingleNode(xpath) as XmlElement;
            if (xmlCodeList != null)
            {
                CheckCodeList(xmlDocument, xmlCodeList);
            }
            xpath = "DorsaVo/DeviceModule/ObjectList";
            xmlObjectList = xmlDocument.SelectSingleNode(xpath) as XmlElement;
            if (xmlObjectList != null)
            {
                CheckObjectList(xmlDocument, xmlObjectList);
            }
            // Slots are gathered from every SlotList in the document, at any nesting level.
            xpath = "//SlotList/Slot";
            XmlNodeList xmlAllSlots = xmlDocument.SelectNodes(xpath);
            if (xmlAllSlots != null)
            {
                CheckAllSlots(xmlAllSlots);
            }
            // The string pool check depends on BeyondSchemaValidation as well, because it runs
            // only inside this method.
            if (lxdValidationOptions.CheckStringPool)
            {
                // The pool and RID order start fresh for each document, so the same RID in two
                // files is never compared.
                CheckStringPool(
                    xmlDocument,
                    new SortedList(),
                    new ArrayList());
            }
        }

        /// <summary>
        /// Checks ParameterAddressMapping part of LXD document.
        /// </summary>
        /// <param name="xmlParameterAddressMappingList">A reference to the xml element which represents the
        /// parameter address mapping list</param>
        private static void CheckParameterAddressMappingList(XmlElement xmlParameterAddressMappingList)
        {
            if (xmlParameterAddressMappingList == null)
            {
                throw new ArgumentNullException("xmlParameterAddressMappingList");
            }
            // Enumerating the element visits all child nodes and casts each to XmlElement. A text
            // or comment child would throw an InvalidCastException, which the ignored whitespace
            // and comments avoid.
            foreach (XmlElement xmlParameterAddressMapping in xmlParameterAddressMappingList)
            {
                string mappingName = xmlParameterAddressMapping.GetAttribute("Name");
                if (mappingName.Equals("DisplayCodeMapping"))
                {
                    CheckDisplayCodeMapping(xmlParameterAddressMapping);
                }
                // The legacy group name is rejected outright rather than checked, so a document
                // still using it fails even when its entries are well formed.
                if (mappingName.Equals("CCodeMapping"))
                {
                    throw new ApplicationException (String.Format(
                        "[LXDValidator] : Obsolete name 'CCodeMapping' of parameter address mapping group found. Please replace this by 'DisplayCodeMapping'!"));
                }
            }
        }

        /// <summary>
        /// Checks DisplayCodeMapping elements of parameter address mapping.
        /// </summary>
        private static void CheckDisplayCodeMapping(XmlElement xmlParameterAddressMapping)
        {
            if (xmlParameterAddressMapping == null)
            {
                throw new ArgumentNullException("xmlParameterAddressMapping");
            }
            foreach (XmlElement dcm in xmlParameterAddressMapping)
            {
                // parse index, subindex and mapping entry for each definition
                string indexAttr = dcm.GetAttribute("Index");
                int objectIndex;
                // Index is read as hexadecimal without a "0x" prefix. Only parsability matters,
                // because the value is not used afterwards.
                if (!int.TryParse(indexAttr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out objectIndex))
                {
                    throw new ApplicationException(String.Format(
                                                       "[LXDValidator] : Error while parsing Index in parameter address mapping element"));
                }
                string subIndexAttr = dcm.GetAttribute("SubIndex");
                // parse mapping string
                string mapping = dcm.GetAttribute("Mapping");
                if (string.IsNullOrEmpty(mapping))
                {
                    throw new ApplicationException(String.Format(
                                                       "[LXDValidator] : Empty mapping entry for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                       indexAttr,
                                                       subIndexAttr));
                }
                // Both prefixes can be tested by StartsWith("P") alone, since "PAR" also begins
                // with "P". The order below matters: PAR is stripped first so "PAR12" leaves "12",
                // not "AR12".
                if (!mapping.StartsWith("PAR") && !mapping.StartsWith("P"))
                {
                    throw new ApplicationException(String.Format(
                                                       "[LXDValidator] : Invalid mapping entry (missing leading 'PAR' or 'P') for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                       indexAttr,
                                                       subIndexAttr));
                }
                if (mapping.StartsWith("PAR"))
                {
                    mapping = mapping.Substring(3);
                }
                else if (mapping.StartsWith("P")) 
                {
                    mapping = mapping.Substring(1);
                }
                // evaluate SubIndex attribute
                if (subIndexAttr.Equals("All"))
                {
                    // With SubIndex="All" the mapping names a whole code, so only a plain integer
                    // follows the prefix. Example: "P120" is accepted.
                    if (mapping.Contains(":"))
                    {
                        throw new ApplicationException(String.Format(
                                                           "[LXDValidator] : Invalid mapping entry (colon is not allowed if Subindex=\"All\")  for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                           indexAttr,
                                                           subIndexAttr));
                    }
                    int code;
                    if (!int.TryParse(mapping, NumberStyles.Integer, CultureInfo.InvariantCulture,
                                      out code))
                    {
                        throw new ApplicationException(String.Format(
                            "[LXDValidator] : Error while parsing mapping entry for Index=\"{0}\"/SubIndex=\"{1}\"",
                            indexAttr,
                            subIndexAttr));
                    }
                }
                else
                {
                    byte subIndex;
                    if (!byte.TryParse(subIndexAttr, NumberStyles.Integer, CultureInfo.InvariantCulture,
                                       out subIndex))
                    {
                        throw new ApplicationException(String.Format(
                            "[LXDValidator] : Error while parsing SubIndex in parameter address mapping element for Index=\"{0}\"",
                            indexAttr));
                    }
                    // A single sub index maps to a code and sub code written as "code:sub".
                    // Example: "PAR120:3" gives code 120 and sub code 3.
                    if (!mapping.Contains(":"))
                    {
                        throw new ApplicationException(String.Format(
                                                           "[LXDValidator] : Invalid mapping entry (missing colon?) for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                           indexAttr,
                                                           subIndexAttr));
                    }
                    string[] indexes = mapping.Split(MappingSeparator);
                    if (indexes.Length != 2)
                    {
                        throw new ApplicationException(String.Format(
                                                           "[LXDValidator] : Invalid mapping entry for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                           indexAttr,
                                                           subIndexAttr));
                    }
                    int code;
                    byte codeSubIndex;
                    // Both parts are trimmed, so "P 12 : 3" is accepted. The sub code must fit a
                    // byte, 0..255.
                    if (!int.TryParse (indexes[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out code) 
                        || !byte.TryParse (indexes[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out codeSubIndex))
                    {
                        throw new ApplicationException(String.Format(
                                                           "[LXDValidator] : Error while parsing mapping entry for Index=\"{0}\"/SubIndex=\"{1}\"",
                                                           indexAttr,
                                                           subIndexAttr));
                    }
                }
            }
        }

        /// <summary>
        /// Checks all slots: if using both attributes Offset and Multiple at the same time - exception
        /// is to be thrown. Another error will occur if using attribute Multiple but missing MaxCount attribute.
        /// </summary>
        private static void CheckAllSlots(XmlNodeList allSlots)
        {
            if (allSlots == null)
            {
                throw new ArgumentNullException("allSlots");
            }
            foreach (Object slot in allSlots)
            {
                XmlElement xmlSlot = slot as XmlElement;
                if (xmlSlot != null)
                {
                    string offsetString = xmlSlot.GetAttribute("Offset");
                    string multipleString = xmlSlot.GetAttribute("Multiple");
                    // GetAttribute returns an empty string for a missing attribute, so an
                    // attribute written as an empty value counts as absent here.
                    if (!offsetString.Equals(string.Empty) && !multipleString.Equals(string.Empty))
                    {
                        throw new ApplicationException(
                            "[LXDValidator] : There is a slot element using both attributes: Offset and Multiple. This is not allowed!");
                    }
                    // if multiple attribute is used then only MaxCount must be used but no Offset
                    string maxCountString = xmlSlot.GetAttribute("MaxCount");
                    // Multiple needs a MaxCount. Its value is not parsed, only tested for
                    // presence.
                    if (!multipleString.Equals(string.Empty) && maxCountString.Equals(string.Empty))
                    {
                        throw new ApplicationException(
                            "[LXDValidator] : There is a slot element with Multiple attribute but with missing MaxCount attribute!");
                    }
                }
            }
        }

		/// <summary>
		/// This method checks if limits are valid according to data type.
		/// </summary>
		private static void CheckLimits(string dataTypeType, int numerator, int denominator, double lowLimit,
                                        double highLimit, string excMessageLocatorString)
        {
            // The ordering check runs on the scaled display values before any conversion. A
            // negative numerator or denominator flips the raw range, and that flipped order is not
            // checked here.
            if (lowLimit > highLimit)
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": LowLimit > HighLimit");
            }
            // init range
            double hardwareValueRangeMin = double.MinValue;
            double hardwareValueRangeMax = double.MaxValue;
            // The limits are converted back to raw stored units before the range test. Example:
            // with Numerator 1, Denominator 10 and HighLimit 25.5, rangeMax is 255, which still
            // fits UNSIGNED_8.
            double rangeMin = ((double) lowLimit)*denominator/numerator;
            // check for nearly zero: 
            if (Math.Abs(rangeMin - Math.Floor(rangeMin)) < 0.0001)
            {
                // round to ceil to be safe
                rangeMin = Math.Ceiling(rangeMin);
            }
            double rangeMax = ((double) highLimit)*denominator/numerator;
            // check for nearly zero: 
            if (Math.Abs(rangeMax - Math.Floor(rangeMax)) < 0.0001)
            {
                // round to floor to avoid overrun
                rangeMax = Math.Floor(rangeMax);
            }
            bool rangeMinFlag = false;
            bool rangeMaxFlag = false;
            // Data types with no case here, for example FLOAT_32, VISIBLE_STRING or BITFIELD_16,
            // keep both flags false and pass without any range test.
            switch (dataTypeType.ToUpperInvariant())
            {
                case "UNSIGNED_8":
                    hardwareValueRangeMax = byte.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = byte.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "UNSIGNED_16":
                    hardwareValueRangeMax = ushort.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = ushort.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "UNSIGNED_32":
                    hardwareValueRangeMax = uint.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = uint.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "UNSIGNED_64":
                    // ulong.MaxValue and long bounds become the nearest double, so near the edges
                    // of the 64-bit types the comparison is only as precise as a double.
                    hardwareValueRangeMax = ulong.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = ulong.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "INTEGER_8":
                    hardwareValueRangeMax = SByte.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = SByte.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "INTEGER_16":
                    hardwareValueRangeMax = Int16.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = Int16.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "INTEGER_32":
                    hardwareValueRangeMax = Int32.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = Int32.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
                case "INTEGER_64":
                    hardwareValueRangeMax = Int64.MaxValue;
                    if (rangeMax > hardwareValueRangeMax)
                    {
                        rangeMaxFlag = true;
                    }
                    hardwareValueRangeMin = Int64.MinValue;
                    if (rangeMin < hardwareValueRangeMin)
                    {
                        rangeMinFlag = true;
                    }
                    break;
            }
            if (rangeMaxFlag || rangeMinFlag)
            {
                string rangeLimit;
                // A single & is used, but both operands are plain bools, so the result matches &&
                // and both flags are evaluated.
                if (rangeMaxFlag & rangeMinFlag)
                {
                    rangeLimit = "HighLimit and LowLimit";
                }
                else if (rangeMaxFlag)
                {
                    rangeLimit = "HighLimit";
                }
                else
                {
                    rangeLimit = "LowLimit";
                }
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": " + rangeLimit + " is out of range");
            }
        }

        /// <summary> 
        /// This method checks the given code list for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>all codes have valid numbers (0..65535) (including format)</description>
        ///    </item>
        ///    <item>
        ///        <description>no code is defined multiple (only the first is found)</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// </remarks> 
        /// <param name="xmlCodelist">the xml element holding a codelist (parent node of single code nodes)</param>
        private static void CheckCodeList(ValidationDocument xmlDocument, XmlElement xmlCodelist)
        {
            if (xmlCodelist == null)
            {
                throw new ArgumentNullException("xmlCodelist");
            }
            List<int> currentCodeNumbers = new List<int>();
            int currentCodeNumber = 0;
            XmlNodeList allCodes = xmlCodelist.SelectNodes("Code");
            if (allCodes == null)
            {
                return;
            }
            // loop over all codes in the code list
            foreach (XmlElement xmlCode in allCodes)
            {
                //Code number is given by attribute
                try
                {
                    // Code numbers are parsed as decimal int. The 0..65535 range named in the
                    // summary is not enforced here.
                    currentCodeNumber = int.Parse(xmlCode.GetAttribute("Number"), LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    // The message names the last number parsed successfully, which is 0 when the
                    // first code already fails.
                    throw new ApplicationException(
                        "[LXDValidator] Parsing CodeNumber value failed.\n(last successfully read " +
                        "Parameter was C" + currentCodeNumber.ToString(FormatCulture) + ")");
                }
                // Check for Multiple Definition
                if (currentCodeNumbers.Contains(currentCodeNumber))
                {
                    throw new ApplicationException("[LXDValidator] Multiple definition of Code with Number " +
                                                   currentCodeNumber.ToString(FormatCulture));
                }
                currentCodeNumbers.Add(currentCodeNumber);
                // Check attributes of single code element
                XmlElement xmlParameterType = xmlCode.SelectSingleNode("ParameterType") as XmlElement;
                // Only codes with a ParameterType are checked against their data type, so a
                // SubCodeArray is checked only when the code has one. A SubCodeRecord is checked
                // regardless.
                if (xmlParameterType != null)
                {
                    string parameterTypeValue = xmlParameterType.GetAttribute("Value");
                    ArrayList allowedValueList;
                    double lowLimit;
                    double highLimit;
                    // Check code elements group
                    string dataType = CheckCodeElementsGroup(xmlDocument, xmlCode, parameterTypeValue,
                                                             "C" + currentCodeNumber.ToString(FormatCulture),
                                                             out allowedValueList, out lowLimit, out highLimit);
                    // check Array Code elements group
                    XmlElement xmlSubCodeArray = xmlCode.SelectSingleNode("SubCodeArray") as XmlElement;
                    if (xmlSubCodeArray != null)
                    {
                        CheckSubCodeArray(xmlSubCodeArray, parameterTypeValue, dataType, allowedValueList, lowLimit,
                                          highLimit, "C" + currentCodeNumber.ToString(FormatCulture));
                    }
                }
                // check Record Code elements 
                XmlElement xmlSubCodeRecord = xmlCode.SelectSingleNode("SubCodeRecord") as XmlElement;
                if (xmlSubCodeRecord != null)
                {
                    CheckSubCodeRecord(xmlDocument, xmlSubCodeRecord, "C" + currentCodeNumber.ToString(FormatCulture));
                }
            }
        }

        /// <summary>
        /// Checks, if an object element for extension is really extensible.
        /// </summary>
        private static void CheckObjectExtensionList(ValidationDocument xmlDocument, XmlElement xmlObjectExtensionList)
        {
            // check each extension type
            XmlNodeList allArrayObjectExtensions = xmlObjectExtensionList.SelectNodes("ArrayObjectExtension");
            if (allArrayObjectExtensions != null)
            {
                foreach (XmlElement arrayObjectExtension in allArrayObjectExtensions)
                {
                    CheckForExtensibleMainObject(xmlDocument, arrayObjectExtension);
                }
            }
            XmlNodeList allRecordObjectExtensions = xmlObjectExtensionList.SelectNodes("RecordObjectExtension");
            if (allRecordObjectExtensions != null)
            {
                foreach (XmlElement recordObjectExtension in allRecordObjectExtensions)
                {
                    CheckForExtensibleMainObject(xmlDocument, recordObjectExtension);
                }
            }
            XmlNodeList allArrayBitExtensions = xmlObjectExtensionList.SelectNodes("ArrayBitExtension");
            if (allArrayBitExtensions != null)
            {
                foreach (XmlElement arrayBitExtension in allArrayBitExtensions)
                {
                    CheckForExtensibleMainObject(xmlDocument, arrayBitExtension);
                }
            }
        }

        /// <summary>
        /// Method checks existence of main object for given extension.
        /// </summary>
        /// <remarks>
        /// The main object is searched in the ObjectList of the basic device of the given document.
        /// </remarks>
        private static void CheckForExtensibleMainObject(ValidationDocument xmlDocument, XmlElement xmlExtensionElement)
        {
            if (xmlDocument == null)
            {
                throw new ArgumentNullException("xmlDocument");
            }
            string extendedObjIndex = xmlExtensionElement.GetAttribute("Index");
            // search for possible index in the ObjectList of the basic device
            string xpathObjList = "DorsaVo/Device/ObjectList/Object";
            XmlNodeList allObjects = xmlDocument.SelectNodes(xpathObjList);
            bool extensibleObjectFound = false;
            XmlElement currentObject = null;
            if (allObjects != null)
            {
                foreach (XmlElement xmlObject in allObjects)
                {
                    // The index is compared as text without case, so "1A00" matches "1a00", but
                    // "01A00" does not, because there is no numeric normalization.
                    if (xmlObject.GetAttribute("Index").ToUpperInvariant().Equals(extendedObjIndex.ToUpperInvariant()))
                    {
                        extensibleObjectFound = true;
                        currentObject = xmlObject;
                        break;
                    }
                }
            }
            // Check if we found our object
            if (!extensibleObjectFound)
            {
                throw new ApplicationException("Missing definition of object I" + extendedObjIndex +
                                               ". At least one passive device module wants to extend this object!");
            }
            // Check if object is extensible of given type
            XmlElement xmlSubObjectArray = currentObject.SelectSingleNode("SubObjectArray") as XmlElement;
            XmlElement xmlSubObjectRecord = currentObject.SelectSingleNode("SubObjectRecord") as XmlElement;
            if ((xmlSubObjectArray == null) && (xmlSubObjectRecord == null))
            {
                throw new ApplicationException("Object I" + extendedObjIndex +
                                               " is no Record or Array but there is a passive module extending it!");
            }
            // An object holding both an array and a record part matches both branches, and no
            // extension name passes both tests.
            if (xmlSubObjectArray != null)
            {
                if (!xmlExtensionElement.Name.Equals("ArrayObjectExtension")
                    && !xmlExtensionElement.Name.Equals("ArrayBitExtension"))
                {
                    throw new ApplicationException("Object I" + extendedObjIndex +
                                                   " is an Array but at least one module wants to extend it with " +
                                                   xmlExtensionElement.Name);
                }
            }
            if (xmlSubObjectRecord != null)
            {
                if (!xmlExtensionElement.Name.Equals("RecordObjectExtension"))
                {
                    throw new ApplicationException("Object I" + extendedObjIndex +
                                                   " is a Record but at least one module wants to extend it with " +
                                                   xmlExtensionElement.Name);
                }
            }
        }

        /// <summary> 
        /// This method checks the given object list for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>all Objects have valid indexes (0..65535) (including format) and are multiple defined</description>
        ///    </item>
        ///    <item>
        ///        <description>no single Object is defined multiple (only the first is found)</description>
        ///    </item>
        ///    <item>
        ///        <description>all objects are valid via CheckObjectElementsGroup</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// </remarks> 
        /// <param name="xmlObjectList">the xml element holding a codelist (parent node of single code nodes)</param>
        private static void CheckObjectList(ValidationDocument xmlDocument, XmlElement xmlObjectList)
        {
            if (xmlObjectList == null)
            {
                throw new ArgumentNullException("xmlObjectList");
            }
            List<UInt16> currentIndexes = new List<UInt16>();
            UInt16 currentIndex = 0;
            XmlNodeList allObjects = xmlObjectList.SelectNodes("Object");
            if (allObjects == null)
            {
                return;
            }
            // loop over all objects in the objects list
            foreach (XmlElement xmlObject in allObjects)
            {
                //Object index is given by attribute
                try
                {
                    // Object indexes are hexadecimal and must fit in UInt16. Both a range
                    // violation and a format error end up in the same message.
                    currentIndex = UInt16.Parse(xmlObject.GetAttribute("Index"), NumberStyles.HexNumber, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException(
                        "[LXDValidator] Parsing Index value failed.\n(last successfully read " +
                        "object was with I" + currentIndex.ToString("X") + ")");
                }
                // Check for Multiple Definition
                if (currentIndexes.Contains(currentIndex))
                {
                    throw new ApplicationException(
                        "[LXDValidator] Multiple definition of object with index I" + currentIndex.ToString("X"));
                }
                currentIndexes.Add(currentIndex);
                //Check if parameter type info is to find (is object for parameter?)
                XmlElement xmlSubObjectArray =
                    xmlObject.SelectSingleNode("SubObjectArray") as XmlElement;
                XmlElement xmlSubObjectRecord =
                    xmlObject.SelectSingleNode("SubObjectRecord") as XmlElement;
                // parameter element?    
                XmlElement xmlParameterType = xmlObject.SelectSingleNode("ParameterType") as XmlElement;
                if (xmlParameterType != null)
                {
                    // Check ReferenceTemplate takes effect only on object with parameter
                    CheckRefTemplates(xmlDocument, xmlObject, "I" + currentIndex.ToString("X"));
                    string parameterTypeValue = xmlParameterType.GetAttribute("Value");
                    // Check TopicId
                    CheckTopicId(xmlObject, "I" + currentIndex.ToString("X"));
                    ArrayList allowedValueList;
                    double lowLimit;
                    double highLimit;
                    // Check object elements group
                    string dataType =
                        CheckObjectElementsGroup(xmlDocument, xmlObject, parameterTypeValue,
                                                 "I" + currentIndex.ToString("X"), out allowedValueList,
                                                 out lowLimit, out highLimit);
                    // Check sub elements if present
                    if (xmlSubObjectArray != null)
                    {
                        CheckSubObjectArray(
                            xmlSubObjectArray, parameterTypeValue, dataType, allowedValueList, lowLimit, highLimit,
                            "I" + currentIndex.ToString("X"));
                    }
                }
                // check record objects
                if (xmlSubObjectRecord != null)
                {
                    CheckSubObjectRecord(xmlDocument, xmlSubObjectRecord, "I" + currentIndex.ToString("X"));
                }
            }
        }

        /// <summary>
        /// Checks TID attribute (optional!). If present then it must be parsable into Int32.
        /// </summary>
        private static void CheckTopicId(XmlElement xmlElement, string excMessageLocatorString)
        {
            // do not forget the GetAttribute will return empty string if not present
            string topicIdString = xmlElement.GetAttribute("TID");
            // A missing TID and an empty TID are treated the same and skipped.
            if (string.IsNullOrEmpty(topicIdString))
            {
                return;
            }
            int topicId;
            // The TID is parsed with the current culture and the default integer style. Only
            // parsability is checked.
            if (!int.TryParse(topicIdString, out topicId))
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": TID cannot be parsed into Int32");
            }
        }

        /// <summary> 
        /// This method checks the given object elements group for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>the given parameter type is valid (enum type)</description>
        ///    </item>
        ///    <item>
        ///        <description>an associated data type exists</description>
        ///    </item>
        ///    <item>
        ///        <description>all commited elements are valid for the end (call) and parameter type including the reference templates:</description>
        ///        <list type="bullet">
        ///            <item>
        ///                <description>checking reference templates</description>
        ///            </item>
        ///            <item>
        ///                <description>checking data type</description>
        ///            </item>
        ///            <item>
        ///                <description>checking limits are present and allowed and are within range of data type!</description>
        ///            </item>
        ///            <item>
        ///                <description>checking displayfactor are present and allowed
        ///                <list type="bullet">
        ///                    <item>
        ///                        <description>via datatype</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking select list and their values are in range of data type (if present!?)</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking attributes of bit field text is present and allowed</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking bit position with given data type</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking if attributes of bit text are not in conflict</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking default value</description>
        ///                        <list type="bullet">
        ///                            <item>
        ///                                <description>checking if default value could be parsed</description>
        ///                            </item>
        ///                            <item>
        ///                                <description>checking allowed value of default value</description>
        ///                            </item>
        ///                        </list>
        ///                    </item>
        ///                </list>
        ///                </description>
        ///            </item>
        ///        </list>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// </remarks> 
        /// <param name="xmlParent">the xml element holding a group of sub elements (parent node code resp. object node)</param>
        /// <param name="parameterType">the ParameterType attribute of the holding element</param>
        /// <param name="excMessageLocatorString">an optional string to identify an element with hardcoded numbers, i.e "I27C" (exception use)</param>
        /// <param name="allowedValueList">returns the list of allowed values that could be used for default checking etc.</param>
        /// <param name="lowLimit">the lowlimit - if present or calculated from data type and displayfactor</param>
        /// <param name="highLimit">the highlimit - if present or calculated from data type and displayfactor</param>
        /// <returns>the data type</returns>
        private static string CheckCodeElementsGroup(ValidationDocument xmlDocument,
                                                     XmlElement xmlParent,
                                                     string parameterType,
                                                     string excMessageLocatorString,
                                                     out ArrayList allowedValueList,
                                                     out double lowLimit,
                                                     out double highLimit)
        {
            // Check if reference templates takes any effect on this group of elements
            CheckRefTemplates(xmlDocument, xmlParent, excMessageLocatorString);
            // data type must be present in every element
            XmlElement xmlDataType = GetOwnOrTemplateElement(xmlDocument, xmlParent, "DataType");
            if (xmlDataType == null)
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": no DataType is associated");
            }
            string dataType =
                xmlDataType.GetAttribute("Value");
            if (!IsValidDataType(parameterType, dataType))
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": combination of ParameterType=\"" + parameterType
                                               + "\" and DataType=\"" + dataType + "\" is not allowed");
            }
            // init display with default values
            Int32 numerator = 1;
            Int32 denominator = 1;
            // check if display allowed
            XmlElement xmlDisplay = xmlParent.SelectSingleNode("DisplayFactor") as XmlElement;
            // if this child is present then check if it is allowed
            if (xmlDisplay != null)
            {
                if (IsValidParameterChild(parameterType, "DisplayFactor") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" + parameterType + "\" then DisplayFactor is not allowed");
                }
            }
            // check values of reference and own or own if reference not present!
            XmlElement xmlDisplayFactor = GetOwnOrTemplateElement(xmlDocument, xmlParent, "DisplayFactor");
            if (xmlDisplayFactor != null)
            {
                // check if numerator and denominator could be parsed
                string numStr = xmlDisplayFactor.GetAttribute("Numerator");
                try
                {
                    numerator = int.Parse(numStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing Numerator value failed");
                }
                // A zero numerator would make the division in CheckLimits produce infinity or NaN,
                // so zero is rejected here.
                if (numerator.Equals(0))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Numerator has invalid value 0!");
                }
                string denStr = xmlDisplayFactor.GetAttribute("Denominator");
                try
                {
                    denominator = int.Parse(denStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing Denominator value failed");
                }
                // Likewise a zero denominator would zero every limit in CheckLimits, so it is
                // rejected here.
                if (denominator.Equals(0))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Denominator has invalid value 0!");
                }
            }
            // check limits if present
            XmlElement xmlLimits = xmlParent.SelectSingleNode("Limits") as XmlElement;
            // if this child is present then check if it is allowed
            if (xmlLimits != null)
            {
                if (IsValidParameterChild(parameterType, "Limits") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" + parameterType + "\" then Limits is not allowed");
                }
            }
            // get low and high limit from data type first from enclosing element!
            GetValueRange(dataType, out lowLimit, out highLimit);
            // The data type range is given in raw units, so it is scaled into display units.
            double scaledLowLimit = lowLimit * numerator / denominator;
            double scaledHighLimit = highLimit * numerator / denominator;
            lowLimit = Math.Min(scaledLowLimit, scaledHighLimit);
            highLimit = Math.Max(scaledLowLimit, scaledHighLimit);
            // now apply limits from element (ignore if not present!)
            XmlElement xmlOwnOrFromTempLimits = GetOwnOrTemplateElement(xmlDocument, xmlParent, "Limits");
            if (xmlOwnOrFromTempLimits != null)
            {
                string lowLimitString = xmlOwnOrFromTempLimits.GetAttribute("LowLimit");
                try
                {
                    lowLimit =
                        double.Parse(lowLimitString, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing LowLimit value failed");
                }
                string highLimitString = xmlOwnOrFromTempLimits.GetAttribute("HighLimit");
                try
                {
                    highLimit =
                        double.Parse(highLimitString, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing HighLimit value failed");
                }

                // Here we have to check if the original limitValues lie within the range of
                // the data type (valuable from a documentation viewpoint)
                // (because actually the underlying value is the one which we have to consider,
                // not this version multiplied with the divider
                CheckLimits(dataType, numerator, denominator, lowLimit, highLimit, excMessageLocatorString);

                // Test parsing of Step attribute: if present a value must be parsable
                if (xmlOwnOrFromTempLimits.HasAttribute("Step"))
                {
                    double step;
                    if (!double.TryParse(xmlOwnOrFromTempLimits.GetAttribute("Step"), NumberStyles.Float,
                                        LXD.NUMERICFORMATPROVIDER, out step))
                    {
                        throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                        ": Parsing Step value failed");
                    }
                }
            }
            // Get allowed values (if any or none)
            allowedValueList = new ArrayList();
            // check select list
            XmlElement xmlOwnOrFromTempSelectList = GetOwnOrTemplateElement(xmlDocument, xmlParent, "SelectList");
            // The SelectList permission check uses IsValidCodeChild, even for objects, while
            // DisplayFactor and Limits use IsValidParameterChild. The two tables differ only for
            // IPv4Address.
            if (xmlOwnOrFromTempSelectList != null)
            {
                if (IsValidCodeChild(parameterType, "SelectList") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": If ParameterType=\"" +
                                                   parameterType + "\" then SelectList is not allowed");
                }
                // SelectText values are collected as raw long values without applying the display
                // factor, even though numerator and denominator are passed in.
                allowedValueList = GetAllowedValues(dataType, xmlOwnOrFromTempSelectList, numerator, denominator,
                                                    excMessageLocatorString);
            }
            // check bit field text and range
            XmlElement xmlOwnOrFromTempBitFieldText = GetOwnOrTemplateElement(xmlDocument, xmlParent, "BitTextList");
            if (xmlOwnOrFromTempBitFieldText != null)
            {
                if (IsValidCodeChild(parameterType, "BitTextList") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" +
                                                   parameterType + "\" then BitTextList is not allowed");
                }
                CheckBitFieldText(xmlOwnOrFromTempBitFieldText, excMessageLocatorString, dataType);
            }
            // check default value if present
            XmlElement xmlOwnOrFromTempDefault = GetOwnOrTemplateElement(xmlDocument, xmlParent, "Default");
            if (xmlOwnOrFromTempDefault != null)
            {
                CheckDefaultValueString(xmlOwnOrFromTempDefault.GetAttribute("Value"),
                                        parameterType, dataType, allowedValueList,
                                        lowLimit, highLimit, excMessageLocatorString);
            }
            return dataType;
        }

        /// <summary> 
        /// This method checks the given object elements group for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>the given parameter type is valid (enum type)</description>
        ///    </item>
        ///    <item>
        ///        <description>an associated data type exists</description>
        ///    </item>
        ///    <item>
        ///        <description>all commited elements are valid for the end (call) and parameter type including the reference templates:</description>
        ///        <list type="bullet">
        ///            <item>
        ///                <description>checking reference templates</description>
        ///            </item>
        ///            <item>
        ///                <description>checking data type</description>
        ///            </item>
        ///            <item>
        ///                <description>checking limits are present and allowed and are within range of data type!</description>
        ///            </item>
        ///            <item>
        ///                <description>checking displayfactor exists
        ///                <list type="bullet">
        ///                    <item>
        ///                        <description>via datatype</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking select list and their values are in range of data type (if present!?)</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking attributes of bit field text is present and allowed</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking bit position with given data type</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking if attributes of bit text are not in conflict</description>
        ///                    </item>
        ///                    <item>
        ///                        <description>checking default value</description>
        ///                        <list type="bullet">
        ///                            <item>
        ///                                <description>checking if default value could be parsed</description>
        ///                            </item>
        ///                            <item>
        ///                                <description>checking allowed value of default value</description>
        ///                            </item>
        ///                        </list>
        ///                    </item>
        ///                </list>
        ///                </description>
        ///            </item>
        ///        </list>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// </remarks> 
        /// <param name="xmlParent">the xml element holding a group of sub elements (parent node code resp. object node)</param>
        /// <param name="parameterType">the ParameterType attribute of the holding element</param>
        /// <param name="excMessageLocatorString">an optional string to identify an element with hardcoded numbers, i.e "I27C" (exception use)</param>
        /// <param name="allowedValueList">returns the list of allowed values that could be used for default checking etc.</param>
        /// <param name="lowLimit">the lowlimit - if present or calculated from data type and displayfactor</param>
        /// <param name="highLimit">the highlimit - if present or calculated from data type and displayfactor</param>
        /// <returns>the data type</returns>
        private static string CheckObjectElementsGroup(ValidationDocument xmlDocument,
                                                       XmlElement xmlParent,
                                                       string parameterType,
                                                       string excMessageLocatorString,
                                                       out ArrayList allowedValueList, out double lowLimit,
                                                       out double highLimit)
        {
            // Check if reference templates takes any effect on this group of elements
            CheckRefTemplates(xmlDocument, xmlParent, excMessageLocatorString);
            // data type must be present in every element
            XmlElement xmlDataType = GetOwnOrTemplateElement(xmlDocument, xmlParent, "DataType");
            if (xmlDataType == null)
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": no DataType is associated");
            }
            string dataType = xmlDataType.GetAttribute("Value");
            if (!IsValidDataType(parameterType, dataType))
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": combination of ParameterType=\"" + parameterType
                                               + "\" and DataType=\"" + dataType + "\" is not allowed");
            }
            // init display with default values
            Int32 numerator = 1;
            Int32 denominator = 1;
            // check if display allowed
            XmlElement xmlDisplay = xmlParent.SelectSingleNode("DisplayFactor") as XmlElement;
            // if this child is present then check if it is allowed
            if (xmlDisplay != null)
            {
                if (IsValidParameterChild(parameterType, "DisplayFactor") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" + parameterType + "\" then DisplayFactor is not allowed");
                }
            }
            // check values of reference and own or own if reference not present!
            XmlElement xmlDisplayFactor = GetOwnOrTemplateElement(xmlDocument, xmlParent, "DisplayFactor");
            if (xmlDisplayFactor != null)
            {
                // check if numerator and denominator could be parsed
                string numStr = xmlDisplayFactor.GetAttribute("Numerator");
                try
                {
                    numerator = int.Parse(numStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing Numerator value failed");
                }
                if (numerator.Equals(0))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Numerator has invalid value 0!");
                }
                string denStr = xmlDisplayFactor.GetAttribute("Denominator");
                try
                {
                    denominator = int.Parse(denStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing Denominator value failed");
                }
                if (denominator.Equals(0))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Denominator has invalid value 0!");
                }
            }
            // check limits if present
            XmlElement xmlLimits = xmlParent.SelectSingleNode("Limits") as XmlElement;
            // if this child is present then check if it is allowed
            if (xmlLimits != null)
            {
                if (IsValidParameterChild(parameterType, "Limits") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" + parameterType + "\" then Limits is not allowed");
                }
            }
            // get low and high limit from data type first from enclosing element!
            GetValueRange(dataType, out lowLimit, out highLimit);
            // The data type range is given in raw units, so it is scaled into display units.
            double scaledLowLimit = lowLimit * numerator / denominator;
            double scaledHighLimit = highLimit * numerator / denominator;
            lowLimit = Math.Min(scaledLowLimit, scaledHighLimit);
            highLimit = Math.Max(scaledLowLimit, scaledHighLimit);
            // now apply limits from element (ignore if not present!)
            XmlElement xmlOwnOrFromTempLimits = GetOwnOrTemplateElement(xmlDocument, xmlParent, "Limits");
            if (xmlOwnOrFromTempLimits != null)
            {
                string lowLimitString = xmlOwnOrFromTempLimits.GetAttribute("LowLimit");
                try
                {
                    lowLimit =
                        double.Parse(lowLimitString, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing LowLimit value failed");
                }
                string highLimitString = xmlOwnOrFromTempLimits.GetAttribute("HighLimit");
                try
                {
                    highLimit =
                        double.Parse(highLimitString, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": Parsing HighLimit value failed");
                }

                // Here we have to check if the original limitValues lie within the range of
                // the data type (valuable from a documentation viewpoint)
                // (because actually the underlying value is the one which we have to consider,
                // not this version multiplied with the divider
                CheckLimits(dataType, numerator, denominator, lowLimit, highLimit, excMessageLocatorString);

                // Test parsing of Step attribute if present
                if (xmlOwnOrFromTempLimits.HasAttribute("Step"))
                {
                    double step;
                    if (!double.TryParse(xmlOwnOrFromTempLimits.GetAttribute("Step"), NumberStyles.Float,
                                         LXD.NUMERICFORMATPROVIDER, out step))
                    {
                        throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                       ": Parsing Step value failed");
                    }
                }
            }
            // Get allowed values (if any or none)
            allowedValueList = new ArrayList();
            // check select list
            XmlElement xmlOwnOrFromTempSelectList = GetOwnOrTemplateElement(xmlDocument, xmlParent, "SelectList");
            if (xmlOwnOrFromTempSelectList != null)
            {
                if (IsValidCodeChild(parameterType, "SelectList") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString + ": If ParameterType=\"" +
                                                   parameterType + "\" then SelectList is not allowed");
                }
                allowedValueList = GetAllowedValues(dataType, xmlOwnOrFromTempSelectList, numerator, denominator,
                                                    excMessageLocatorString);
            }
            // special rule: if parametertype is AllowedValueList the the select list element must be present!
            if (parameterType.Equals("AllowedValueList"))
            {
                if (xmlOwnOrFromTempSelectList == null)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": Missing SelectList (must be defined if ParameterType is " +
                                                   parameterType + ")");
                }
                // ChildNodes counts any child node of the SelectList, not only SelectText
                // elements.
                if (xmlOwnOrFromTempSelectList.ChildNodes.Count == 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": Empty SelectList (must be filled if ParameterType is " +
                                                   parameterType + ")");
                }
            }
            // check bit field text and range
            XmlElement xmlOwnOrFromTempBitFieldText = GetOwnOrTemplateElement(xmlDocument, xmlParent, "BitTextList");
            if (xmlOwnOrFromTempBitFieldText != null)
            {
                if (IsValidCodeChild(parameterType, "BitTextList") < 0)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": If ParameterType=\"" +
                                                   parameterType + "\" then BitTextList is not allowed");
                }
                CheckBitFieldText(xmlOwnOrFromTempBitFieldText, excMessageLocatorString, dataType);
            }
            // check default value if present
            XmlElement xmlOwnOrFromTempDefault = GetOwnOrTemplateElement(xmlDocument, xmlParent, "Default");
            if (xmlOwnOrFromTempDefault != null)
            {
                CheckDefaultValueString(xmlOwnOrFromTempDefault.GetAttribute("Value"),
                                        parameterType, dataType, allowedValueList,
                                        lowLimit, highLimit, excMessageLocatorString);
            }

            // check attributes
            XmlElement xmlOwnOrFromTempAttributes = GetOwnOrTemplateElement(xmlDocument, xmlParent, "Attributes");
            if (xmlOwnOrFromTempAttributes != null)
            {
                // GetAttributeNode returns null when the attribute is absent, which separates
                // "missing" from "present but empty".
                XmlAttribute pdoMapping = xmlOwnOrFromTempAttributes.GetAttributeNode("PDOMapping");
                XmlAttribute mappingRestrictions = xmlOwnOrFromTempAttributes.GetAttributeNode("MappingRestrictions");
                if ((pdoMapping == null) && (mappingRestrictions != null))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": Because of missing attribute PDOMapping the usage of " +
                                                   "attribute MappingRestrictions is not allowed.");
                }
                if (pdoMapping != null)
                {
                    // The comparison ignores case, so "False" and "FALSE" count as false. Any
                    // other value, including an empty one, allows MappingRestrictions.
                    if (pdoMapping.Value.ToUpperInvariant().Equals("FALSE"))
                    {
                        if (mappingRestrictions != null)
                        {
                            throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                           ": If PDOMapping==false then the usage of " +
                                                           "attribute MappingRestrictions is not allowed.");
                        }
                    }
                }
            }
            return dataType;
        }

        /// <summary>
        /// This method returns the single limits to a given data type.
        /// </summary>
        private static void GetValueRange(string dataType, out double lowLimit, out double highLimit)
        {
            // Calculate default values for limits
            lowLimit = double.MinValue;
            highLimit = double.MaxValue;
            // An unknown data type leaves the full double range, so later default checks for
            // floats or other types only fail on values beyond the double range.
            switch (dataType.ToUpperInvariant())
            {
                case "UNSIGNED_8":
                    lowLimit = byte.MinValue;
                    highLimit = byte.MaxValue;
                    break;
                case "UNSIGNED_16":
                    lowLimit = ushort.MinValue;
                    highLimit = ushort.MaxValue;
                    break;
                case "UNSIGNED_32":
                    lowLimit = uint.MinValue;
                    highLimit = uint.MaxValue;
                    break;
                case "UNSIGNED_64":
                    lowLimit = ulong.MinValue;
                    highLimit = ulong.MaxValue;
                    break;
                case "INTEGER_8":
                    lowLimit = SByte.MinValue;
                    highLimit = SByte.MaxValue;
                    break;
                case "INTEGER_16":
                    lowLimit = Int16.MinValue;
                    highLimit = Int16.MaxValue;
                    break;
                case "INTEGER_32":
                    lowLimit = Int32.MinValue;
                    highLimit = Int32.MaxValue;
                    break;
                case "INTEGER_64":
                    lowLimit = Int64.MinValue;
                    highLimit = Int64.MaxValue;
                    break;
            }
        }

        /// <summary>
        /// <para>@FID[1d70ef66-3968-0_330]</para>
        /// This method checks if a particular element refers by name to existing template.
        /// </summary>
        private static void CheckRefTemplates(ValidationDocument xmlDocument, XmlElement xmlParent,
                                              string excMessageLocatorString)
        {
            XmlNodeList refTemplates = xmlParent.SelectNodes("RefTemplate");
            if (refTemplates == null)
            {
                return;
            }
            foreach (XmlElement element in refTemplates)
            {
                string templateName = element.GetAttribute("Name");
                XmlElement refTemplate = GetTemplateByName(xmlDocument, xmlParent, templateName);
                if (refTemplate == null)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   ": reference to non-existing template '" + templateName + "'");
                }
            }
        }

        /// <summary>
        /// Checks default values against parameter type. If this fails an exception will be thrown
        /// </summary>
        /// <param name="defaultValueString">The complete string value of the default value</param>
        /// <param name="parameterType">The parameter type of the parameter (code or object) the default is member of.</param>
        /// <param name="dataType">The data type of the parameter (code or object) the default is member of.</param>
        /// <param name="allowedValueList"> The current list of allowed values for the parameter (code or object) the default is member of.</param>
        /// <param name="lowLimit"> The current low limit for the parameter (code or object) the default is member of.</param>
        /// <param name="highLimit"> The current high limit for the parameter (code or object) the default is member of.</param>
        /// <param name="excMessageLocatorString">String to identify message location in case of error: is mainly the parameter name.</param>
        private static void CheckDefaultValueString(string defaultValueString,
                                                    string parameterType,
                                                    string dataType,
                                                    IList allowedValueList,
                                                    double lowLimit, double highLimit,
                                                    string excMessageLocatorString)
        {
            if (defaultValueString != null)
            {
                // Only AllowedValueList and LinearValue defaults are checked. Every other
                // parameter type passes its default unchecked.
                switch (parameterType)
                {
                    case "AllowedValueList":
                        // The default value has to be an item of the list of allowed values
                        if ((dataType != null)
                            && (dataType.Equals("VISIBLE_STRING") || dataType.Equals("BOOLEAN")))
                        {
                            if (allowedValueList != null)
                            {
                                // An empty allowed-value list skips the membership test, so any
                                // parsable default passes.
                                if (0 < allowedValueList.Count)
                                {
                                    // For string and boolean lists, the default must match a
                                    // SelectText Value exactly, with no trimming or change of
                                    // case.
                                    if (!allowedValueList.Contains(defaultValueString))
                                    {
                                        throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                                       ": DefaultValue " + defaultValueString +
                                                                       " is out of range (check SelectList)");
                                    }
                                }
                            }
                        }
                        else
                        {
                            long defaultValueNumeric;
                            // NumberStyles.Number accepts thousands separators and a decimal
                            // point, but a value with a nonzero fraction fails, since long has no
                            // fraction.
                            if (!long.TryParse(defaultValueString, NumberStyles.Number,
                                                LXD.NUMERICFORMATPROVIDER,
                                                out defaultValueNumeric))
                            {
                                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                               ": Parsing DefaultValue \"" + defaultValueString +
                                                               "\" failed");
                            }
                            if (allowedValueList != null)
                            {
                                if (0 < allowedValueList.Count)
                                {
                                    // The list holds boxed long values, so the parsed default must
                                    // be a long for Contains to match. An int would never compare
                                    // equal.
                                    if (!allowedValueList.Contains(defaultValueNumeric))
                                    {
                                        throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                                       ": DefaultValue " + defaultValueString +
                                                                       " is out of range (check SelectList and/or DisplayFactor)");
                                    }
                                }
                            }
                        }
                        break;

                    case "LinearValue":
                        // The default value has to be within the given low and high limit!
                        if ((dataType != null) && (dataType.Equals("BOOLEAN")))
                        {
                            // A boolean default must be exactly "0", "1", "false" or "true",
                            // case-sensitive, so "True" is rejected.
                            if (!defaultValueString.Equals("0") && !defaultValueString.Equals("1") &&
                                !defaultValueString.Equals("false") && !defaultValueString.Equals("true"))
                            {
                                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                               ": Invalid DefaultValue \"" + defaultValueString +
                                                               "\" for DataType=" + dataType);
                            }
                        }
                        else
                        {
                            double defaultValueNumeric;
                            try
                            {
                                defaultValueNumeric =
                                    double.Parse(defaultValueString, LXD.NUMERICFORMATPROVIDER);
                            }
                            catch
                            {
                                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                               ": Parsing DefaultValue \"" + defaultValueString +
                                                               "\" failed");
                            }
                            // The limits are display values, either from Limits or from the data
                            // type range, and the default is compared in that same display scale.
                            if ((defaultValueNumeric < lowLimit) || (defaultValueNumeric > highLimit))
                            {
                                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                               ": DefaultValue " + defaultValueString +
                                                               " is out of range [" + lowLimit.ToString(FormatCulture) +
                                                               ";" + highLimit.ToString(FormatCulture) + "]");
                            }
                        }
                        break;
                }
            }
        }

        /// <summary> 
        /// This method checks the given sub code array for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>the Count attribute of the array exists and is a valid numeric value (0..255)</description>
        ///    </item>
        ///    <item>
        ///        <description>each Sub Code outside this array is not in conflict with the Median, parameter type and data type
        ///        further the default values are checked to be in range of low and high limits</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// The holding element must be of element type SubCodeArray.
        /// </remarks> 
        /// <param name="xmlSubCodeArray">The xml element holding all sub codes of an Array</param>
        /// <param name="parameterType">The parameter type of the parameter (code or object) the sub codes are member of.</param>
        /// <param name="dataType"> The data type of the parameter (code or object) the sub codes are member of.</param>
        /// <param name="allowedValueList">The current list of allowed values for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="lowLimit">The current low limit for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="highLimit">The current high limit for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="excMessageLocatorString">String to identify message location in case of error: is mainly the code number.</param>
        private static void CheckSubCodeArray(XmlElement xmlSubCodeArray,
                                              string parameterType,
                                              string dataType,
                                              ArrayList allowedValueList,
                                              double lowLimit, double highLimit,
                                              string excMessageLocatorString)
        {
            string subCodeCountStr = xmlSubCodeArray.GetAttribute("Count");
            int subCodeCount;
            try
            {
                // Count is parsed as int, so it can exceed 255. A byte sub number can then never
                // conflict with it.
                subCodeCount = int.Parse(subCodeCountStr, LXD.NUMERICFORMATPROVIDER);
            }
            catch
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               " : Parsing Count value failed for SubCodeArray");
            }
            XmlNodeList allSubCodes = xmlSubCodeArray.SelectNodes("SubCode");
            if (allSubCodes == null)
            {
                return;
            }
            // now check each sub code and also check for all sub codes
            foreach (XmlElement xmlSubCode in allSubCodes)
            {
                string subCodeNumberStr = xmlSubCode.GetAttribute("Number");
                byte subCodeNumber;
                try
                {
                    subCodeNumber = byte.Parse(subCodeNumberStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Parsing SubCode - Number failed for SubCodeArray child element");
                }
                // A sub number equal to Count passes. Only numbers strictly greater than Count are
                // rejected. Example: Count 3 allows 0 through 3.
                if (subCodeNumber > subCodeCount)
                {
                    throw new ApplicationException("[LXDValidator] SubCode Number " + subCodeNumberStr +
                                                   " is in conflict to SubCodeArray - Count value " + subCodeCountStr);
                }
                // check default value if present
                if (xmlSubCode.HasAttribute("DefaultValue"))
                {
                    CheckDefaultValueString(xmlSubCode.GetAttribute("DefaultValue"), parameterType,
                                            dataType, allowedValueList,
                                            lowLimit, highLimit, excMessageLocatorString);
                }
            }
        }

        /// <summary> 
        /// This method checks the given sub object array for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>the Count attribute of the array exists  and is a valid numeric value (0..255)</description>
        ///    </item>
        ///    <item>
        ///        <description>each Sub Object outside this array is not in conflict with the Median, parameter type and data type</description>
        ///    </item>
        ///    <item>
        ///        <description>Each SubIndex is used just once!</description>
        ///    </item>
        ///    <item>
        ///        <description>TID is checked to be parseabl into Int32</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// The holding element must be of element type SubObjectArray.
        /// </remarks> 
        /// <param name="xmlSubObjectArray">The xml element holding all sub codes of an Array</param>
        /// <param name="parameterType">The parameter type of the parameter (code or object) the sub codes are member of.</param>
        /// <param name="dataType"> The data type of the parameter (code or object) the sub codes are member of.</param>
        /// <param name="allowedValueList">The current list of allowed values for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="lowLimit">The current low limit for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="highLimit">The current high limit for the parameter (code or object) the sub codes are member of.</param>
        /// <param name="excMessageLocatorString">String to identify message location in case of error: is mainly the object index number.</param>
        private static void CheckSubObjectArray(XmlElement xmlSubObjectArray,
                                                string parameterType,
                                                string dataType,
                                                ArrayList allowedValueList,
                                                double lowLimit, double highLimit,
                                                string excMessageLocatorString)
        {
            string subObjectCountStr = xmlSubObjectArray.GetAttribute("Count");
            int subObjectCount;
            try
            {
                subObjectCount = int.Parse(subObjectCountStr, LXD.NUMERICFORMATPROVIDER);
            }
            catch
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               " : Parsing Count value failed for SubObjectArray");
            }
            XmlElement xmlSubObjectZeroName = xmlSubObjectArray.SelectSingleNode("SubObjectZeroName") as XmlElement;
            if (xmlSubObjectZeroName != null)
            {
                // Check TopicId
                CheckTopicId(xmlSubObjectZeroName, excMessageLocatorString + ":0");
            }
            // heap to check double sub index definition
            List<byte> heapSubIndex = new List<byte>();
            XmlNodeList allSubObject = xmlSubObjectArray.SelectNodes("SubObject");
            if (allSubObject == null)
            {
                return;
            }
            // now check each sub object 
            foreach (XmlElement xmlSubObject in allSubObject)
            {
                string subObjectSubIndexStr = xmlSubObject.GetAttribute("SubIndex");
                byte subObjectSubIndex;
                try
                {
                    subObjectSubIndex = byte.Parse(subObjectSubIndexStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Parsing SubIndex failed for SubObjectArray child element");
                }
                // As with sub codes, SubIndex equal to Count is accepted.
                if (subObjectSubIndex > subObjectCount)
                {
                    throw new ApplicationException("[LXDValidator] SubObject " + subObjectSubIndexStr +
                                                   " is in conflict to SubObjectArray - Count value " + subObjectCountStr);
                }

                // Check for Multiple Definition
                if (heapSubIndex.Contains(subObjectSubIndex))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Multiple definition of sub index " + subObjectSubIndex.ToString(FormatCulture));
                }
                heapSubIndex.Add(subObjectSubIndex);

                // Check TopicId
                CheckTopicId(xmlSubObject, excMessageLocatorString + ":" + subObjectSubIndexStr);

                // check default value if present
                if (xmlSubObject.HasAttribute("DefaultValue"))
                {
                    CheckDefaultValueString(xmlSubObject.GetAttribute("DefaultValue"), parameterType,
                                            dataType, allowedValueList,
                                            lowLimit, highLimit, "");
                }
            }
        }

        /// <summary> 
        /// This method checks the given sub code record for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>each sub code does have an unique number</description>
        ///    </item>
        ///    <item>
        ///        <description>each SubCode is checked via CheckObjectElementsGroup</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// The holding element must be of element type SubObjectRecord.
        /// </remarks>
        /// <param name="xmlSubCodeRecord">The xml element holding all sub codes of type record.</param>
        /// <param name="excMessageLocatorString">String to identify message location in case of error: is mainly the code number.</param>
        private static void CheckSubCodeRecord(ValidationDocument xmlDocument, XmlElement xmlSubCodeRecord, string excMessageLocatorString)
        {
            if (xmlSubCodeRecord == null)
            {
                throw new ArgumentNullException("xmlSubCodeRecord");
            }
            // heap to check double sub code definition
            List<byte> heapHoldingSubCodeNumber = new List<byte>();
            XmlNodeList allSubCodes = xmlSubCodeRecord.SelectNodes("SubCode");
            if (allSubCodes == null)
            {
                return;
            }
            // now loop over all sub codes
            foreach (XmlElement xmlSubCode in allSubCodes)
            {
                string subCodeNumberStr = xmlSubCode.GetAttribute("Number");
                byte subCodeNumber;
                try
                {
                    subCodeNumber = byte.Parse(subCodeNumberStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Parsing SubCode failed for SubCodeRecord child element");
                }
                // Check for Multiple Definition
                if (heapHoldingSubCodeNumber.Contains(subCodeNumber))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Multiple definition of SubCode " + subCodeNumber.ToString(FormatCulture));
                }
                heapHoldingSubCodeNumber.Add(subCodeNumber);

                // Check ReferenceTemplate takes effect only on sub code with its own parameter type!
                CheckRefTemplates(xmlDocument, xmlSubCode, excMessageLocatorString);

                // parameter type and data type must be present in every element
                XmlElement xmlParameterType = GetOwnOrTemplateElement(xmlDocument, xmlSubCode, "ParameterType");
                if (xmlParameterType == null)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Missing ParameterType in SubCode " +
                                                   subCodeNumber.ToString(FormatCulture));
                }
                string parameterTypeValue = xmlParameterType.GetAttribute("Value");
                ArrayList allowedValueList;
                double lowLimit;
                double highLimit;
                // check object elements group now
                CheckObjectElementsGroup(xmlDocument,
                                         xmlSubCode, parameterTypeValue, excMessageLocatorString + ":" + subCodeNumber.ToString(FormatCulture),
                                         out allowedValueList, out lowLimit, out highLimit);
            }
        }

        /// <summary> 
        /// This method checks the given sub code record for consistence.
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description>each sub index does have an unique number</description>
        ///    </item>
        ///    <item>
        ///        <description>each SubIndex is checked via CheckObjectElementsGroup</description>
        ///    </item>
        ///    <item>
        ///        <description>each TID is checked to be parseable into Int32</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <remarks>
        /// If an error occurs then the exception is thrown from this method!
        /// The holding element must be of element type SubObjectRecord.
        /// </remarks>
        /// <param name="xmlSubObjectRecord">The xml element holding all sub objects of type record.</param>
        /// <param name="excMessageLocatorString">String to identify message location in case of error: is mainly the object index number.</param>
        private static void CheckSubObjectRecord(ValidationDocument xmlDocument,
                                                 XmlElement xmlSubObjectRecord, string excMessageLocatorString)
        {
            if (xmlSubObjectRecord == null)
            {
                throw new ArgumentNullException("xmlSubObjectRecord");
            }
            XmlElement xmlSubObjectZeroName = xmlSubObjectRecord.SelectSingleNode("SubObjectZeroName") as XmlElement;
            if (xmlSubObjectZeroName != null)
            {
                // Check TopicId
                CheckTopicId(xmlSubObjectZeroName, excMessageLocatorString + ":0");
            }
            // heap to check double sub index definition
            List<byte> heapHoldingSubIndex = new List<byte>();
            XmlNodeList allSubObjects = xmlSubObjectRecord.SelectNodes("SubObject");
            if (allSubObjects == null)
            {
                return;
            }
            // now loop over all sub codes
            foreach (XmlElement xmlSubObject in allSubObjects)
            {
                string subObjectSubIndexStr = xmlSubObject.GetAttribute("SubIndex");
                byte subObjectSubIndex;
                try
                {
                    subObjectSubIndex = byte.Parse(subObjectSubIndexStr, LXD.NUMERICFORMATPROVIDER);
                }
                catch
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Parsing SubIndex failed for SubObjectRecord child element");
                }
                // Check for Multiple Definition
                if (heapHoldingSubIndex.Contains(subObjectSubIndex))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Multiple definition of sub index " + subObjectSubIndex.ToString(FormatCulture));
                }
                heapHoldingSubIndex.Add(subObjectSubIndex);

                // Check TopicId
                CheckTopicId(xmlSubObject, excMessageLocatorString + ":" + subObjectSubIndexStr);

                // Check ReferenceTemplate takes effect only on sub object with its own parameter type!
                CheckRefTemplates(xmlDocument, xmlSubObject, excMessageLocatorString);

                // parameter type and data type must be present in every element
                XmlElement xmlParameterType = GetOwnOrTemplateElement(xmlDocument, xmlSubObject, "ParameterType");
                if (xmlParameterType == null)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Missing ParameterType in sub index " +
                                                   subObjectSubIndex.ToString(FormatCulture));
                }
                string parameterTypeValue =
                    xmlParameterType.GetAttribute("Value");
                ArrayList allowedValueList;
                double lowLimit;
                double highLimit;
                // check object elements group now
                CheckObjectElementsGroup(xmlDocument,
                                         xmlSubObject, parameterTypeValue,
                                         excMessageLocatorString + ":" + subObjectSubIndex.ToString(FormatCulture),
                                         out allowedValueList, out lowLimit, out highLimit);
            }
        }

        /// <summary> 
        /// This method checks the given data type against parameter type in order to check
        /// combinations with undefined results.
        /// </summary>
        /// <param name="parameterType">The current parameter type</param>
        /// <param name="dataType">The current data type given in a parameter element</param>
        /// <returns>true, if combination is valid else false is returned</returns>
        private static bool IsValidDataType(string parameterType, string dataType)
        {
            bool result = false;
            // Parameter types are matched exactly and case-sensitively. An unknown type makes
            // every data type invalid.
            switch (parameterType)
            {
                case "AllowedValueList":
                    if (dataType.Equals("INTEGER_8") || dataType.Equals("INTEGER_16") ||
                        dataType.Equals("INTEGER_32") || dataType.Equals("INTEGER_64") ||
                        dataType.Equals("UNSIGNED_8") || dataType.Equals("UNSIGNED_16") ||
                        dataType.Equals("UNSIGNED_32") || dataType.Equals("UNSIGNED_64") ||
                        dataType.Equals("BOOLEAN") || dataType.Equals("VISIBLE_STRING"))
                    {
                        result = true;
                    }
                    break;
                case "LinearValue":
                    if (dataType.Equals("INTEGER_8") || dataType.Equals("INTEGER_16") ||
                        dataType.Equals("INTEGER_32") || dataType.Equals("INTEGER_64") ||
                        dataType.Equals("UNSIGNED_8") || dataType.Equals("UNSIGNED_16") ||
                        dataType.Equals("UNSIGNED_32") || dataType.Equals("UNSIGNED_64") ||
                        dataType.Equals("FLOAT_32") || dataType.Equals("FLOAT_64")||
                        dataType.Equals("BOOLEAN"))
                    {
                        result = true;
                    }
                    break;
                case "String":
                    if (dataType.Equals("VISIBLE_STRING"))
                    {
                        result = true;
                    }
                    break;
                case "BitField":
                    if (dataType.Equals("BITFIELD_8") || dataType.Equals("BITFIELD_16") ||
                        dataType.Equals("BITFIELD_32") || dataType.Equals("BITFIELD_64") ||
                        dataType.Equals("UNSIGNED_8") || dataType.Equals("UNSIGNED_16") ||
                        dataType.Equals("UNSIGNED_32") || dataType.Equals("UNSIGNED_64") ||
                        dataType.Equals("INTEGER_8") || dataType.Equals("INTEGER_16") ||
                        dataType.Equals("INTEGER_32") || dataType.Equals("INTEGER_64"))
                    {
                        result = true;
                    }
                    break;
                case "Date":
                    if (dataType.Equals("DATE"))
                    {
                        result = true;
                    }
                    break;
                case "Array":
                    if (dataType.Equals("OCTET_STRING"))
                    {
                        result = true;
                    }
                    break;
                // Raw accepts any data type, including empty or unknown names.
                case "Raw":
                    result = true;
                    break;
                case "Password":
                    if (dataType.Equals("OCTET_STRING") || dataType.Equals("VISIBLE_STRING"))
                    {
                        result = true;
                    }
                    break;
                case "IPv4Address":
                    if (dataType.Equals("UNSIGNED_32"))
                    {
                        result = true;
                    }
                    break;
            }
            return result;
        }

        /// <summary> 
        /// This method checks the given parameter type against all possible direct sub elements. 
        /// </summary>
        /// <param name="parameterType">The current parameter type</param>
        /// <param name="childName">The name of the child element</param>
        /// <returns>1 if its required, 0 if its valid and -1 if its not allowed</returns>
        private static int IsValidParameterChild(string parameterType, string childName)
        {
            int result = -1;
            switch (parameterType)
            {
                case "AllowedValueList":
                    if (childName.Equals("DisplayFactor"))
                    {
                        result = 0;
                    }
                    // The value 1 marks SelectList as required, but the callers treat only
                    // negative results as errors, so 0 and 1 behave the same there.
                    if (childName.Equals("SelectList"))
                    {
                        result = 1;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "LinearValue":
                    if (childName.Equals("DisplayFactor"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Limits"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "String":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "BitField":
                    if (childName.Equals("BitTextList"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Date":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Array":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Raw":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                // IPv4Address exists only in the parameter table. Through IsValidCodeChild every
                // child is refused for it, so SelectList, BitTextList and Default would not be
                // allowed there.
                case "IPv4Address":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Limits"))
                    {
                        result = 0;
                    }
                    break;
            }
            return result;
        }

        /// <summary> 
        /// This method checks the given parameter type against all possible direct sub elements. 
        /// </summary>
        /// <param name="parameterType">The current parameter type</param>
        /// <param name="childName">The name of the child element</param>
        /// <returns>1 if its required, 0 if its valid and -1 if its not allowed</returns>
        private static int IsValidCodeChild(string parameterType, string childName)
        {
            int result = -1;
            switch (parameterType)
            {
                case "AllowedValueList":
                    if (childName.Equals("DisplayFactor"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("SelectList"))
                    {
                        result = 1;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "LinearValue":
                    if (childName.Equals("DisplayFactor"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Limits"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "String":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "BitField":
                    if (childName.Equals("BitTextList"))
                    {
                        result = 0;
                    }
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Date":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Array":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
                case "Raw":
                    if (childName.Equals("Default"))
                    {
                        result = 0;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// The Method checks validity of all passed xml documents.
        /// </summary>
        /// <param name="documentFilePaths">An collection of paths to files that shall be checked against the schema</param>
        /// <param name="xmlSchema">The schema the Xml documents shall be checked against</param>
        /// <param name="lxdValidationOptions">Options for specialized LXD checks</param>
        private static void ValidateKernel(StringCollection documentFilePaths, XmlSchema xmlSchema, LxdValidationOptions lxdValidationOptions)
        {
            // Files are processed strictly one after another, and the first failure of any kind
            // stops the loop.
            foreach (string xmlDocumentFilePath in documentFilePaths)
            {
                // A missing file aborts the whole batch; files earlier in the collection have
                // already been validated and later ones are never reached.
                if (!File.Exists(xmlDocumentFilePath))
                {
                    throw new System.ApplicationException("[LXDValidator] File not found: \n\"" +
                                                          xmlDocumentFilePath + "\"");
                }
                ValidationDocument xmlDocument = new ValidationDocument();
                XmlReaderSettings xrs = new XmlReaderSettings
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    ValidationType = ValidationType.Schema,
                };
                // The schema is attached before the reader is created, so validation happens while
                // the document is loaded rather than in a separate pass.
                xrs.Schemas.Add(xmlSchema);
                XmlReader xmlReader = XmlReader.Create(xmlDocumentFilePath, xrs);
                try
                {
                    xmlDocument.Load(xmlReader);
                    // Templates are collected right after loading because later rule checks look
                    // templates up by name through the document's ObjectTemplates and
                    // CodeTemplates.
                    xmlDocument.SearchTemplates();
                }
                catch (Exception ex)
                {
                    string extendedMessage = "[LXDValidator] Xml schema validation failed: ";
                    XmlSchemaValidationException xmlSchemaValidationException = ex as XmlSchemaValidationException;
                    if (xmlSchemaValidationException != null)
                    {
                        extendedMessage += "\n\nCurrent line number: " + xmlSchemaValidationException.LineNumber.ToString(FormatCulture);
                        extendedMessage += "\nCurrent line position: " + xmlSchemaValidationException.LinePosition.ToString(FormatCulture);
                        extendedMessage += "\nName of current element: " + xmlReader.Name;
                    }
                    extendedMessage += "\n\n";
                    // Every load failure, schema related or not, is rethrown as
                    // XmlSchemaValidationException carrying the prefixed text, so callers see a
                    // single exception type for this stage.
                    throw new XmlSchemaValidationException(extendedMessage + ex.Message);
                }
                finally
                {
                    // The reader is closed in finally so the file handle is released whether
                    // loading succeeds or throws.
                    xmlReader.Close();
                }


                // Rule checks run only after the whole document has loaded and passed the schema,
                // so the rule code can assume the schema's structure.
                if (lxdValidationOptions.BeyondSchemaValidation)
                {
                    BeyondSchemaValidation(xmlDocument, lxdValidationOptions);
                }
            }
        }

        /// <summary>
        /// This method checks the BitTextList xml (sub)elements for consistence against certain rules.
        /// </summary>
        private static void CheckBitFieldText(XmlElement xmlBitTextList, string excMessageLocatorString, String dataType)
        {
            XmlNodeList allBitTexts = xmlBitTextList.SelectNodes("BitText");
            if (allBitTexts == null)
            {
                return;
            }
            ArrayList currVal = new ArrayList();
            // now loop over all values in the list
            foreach (XmlElement xmlBitText in allBitTexts)
            {
                // BitPos is parsed with the current thread culture and no guard. A missing or
                // non-numeric value throws a FormatException instead of an ApplicationException.
                int currentBitPos = int.Parse(xmlBitText.GetAttribute("BitPos"));
                bool found = false;

                // Check for Multiple Definition
                if (currVal.Contains(currentBitPos))
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : Multiple defined BitPos " +
                                                   currentBitPos.ToString(FormatCulture));
                }
                currVal.Add(currentBitPos);
                // Check BitPos
                switch (dataType.ToUpper())
                {
                    case "BITFIELD_8":
                        {
                            // Valid positions run from 0 to the bit width minus 1. For example,
                            // the 16-bit types accept 0..15.
                            if ((0 > currentBitPos) || (7 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "BITFIELD_16":
                        {
                            if ((0 > currentBitPos) || (15 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "BITFIELD_32":
                        {
                            if ((0 > currentBitPos) || (31 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "BITFIELD_64":
                        {
                            if ((0 > currentBitPos) || (63 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "UNSIGNED_8":
                        {
                            if ((0 > currentBitPos) || (7 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "UNSIGNED_16":
                        {
                            if ((0 > currentBitPos) || (15 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "UNSIGNED_32":
                        {
                            if ((0 > currentBitPos) || (31 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "UNSIGNED_64":
                        {
                            if ((0 > currentBitPos) || (63 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "INTEGER_8":
                        {
                            if ((0 > currentBitPos) || (7 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "INTEGER_16":
                        {
                            if ((0 > currentBitPos) || (15 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "INTEGER_32":
                        {
                            if ((0 > currentBitPos) || (31 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    case "INTEGER_64":
                        {
                            if ((0 > currentBitPos) || (63 < currentBitPos))
                            {
                                found = true;
                            }
                            break;
                        }
                    default:
                        {
                            throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                           " : Unexpected data type while checking BitPos " +
                                                           currentBitPos.ToString(FormatCulture));
                        }
                }
                if (found)
                {
                    throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                   " : BitPos " + currentBitPos.ToString(FormatCulture) +
                                                   " is in conflict with specified data type " + dataType);
                }
            }
        }

        /// <summary> 
        /// This method searches for an templte object/code by its name
        /// <para>Following criterions are checked:</para>
        /// <list type="bullet">
        ///    <item>
        ///        <description> xmlElement parameter is null!</description>
        ///    </item>
        ///    <item>
        ///        <description>templates file has no parent CodeList/ObjectList node</description>
        ///    </item>
        ///    <item>
        ///        <description>multiple CodeTemplate/Object template elements are found with the same name</description>
        ///    </item>
        /// </list>
        /// </summary>
        /// <param name="xmlDocument">The current xml device or devicemodule document.</param>
        /// <param name="xmlElement">The element which is required to access the Xml document</param>
        /// <param name="name">The name of the template</param>
        /// <returns>a reference to the template, if found, or null is returned!</returns>
        private static XmlElement GetTemplateByName(ValidationDocument xmlDocument, XmlElement xmlElement,
                                                    string name)
        {
            XmlElement template;
            // Templates collected by SearchTemplates are checked first, object templates before
            // code templates. If a name appears in both, the object template is returned.
            if (xmlDocument.ObjectTemplates.TryGetValue(name, out template))
            {
                return template;
            }
            if (xmlDocument.CodeTemplates.TryGetValue(name, out template))
            {
                return template;
            }
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }
            XmlNode parent = xmlElement.ParentNode;
            if (parent == null)
                return null;
            XmlElement desiredTemplateElement = null;

            // Maybe the required template ship's with the device or the device module
            while ((!parent.Name.Equals("CodeList")) && (!parent.Name.Equals("ObjectList")))
            {
                parent = parent.ParentNode;
                if (parent == null)
                {
                    return null;
                }
            }
            // Search in code templates of CodeList element
            XmlNodeList allDeviceCodeTemplates = parent.SelectNodes("CodeTemplate");
            if (allDeviceCodeTemplates != null)
            {
                foreach (XmlElement xmlDeviceCodeTemplate in allDeviceCodeTemplates)
                {
                    if (xmlDeviceCodeTemplate.GetAttribute("Name").Equals(name))
                    {
                        if (desiredTemplateElement != null)
                        {
                            throw new ApplicationException("Multiple CodeTemplate elements found with name \"" + name +
                                                           "\"");
                        }
                        desiredTemplateElement = xmlDeviceCodeTemplate;
                    }
                }
            }
            // Search in all object templates of the document
            XmlNodeList allDeviceObjectTemplates =
                xmlDocument.SelectNodes("//ObjectTemplate");
            if (allDeviceObjectTemplates != null)
            {
                foreach (XmlElement xmlDeviceObjectTemplate in allDeviceObjectTemplates)
                {
                    if (xmlDeviceObjectTemplate.GetAttribute("Name").Equals(name))
                    {
                        if (desiredTemplateElement != null)
                        {
                            throw new ApplicationException("Multiple ObjectTemplate elements found with name \"" +
                                                           name + "\"");
                        }
                        desiredTemplateElement = xmlDeviceObjectTemplate;
                    }
                }
            }
            return desiredTemplateElement;
        }

        /// <summary>
        /// <para>@FID[5e2359d9-3858-0_39e]</para>
        /// Search for element by name under given parent element.
        /// If the given xml element isn't found directly in the children then
        /// all defined reference templates are searched by the method 'GetTemplateByName'.
        /// </summary>
        /// <param name="xmlDocument">The current xml document.</param>
        /// <param name="element">The parent xml element for search algorithm: this element must have been a child of a xml document.</param>
        /// <param name="elementName">The name of the element to be searched: this elementname must be a child of the given parent element.</param>
        /// <returns>A reference to the desired xml element if found or null.</returns>
        private static XmlElement GetOwnOrTemplateElement(ValidationDocument xmlDocument,
                                                          XmlElement element, string elementName)
        {
            // First get it from original element
            XmlElement foundElement = element.SelectSingleNode(elementName) as XmlElement;
            if (foundElement != null)
            {
                return foundElement;
            }

            // Now we have to look for it inside the templates of the original element
            // look inside all templates of given element,
            // this causes the last found element to be returned!
            XmlElement returnElement = null;
            XmlNodeList refTemplates = element.SelectNodes("RefTemplate");
            if (refTemplates != null)
            {
                // Templates are searched in document order, and a later template's match
                // overwrites an earlier one. When several templates supply the element, the last
                // one wins.
                foreach (object refTemp in refTemplates)
                {
                    string name = ((XmlElement) refTemp).GetAttribute("Name");
                    XmlElement template =
                        GetTemplateByName(xmlDocument, element, name);
                    // If a referenced template is missing, the remaining references are skipped,
                    // yet a match found before it is still returned. CheckRefTemplates reports the
                    // missing name separately.
                    if (template == null)
                    {
                        // Stop searching if a referenced template is missing
                        break;
                    }
                    XmlElement retVal =
                        GetOwnOrTemplateElement(xmlDocument, template, elementName);
                    if (retVal != null)
                    {
                        returnElement = retVal;
                    }
                }
            }
            return returnElement;
        }

        /// <summary>
        /// Return all allowed values of given list as array list
        /// </summary>
        /// <param name="dataTypeValue">The value of the data type attribute of the owner element</param>
        /// <param name="selectList">The reference to the xml select list element</param>
        /// <param name="numerator">The numerator of a display factor element (default is 1 if there is none specified explicitly)</param>
        /// <param name="denominator">The denominator of a display factor element (default is 1 if there is none specified explicitly)</param>
        /// <param name="excMessageLocatorString">an optional string to identify an element with hardcoded numbers, i.e "I27C" (exception use)</param>
        /// <returns>The desired array list of values</returns>
        private static ArrayList GetAllowedValues(string dataTypeValue,
                                                  XmlElement selectList,
                                                  int numerator, int denominator,
                                                  string excMessageLocatorString)
        {
            ArrayList retVal = new ArrayList();
            // The callers pass a non-null list, so this guard only matters for new callers.
            if (selectList == null)
            {
                throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                               ": Missing element SelectList");
            }
            // Only SelectText children contribute values. Other child elements are ignored.
            XmlNodeList allSelectTexts = selectList.SelectNodes("SelectText");
            if (allSelectTexts != null)
            {
                foreach (XmlElement xmlSelectText in allSelectTexts)
                {
                    // String and boolean values are compared as raw text and may repeat. Only
                    // numeric values are tested for duplicates.
                    if (dataTypeValue.Equals("VISIBLE_STRING"))
                    {
                        retVal.Add(xmlSelectText.GetAttribute("Value"));
                    }
                    else if (dataTypeValue.Equals("BOOLEAN"))
                    {
                        retVal.Add(xmlSelectText.GetAttribute("Value"));
                    }
                    else
                    {
                        long value;
                        if (!long.TryParse(xmlSelectText.GetAttribute("Value"), NumberStyles.Number,
                                           LXD.NUMERICFORMATPROVIDER, out value))
                        {
                            throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                           ": Parsing SelectText value \"" + xmlSelectText.GetAttribute("Value") +
                                                           "\" to Integer failed");
                        }
                        // The list holds boxed longs, so Contains finds duplicates by value.
                        if (retVal.Contains(value))
                        {
                            throw new ApplicationException("[LXDValidator] " + excMessageLocatorString +
                                                           ": SelectText value \"" + value.ToString(FormatCulture) +
                                                           "\" is multiply defined");
                        }
                        retVal.Add(value);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// This method checks the StringPool for valid top level structure and STX data section.
        /// </summary>
        /// <remarks>
        /// The stringpool of RIDs must have all RIDs that are used in RID structures.
        /// Further all entries must be used. But the second check cannot be performed, because some modules provide too much strings (not used).
        /// </remarks>
        /// <exception cref="ApplicationException">Thrown if an invalid RID is detected.</exception>
        private static void CheckStringPool(XmlNode xmlNode, SortedList currentStringPool, ArrayList orderedRids)
        {
            if (xmlNode == null)
            {
                return;
            }

            // Checking RIDs - only in case of refering data strings
            XmlElement xmlElement = xmlNode as XmlElement;
            // Only elements carrying a RID attribute are checked. Any other node, including
            // attribute-free elements, is only descended into.
            if ((xmlElement != null) && (xmlElement.Attributes["RID"] != null))
            {
                // get attribute RID locally
                string rid = xmlElement.Attributes["RID"].Value;
                if (rid.Equals(string.Empty))
                {
                    throw new ApplicationException("[LXDValidator] : RID is not allowed to be empty string!");
                }
                // The text must be the element's first child and a CDATA section. Plain text or a
                // leading comment fails here, although comments are dropped while loading.
                XmlCDataSection cDataSection = xmlNode.FirstChild as XmlCDataSection;
                if (cDataSection == null)
                {
                    throw new ApplicationException("[LXDValidator] : Element with RID = " + rid + " is not a valid CDATA section!");
                }
                // A RID seen earlier must hold the same CDATA text. Repeating a RID with identical
                // text is allowed.
                if (currentStringPool.ContainsKey(rid))
                {
                    // check if data is same as in the entry with the same RID
                    string oldCData = currentStringPool[rid] as string;
                    // The stored values are always strings, so the as-cast yields null only if the
                    // pool is filled elsewhere.
                    if ((oldCData != null) && (!oldCData.Equals(cDataSection.Data)))
                    {
                        throw new ApplicationException("[LXDValidator] : Multiple used RID \"" + rid + "\"!");
                    }
                }
                else
                {
                    currentStringPool.Add(rid, cDataSection.Data);
                    orderedRids.Add(rid);
                    // Exit from here, because the string does not differ in language and therefore
                    // further childs must not be checked!
                    return;
                }
            }
            else
            {
                foreach (object child in xmlNode.ChildNodes)
                {
                    CheckStringPool((XmlNode) child, currentStringPool, orderedRids);
                }
            }
        }
    }
}
