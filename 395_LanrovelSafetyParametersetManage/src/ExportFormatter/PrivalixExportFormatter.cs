/*
 * Converts a parameter set into an EtherCATMailbox object graph, with one CoE InitCmd per
 * parameter in input order, and serializes it to an XML file. ExportFormat builds the commands and
 * hands the finished mailbox to SerializeXmlFiletoPrivalixFormat. A null entry, an index that
 * cannot be resolved, or empty data stops the export at the first such parameter with a failed
 * result, before any file is opened, so no partial file is written.
 */
namespace Lanrovel.Safety.ParametersetManager.ExportFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Lanrovel.Safety.Common.Diagnostics;
    using Lanrovel.Safety.ParametersetManager.PrivalixFormat;
    using Model;
    using NLog;

    /// <summary>
    /// Export formatter for exporting the parameter set in Privalix format
    /// </summary>
    public class PrivalixExportFormatter : IExportFormatter
    {
        /// <summary>
        /// An instance of logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("ParametersetManager");

        /// <summary>
        /// Culture info variable used for formatting
        /// </summary>
        private static readonly CultureInfo CultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// Set format for .XML file.
        /// </summary>
        /// <param name="fileInfo">File info.</param>
        /// <param name="parameterset">Device Parameterset in key value pair.</param>
        /// <returns>OperationResult</returns>
        public OperationResult ExportFormat(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset)
        {
            if (fileInfo == null || parameterset == null || !parameterset.Any())
            {
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            EtherCATMailbox etherCatInitCmds = new EtherCATMailbox();
            EtherCATMailboxCoE coE = new EtherCATMailboxCoE();
            List<EtherCATMailboxCoEInitCmd> parameters = new List<EtherCATMailboxCoEInitCmd>();

            // The CoE node is attached now and its command array is filled only after the loop.
            etherCatInitCmds.CoE = coE;
            foreach (var value in parameterset)
            {
                if (value != null)
                {
                    // Every command gets the fixed transition "PS", timeout 0 and Ccs 1. The
                    // display name is its comment, which the CDataElement property serializes as a
                    // CDATA section.
                    EtherCATMailboxCoEInitCmd initCmd = new EtherCATMailboxCoEInitCmd
                    {
                        Transition = string.Format(CultureInfo, "PS"),
                        Comment = string.Format(CultureInfo, "{0}", value.Parameter.DisplayName),
                        Timeout = 0,
                        Ccs = 1
                    };

                    ushort index;
                    byte subIndex;
                    OperationResult indexResult = FormatUtility.GetIndexSubIndexOrCodeSubCode(value, out index, out subIndex);
                    if (indexResult.Success)
                    {
                        // When both index and sub-index resolve to 0, Index and SubIndex are left
                        // null on the command.
                        if (!(index == 0 && subIndex == 0))
                        {
                            initCmd.Index = index;
                            initCmd.SubIndex = subIndex;
                        }

                        // Data is the hexadecimal text produced by FormatUtility; an empty result
                        // fails the whole export.
                        initCmd.Data = string.Format(CultureInfo, FormatUtility.ComputeHexadecimalValue(value));
                        if (string.IsNullOrEmpty(initCmd.Data))
                        {
                            return new OperationResult(false, Resource.ErrorInvalidInput);
                        }

                        parameters.Add(initCmd);
                    }
                    else
                    {
                        // The failure from resolving the index is returned unchanged to the
                        // caller.
                        return indexResult;
                    }
                }
                else
                {
                    return new OperationResult(false, Resource.ErrorInvalidInput);
                }
            }

            // The array is assigned once, after every parameter has converted without error.
            coE.InitCmds = parameters.ToArray();

            return SerializeXmlFiletoPrivalixFormat(fileInfo.FullName, etherCatInitCmds);
        }

        /// <summary>
        /// Gets the formatter name.
        /// </summary>
        /// <value>
        /// The formatter name.
        /// </value>
        public string Name => "Privalix";

        /// <summary>
        /// Serialize xml file to privalix format
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="etherCatMailBox">Ether cat mailbox</param>
        /// <returns>Operation result</returns>
        private static OperationResult SerializeXmlFiletoPrivalixFormat(string fileName, EtherCATMailbox etherCatMailBox)
        {
            OperationResult operationResult = new OperationResult(true);

            if (string.IsNullOrEmpty(fileName) || etherCatMailBox == null)
            {
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            try
            {
                // XmlTextWriter creates or overwrites the file and writes it as UTF-8.
                using (var xWriter = new XmlTextWriter(fileName, Encoding.UTF8))
                {
                    xWriter.Formatting = Formatting.Indented;
                    xWriter.Indentation = Constants.Four;
                    // The false argument writes standalone="no" into the XML declaration.
                    xWriter.WriteStartDocument(false);

                    // The serializer is built for the runtime type of the mailbox.
                    XmlSerializer xmlserializer = new XmlSerializer(etherCatMailBox.GetType());
                    xmlserializer.Serialize(xWriter, etherCatMailBox);
                    xWriter.WriteEndDocument();
                }
            }
            catch (UnauthorizedAccessException unAuthoriseException)
            {
                if (Logger != null)
                {
                    Logger.Trace(unAuthoriseException.Message);
                }

                return new OperationResult(false, unAuthoriseException.Message) { InnerException = unAuthoriseException };
            }
            catch (IOException ioException)
            {
                if (Logger != null)
                {
                    Logger.Trace(ioException.Message);
                }

                return new OperationResult(false, ioException.Message) { InnerException = ioException };
            }
            catch (SecurityException secureException)
            {
                if (Logger != null)
                {
                    Logger.Trace(secureException.Message);
                }

                return new OperationResult(false, secureException.Message) { InnerException = secureException };
            }

            return operationResult;
        }
    }
}
