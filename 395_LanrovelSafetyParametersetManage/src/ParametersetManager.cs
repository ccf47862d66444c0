/*
 * Routes parameterset save, load, verification, checksum and export requests to formatter objects
 * chosen through FormatManager. Every call except Export picks the formatter from the safety
 * option description held by the description manager. A missing description or an unmatched
 * strategy therefore gives a formatter-not-found failure, or a null checksum. Save writes the set,
 * rewinds the stream and reads it back to verify before reporting success, leaving the stream at
 * its start. Export instead looks up an export formatter by the Description attribute text of the
 * ExportFormat value.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;

using Lanrovel.Safety.Common;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// Implements the parameterset manager responsible for saving, loading and providing the text files
    /// </summary>
    public class ParametersetManager : IParametersetManager
    {
        /// <summary>
        /// Logger for tracing
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(nameof(ParametersetManager));

        /// <summary>
        /// Shared lookup used by every instance method; it holds both the binary formatters and the
        /// export formatters.
        /// </summary>
        private readonly FormatManager formatManager;
        private readonly IDescriptionManager descriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersetManager"/> class.
        /// </summary>
        public ParametersetManager(IDescriptionManager descriptionManager, FormatManager formatManager)
        {
            this.descriptionManager = descriptionManager;
            this.formatManager = formatManager;
        }

        /// <inheritdoc/>
        public OperationResult Save(Stream stream, ReadOnlyCollection<IParameterValue> parameterset)
        {
            // An empty set is rejected the same way as a null one, before any formatter is looked
            // up.
            if (stream == null || parameterset == null || !parameterset.Any())
            {
                Logger.Trace("ParametersetManager:Save Either stream or parameter set is null or empty");
                return new OperationResult<Stream>(false, null, Resource.ErrorInvalidInput);
            }

            Logger.Trace("ParametersetManager:Save Parameters Count:" + parameterset.Count);

            // The formatter is resolved on each call from the current SafetyOptionDescription, so
            // a changed description takes effect on the next call without rebuilding this manager.
            var formatter = this.formatManager.GetFormatter(this.descriptionManager.SafetyOptionDescription);
            if (formatter == null)
            {
                Logger.Trace("ParametersetManager:Save formatter could not be loaded.");
                return new OperationResult(false, Resource.ErrorFormatterNotFound);
            }

            var result = formatter.WriteFormat(stream, parameterset);
            if (result.Success)
            {
                // Reading back from the start checks that the bytes just written can be parsed by
                // the same formatter. A read failure turns a successful write into a verification
                // error, though the written bytes stay in the stream.
                stream.Seek(0, SeekOrigin.Begin);
                var readFormatResult = formatter.ReadFormat(stream);
                if (readFormatResult.Success)
                {
                    // Rewound again so the caller gets the stream ready to read from the
                    // beginning.
                    stream.Seek(0, SeekOrigin.Begin);
                    return new OperationResult(true, Resource.Success);
                }

                if (Logger != null)
                {
                    Logger.Trace("ParametersetManager:Save Verificationfailed, error: " + readFormatResult.Message);
                }

                return new OperationResult(false, Resource.ErrorFailedToVerifySavedParameterset);
            }
            else
            {
                // Write failures pass through unchanged, so the caller sees the formatter's own
                // message.
                return result;
            }
        }

        /// <inheritdoc/>
        public OperationResult<IParametersetDump> Load(Stream stream)
        {
            // Unlike Save, the stream is not checked here; it goes straight to the formatter.
            var formatter = formatManager.GetFormatter(descriptionManager.SafetyOptionDescription);
            if (formatter == null)
            {
                return new OperationResult<IParametersetDump>(false, null, Resource.ErrorFormatterNotFound);
            }

            return formatter.ReadFormat(stream);
        }

        /// <inheritdoc/>
        public OperationResult VerifyParametersetFile(string filePath)
        {
            var formatter = formatManager.GetFormatter(descriptionManager.SafetyOptionDescription);
            if (formatter == null)
            {
                return new OperationResult(false, Resource.ErrorFormatterNotFound);
            }

            return formatter.VerifyParametersetFile(filePath);
        }

        /// <inheritdoc/>
        public Checksum CalculateChecksum(ReadOnlyCollection<IParameterValue> parameterValues)
        {
            // When no formatter matches, this returns null rather than a failed result, so callers
            // must check for null.
            var formatter = this.formatManager.GetFormatter(this.descriptionManager.SafetyOptionDescription);
            Checksum checksum = null;

            if (formatter != null)
            {
                checksum = formatter.GetParametersetChecksum(parameterValues);
            }

            return checksum;
        }

        /// <inheritdoc/>
        public OperationResult<Checksum> ValidateStreamData(Stream stream)
        {
            var formatter = this.formatManager.GetFormatter(this.descriptionManager.SafetyOptionDescription);

            if (formatter == null)
            {
                // This failure carries no message, unlike the other not-found branches.
                return new OperationResult<Checksum>(false, null);
            }

            // The as cast yields null for any stream that is not a MemoryStream, such as a
            // FileStream, and that null is what the formatter receives.
            return formatter.ValidateStreamAndGetChecksum(stream as MemoryStream);
        }

        /// <inheritdoc/>
        public OperationResult Export(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset, ExportFormat format)
        {
            if (fileInfo == null || parameterset == null || !parameterset.Any())
            {
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            // The export formatter's Name must equal the enum member's description text exactly,
            // with ordinal, case-sensitive comparison.
            var exportFormatter = formatManager.GetExportFormatter(GetEnumDescription(format));
            if (exportFormatter == null)
            {
                return new OperationResult(false, Resource.ErrorFormatterNotFound);
            }

            return exportFormatter.ExportFormat(fileInfo, parameterset);
        }

        /// <summary>
        /// To get the description of Export format
        /// </summary>
        /// <param name="value">Export Format</param>
        /// <returns>Description of export format</returns>
        public static string GetEnumDescription(Enum value)
        {
            // Reads the DescriptionAttribute on the enum member's field. A value that matches no
            // named member has no such field, so GetField returns null and this line throws.
            var attributes = (System.ComponentModel.DescriptionAttribute[])value
                                .GetType()
                                .GetField(value.ToString())
                                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            // A member marked [Description("CSV")] yields "CSV"; a member without the attribute
            // yields its own name.
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}
