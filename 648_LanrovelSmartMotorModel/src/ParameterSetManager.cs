namespace Lanrovel.SmartMotor.Model
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using Lanrovel.SmartMotor.Model.ParameterOptions;
    using Lanrovel.SmartMotor.Properties;

    /// <summary>
    /// Class that manages the parameter sets in the GUI application.
    /// </summary>
    public static class ParameterSetManager
    {
        /// <summary>
        /// The list of all parameter sets currently active in the application.
        /// </summary>
        private static readonly List<ParameterSet> parameterSets = new List<ParameterSet>();

        /// <summary>
        /// Separator used in CSV files.
        /// </summary>
        private const string CsvSeparator = ";";

        /// <summary>
        /// The key used for de/transforming the data file.
        /// Placeholder values; the real key must be supplied.
        /// </summary>
        private static readonly byte[] dataFileKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Event raised when a parameter set is changed,
        /// i.e. added, modified or deleted.
        /// </summary>
        public static event EventHandler<EventArgs> ParameterSetsChanged;

        /// <summary>
        /// Gets all parameter sets currently active in the application.
        /// </summary>
        public static IList<ParameterSet> ParameterSets
        {
            get
            {
                return parameterSets;
            }
        }

        /// <summary>
        /// Gets all parameter sets currently active in the application that were not yet saved.
        /// </summary>
        public static IList<ParameterSet> UnsavedParameterSets
        {
            get
            {
                // This is a snapshot taken when the property is read; a set saved afterwards stays
                // in the returned list.
                List<ParameterSet> result = new List<ParameterSet>(parameterSets.Count);
                foreach (ParameterSet parameterSet in parameterSets)
                {
                    if (parameterSet.IsSaved == false)
                    {
                        result.Add(parameterSet);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Checks if a parameter set with the given name exists.
        /// </summary>
        /// <param name="parameterSetName">The name of the parameter set.</param>
        /// <returns>
        /// <c>true</c> if a parameter set exists else <c>false</c>.
        /// </returns>
        public static bool Exists(string parameterSetName)
        {
            foreach (ParameterSet parameterSet in parameterSets)
            {
                // Ordinal, case-sensitive comparison; a null name argument throws
                // NullReferenceException, while a set whose name value is null just does not
                // match.
                if (parameterSetName.Equals(parameterSet.ParameterSetName.Value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the parameter set with the given name.
        /// </summary>
        /// <param name="parameterSetName">The name of the parameter set.</param>
        /// <returns>
        /// The parameter set.
        /// </returns>
        public static object GetParameterSet(string parameterSetName)
        {
            // Returns the first match, typed as object, so callers must cast it; null means no set
            // has that name.
            foreach (ParameterSet parameterSet in parameterSets)
            {
                if (parameterSetName.Equals(parameterSet.ParameterSetName.Value))
                {
                    return parameterSet;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a parameter set.
        /// </summary>
        /// <param name="parameterSet">The parameter set to add.</param>
        public static void AddParameterSet(ParameterSet parameterSet)
        {
            // Duplicates are not checked, so the same instance or two sets with the same name can
            // both be in the list; the name lookups then find only the first.
            parameterSets.Add(parameterSet);

            if (ParameterSetsChanged != null)
            {
                // Sender is null because the event is static; handlers must not rely on the
                // sender.
                ParameterSetsChanged.Invoke(null, new EventArgs());
            }
        }

        /// <summary>
        /// Removes a parameter set from the application.
        /// </summary>
        /// <param name="parameterSet">The parameter set to remove.</param>
        public static void RemoveParameterSet(ParameterSet parameterSet)
        {
            // Removes only the first reference-equal entry; an unknown set is ignored, but the
            // event is raised anyway.
            parameterSets.Remove(parameterSet);

            if (ParameterSetsChanged != null)
            {
                ParameterSetsChanged.Invoke(null, new EventArgs());
            }
        }

        /// <summary>
        /// Replaces the data of a parameter set with new data.
        /// </summary>
        /// <param name="parameterSetName">The name of the oarameter set to replace.</param>
        /// <param name="parameterSet">The new data.</param>
        public static void ReplaceParameterSet(string parameterSetName, ParameterSet parameterSet)
        {
            int indexOfCurrentParameterSet = -1;
            for (int loop = 0; loop < parameterSets.Count; loop++)
            {
                if (parameterSetName.Equals(parameterSets[loop].ParameterSetName.Value))
                {
                    indexOfCurrentParameterSet = loop;
                    break;
                }
            }

            if (indexOfCurrentParameterSet != -1)
            {
                // Remove then insert at the same index keeps the position of the set in the list,
                // so list views keep their order.
                parameterSets.RemoveAt(indexOfCurrentParameterSet);
                parameterSets.Insert(indexOfCurrentParameterSet, parameterSet);
            }
            else
            {
                // If no set has the name, the new set is appended, so replacing also works as
                // adding.
                parameterSets.Add(parameterSet);
            }

            if (ParameterSetsChanged != null)
            {
                ParameterSetsChanged.Invoke(null, new EventArgs());
            }
        }
        
        #region Filesystem functions

        /// <summary>
        /// Loads a parameter set from a file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>The parameter set.</returns>
        /// <exception cref="System.IO.InvalidDataException">If the file has an invalid data content.</exception>
        /// <exception cref="System.IO.FileLoadException">If the file can not be loaded.</exception>
        public static ParameterSet OpenParameterSet(FileInfo file)
        {
            string name = Path.GetFileNameWithoutExtension(file.Name);
            // Names longer than 16 characters are rejected; the parameter set name gets its value
            // from the file name, so this limit keeps it in range.
            if (name == null || name.Length > 16)
            {
                throw new FileLoadException("Invalid file name.");
            }

            // The cast to int assumes the file is smaller than 2 GiB.
            int length = (int)file.Length;

            byte[] data = new byte[length];
            FileStream fileStream = file.OpenRead();
            // A single Read call is trusted to fill the whole buffer; the return value is not
            // checked.
            fileStream.Read(data, 0, length);
            fileStream.Close();

            // The data is de-transformed in place before the checksum check, because the checksum
            // was taken over the plain data before it was transformed.
            TransformData(data);

            // The stored CRC is part of the data checked here, so an intact buffer gives a
            // remainder of 0.
            if (Checksum.GetCrcChecksum(data) != 0)
            {
                throw new InvalidDataException("Invalid checksum");
            }

            // Defaults are set first, so parameters that are missing from the file keep default
            // values and not empty ones.
            ParameterSet parameterSet = new ParameterSet(SmartMotorType.Unknown) { File = file };
            ParameterFactory.SetDefaultValues(parameterSet);
            // The name comes from the file name, because the binary format never stores
            // ParameterSetName. Replace removes every occurrence of the extension text, not only
            // the last one.
            parameterSet.ParameterSetName.Value = file.Name.Replace(file.Extension, string.Empty);
            
            // The first 4 bytes hold the format number, read in the machine's byte order, which is
            // little-endian on Windows. Formats 1 and 3 share one reader, because the record
            // layout is the same.
            switch (BitConverter.ToUInt32(data, 0))
            {
                case 1:
                    ReadParameterSetFormatInvariant(data, parameterSet);
                    break;
                case 3:
                    ReadParameterSetFormatInvariant(data, parameterSet);
                    break;
                default:
                    throw new FormatException("Unknown format");
            }

            // Set last, so a file that fails to load never produces a set that looks saved.
            parameterSet.IsSaved = true;
            return parameterSet;
        }

        /// <summary>
        /// Reads a parameter set from a data array.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="parameterSet">The parameter set.</param>
        private static void ReadParameterSetFormatInvariant(byte[] data, ParameterSet parameterSet)
        {
            // Skips the 4-byte format number. Each record is a 4-byte id followed by DataLength
            // bytes of value.
            int offset = 4;

            // Stops before the trailing 4-byte CRC. A value that runs past the end shows up as an
            // exception from ReadAndStoreValueBytes, not as a format error.
            while (offset < data.Length - 4) // checksum at the end
            {
                uint readId = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                // GetParameter throws KeyNotFoundException for an unknown id, so the null check
                // below can only catch a null stored in the dictionary.
                Parameter parameter = parameterSet.GetParameter(readId);

                if (parameter == null)
                {
                    throw new FormatException("Unknown parameter");
                }

                parameter.ReadAndStoreValueBytes(data, offset);
                offset += parameter.DataLength;
            }
        }

        /// <summary>
        /// Saves a parameter set to a file.
        /// </summary>
        /// <param name="parameterSet">The parameter set to save.</param>
        /// <param name="file">The file to save at.</param>
        public static void SaveParameterSet(ParameterSet parameterSet, FileInfo file)
        {
            MemoryStream memoryStream = new MemoryStream(512);
            BinaryWriter writer = new BinaryWriter(memoryStream);

            // Write version information
            writer.Write(3u);

            // For all defined parameters
            foreach (Parameter parameter in parameterSet.Parameters)
            {
                // Skipped because the name comes from the file name when the file is loaded.
                if (parameter.Id == ParameterId.ParameterSetName)
                {
                    continue;
                }

                // Parameters without a value are left out and fall back to their defaults when the
                // file is loaded again.
                if (parameter.HasValue)
                {
                    // Write the parameter id
                    writer.Write(parameter.NumericId);

                    // Write the parameter value
                    writer.Write(parameter.GetValueBytes());
                }
            }

            // checksum
            uint checksum = Checksum.GetCrcChecksum(memoryStream.GetBuffer(), 0, (int)memoryStream.Position);
            // The CRC covers the format number and all records. GetBuffer is limited to Position,
            // so unused buffer capacity is not included.
            writer.Write(checksum);

            // ToArray copies the data before the writer is closed; closing the writer also
            // disposes the memory stream.
            byte[] data = memoryStream.ToArray();
            writer.Close();
            
            // The whole buffer, CRC included, is transformed, which matches the order
            // OpenParameterSet undoes.
            TransformData(data);

            // Create truncates an existing file, so the old content is lost even if the write
            // fails.
            FileStream fileStream = file.Create();
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();

            // IsSaved is not changed here; the caller must set it.
            parameterSet.ParameterSetName.Value = (string)file.Name.Replace(file.Extension, string.Empty);
            parameterSet.File = file;
        }
        
        /// <summary>
        /// De/Transforms the data in order to hide it from users.
        /// </summary>
        /// <param name="data">The data buffer to de/transform.</param>
        public static void TransformData(byte[] data)
        {
            for (int loop = 0; loop < data.Length; loop++)
            {
                // An XOR with a repeating key. Applying it twice restores the data, so the same
                // method both transforms and de-transforms.
                data[loop] = (byte)(data[loop] ^ dataFileKey[loop % dataFileKey.Length]);
            }
        }

        /// <summary>
        /// Opens a XML parameter set file.
        /// </summary>
        /// <param name="file">The file to open.</param>
        /// <returns>The ParameterSet.</returns>
        public static ParameterSet OpenParameterSetXml(FileInfo file)
        {
            XmlDocument document = new XmlDocument();
            // A null resolver stops the document from loading external DTDs or entities.
            document.XmlResolver = null;
            document.Load(file.FullName);

            ParameterSet parameterSet = new ParameterSet(SmartMotorType.Unknown) { File = file };
            foreach (Parameter parameter in parameterSet.Parameters)
            {
                // The parameters are not given default values first; elements missing from the XML
                // leave the parameter as the factory created it.
                LoadParameter(document.DocumentElement, parameter);
            }

            parameterSet.ParameterSetName.Value = file.Name.Replace(file.Extension, string.Empty);
            parameterSet.IsSaved = true;

            return parameterSet;
        }

        /// <summary>
        /// Loads a XML element parameter into the parameter set.
        /// </summary>
        /// <param name="parent">The parent xml elemnt containing the data.</param>
        /// <param name="parameter">The parameter to load.</param>
        private static void LoadParameter(XmlElement parent, Parameter parameter)
        {
            // Elements are looked up by the enum name, so renaming a ParameterId member makes
            // older XML files lose that value.
            XmlElement parameterElement = parent[parameter.Id.ToString()];
            if (parameterElement == null)
            {
                return;
            }

            // DecodeValue must accept exactly what EncodeValue writes in SaveParameter.
            parameter.Value = parameter.DecodeValue(parameterElement.InnerText);
        }

        /// <summary>
        /// Saves a XML parameter set file.
        /// </summary>
        /// <param name="parameterSet">The parameter set.</param>
        /// <param name="file">The file to save to.</param>
        public static void SaveParameterSetXml(ParameterSet parameterSet, FileInfo file)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("SmartMotor");
            document.AppendChild(root);
            foreach (Parameter parameter in parameterSet.Parameters)
            {
                SaveParameter(root, parameter);
            }

            document.Save(file.FullName);

            parameterSet.ParameterSetName.Value = file.Name.Replace(file.Extension, string.Empty);
            parameterSet.File = file;
        }

        /// <summary>
        /// Saves a parameter into file.
        /// </summary>
        /// <param name="parent">The parent XML element to save the data in.</param>
        /// <param name="parameter">The parameter to save.</param>
        private static void SaveParameter(XmlElement parent, Parameter parameter)
        {
            // Create parameter element
            XmlElement parameterElement = parent.OwnerDocument.CreateElement(parameter.Id.ToString());
            // Every parameter is written, the name and parameters without values included, unlike
            // the binary format.
            parameterElement.InnerText = parameter.EncodeValue();
            parent.AppendChild(parameterElement);
        }

        /// <summary>
        /// Writes a dump file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="parameterSet">The parameter set.</param>
        public static void WriteDumpFile(string fileName, ParameterSet parameterSet)
        {
            // Create truncates an existing file, so no old trailing bytes remain after a shorter
            // dump.
            FileStream file = System.IO.File.Create(fileName);
            DataSetFormat3.WriteDumpFile(file, parameterSet);
            file.Close();
        }

        /// <summary>
        /// Exports the given parameter set as CSV file.
        /// </summary>
        /// <param name="parameterSet">The parameter set to export.</param>
        /// <param name="file">The file to save at.</param>
        public static void ExportCSV(ParameterSet parameterSet, FileSystemInfo file)
        {
            List<Parameter> exportable = new List<Parameter>();
            exportable.AddRange(parameterSet.GetParametersInCategory(ParameterCategory.Settings));
            // Settings come first, then Expert; within each category the order follows the
            // dictionary.
            exportable.AddRange(parameterSet.GetParametersInCategory(ParameterCategory.Expert));

            // CSV is in ANSI encoding...
            Encoding encoding = Encoding.GetEncoding(28591); /* ISO-8859-1 */
            // ISO-8859-1 cannot encode characters such as Ω; this is why GetUnitText maps Ω to
            // Ohm.
            StreamWriter writer = new StreamWriter(file.FullName, false, encoding);
            CultureInfo cultureInfo = CultureInfo.InvariantCulture;

            // Header
            writer.WriteLine("{0}{1}{2}", Resources.Topic, CsvSeparator, Resources.Value);
            writer.WriteLine("{0}{1}{2}", Resources.Filename, CsvSeparator, file.FullName);
            // The invariant culture keeps the date format the same on every machine.
            writer.WriteLine("{0}{1}{2}", Resources.Filedate, CsvSeparator, DateTime.Now.ToString(cultureInfo));
            writer.WriteLine("{0}{1}1.0", Resources.Version, CsvSeparator);
            writer.WriteLine("{0}{1}Lanrovel Smart Motor/{2}", Resources.User, CsvSeparator, Environment.UserName);
            writer.WriteLine("{0}{1}{2} {3}", Resources.Encoding, CsvSeparator, encoding.EncodingName, encoding.WebName);

            writer.WriteLine("{0}{1}{2}", ParameterStrings.Name_ParameterSetName, CsvSeparator, parameterSet.ParameterSetName.ValueText);
            // Counts only the exported parameters, not the whole set.
            writer.WriteLine("{0}{1}{2}", Resources.ParameterCount, CsvSeparator, exportable.Count);

            // export file contents info
            writer.WriteLine();

            // Parameters
            writer.WriteLine();
            writer.WriteLine("{0}{1}{2}{3}{4}{5}{6}{7}{8}", Resources.Number, CsvSeparator, Resources.Name, CsvSeparator, Resources.Value, CsvSeparator, Resources.Text, CsvSeparator, Resources.Unit);
            foreach (Parameter parameter in exportable)
            {
                writer.WriteLine("{0}{1}{2}{3}{4}{5}{6}{7}{8}", parameter.NumericId, CsvSeparator, parameter.DisplayName, CsvSeparator, GetValueText(parameter, cultureInfo), CsvSeparator, GetText(parameter), CsvSeparator, GetUnitText(parameter));
            }

            writer.Close();
        }

        /// <summary>
        /// Gets the value text of a parameter in an exporteable representation.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="provider">The format provider.</param>
        /// <returns>
        /// A string containing a exporteabl representation of the value.
        /// </returns>
        private static string GetValueText(Parameter parameter, IFormatProvider provider)
        {
            if (!parameter.HasValue)
            {
                return Resources.Unknown;
            }

            // ListOption is handled as special case where ValueText must be equal to Value
            if (parameter.Option != null && (parameter.Option is ListOption) == false)
            {
                // A formatting option provides the text. List options are left to the Text column,
                // so the Value column holds the raw value.
                return parameter.Option.GetValueText(provider, parameter.Value);
            }

            // The invariant provider makes the decimal separator a point, so the value never
            // clashes with the ';' separator.
            return string.Format(provider, "{0}", parameter.Value);
        }

        /// <summary>
        /// Gets the text of a parameter if it is text option list option.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The text.</returns>
        private static string GetText(Parameter parameter)
        {
            if ((parameter.Option is ListOption) == false)
            {
                return string.Empty;
            }

            return parameter.ValueText;
        }

        /// <summary>
        /// Gets the unit text of a parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The unit text.</returns>
        private static string GetUnitText(Parameter parameter)
        {
            if (parameter.Unit == "Ω")
            {
                return "Ohm";
            }

            return parameter.Unit;
        }
        #endregion
    }
}
