using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Implementations.ParameterFileManager.FileFormats;

namespace Lanrovel.Implementations.ParameterFileManager
{
	/// <summary>
	/// This class creates parameter file readers.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
	class ParameterReaderWriterFactory
	{
		/// <summary>
		/// Creates the Parameter file writer.
		/// </summary>
		/// <param name="parameterInfo">The parameter set information.</param>
		/// <returns>Parameter file writer</returns>
		static public IParameterSetWriter CreateParameterWriter(ParameterSetInfo parameterInfo)
		{
			// A null FileInformation yields a null extension, which falls to default and throws.
			// The comparison is case-insensitive, e.g. ".CSV" matches.
			var extension = parameterInfo.FileInformation?.Extension.ToLower();
			switch(extension)
			{
				case ".csv":
					return new CsvFormat();

				case ".gdc":
					return new GdcFormat();

				case ".txt":
					return new TxtFormat();

				case ".xml":
					return new XmlFormat();

				default:
					throw new NotSupportedException("The file extension '" + extension + "' is not supported to export a parameter set file.");
			}
		}

		/// <summary>
		/// Creates the Parameter file reader.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns>Parameter file reader information</returns>
		static public IParameterFileReader CreateParameterReader(FileInfo file)
		{
			// Throws on a null file. Unknown extensions return null and do not throw.
			switch (file.Extension.ToLower())
			{
				case ".gdc":
					return new GdcFormat();

				case ".lda":
					return new LdaFormat();

				default:
					return null;
			}
		}

		/// <summary>
		/// Creates the Parameter file reader.
		/// </summary>
		/// <param name="format">The file format.</param>
		/// <returns>Parameter stream reader</returns>
		static public IParameterStreamReader CreateParameterReader(ParameterSetFileFormat format)
		{
			switch (format)
			{
				case ParameterSetFileFormat.Gdc:
					return new GdcFormat();
				default:
					return null;
			}
		}

		/// <summary>
		/// Creates the Parameter file evaluator.
		/// </summary>
		/// <param name="format">The file format.</param>
		/// <returns>Parameter file evaluator</returns>
		static public IParameterEvaluator CreateParameterEvaluator(ParameterSetFileFormat format)
		{
			// Evaluators exist for Gdc and Lda only, which matches the file readers but not the
			// stream reader.
			switch (format)
			{
				case ParameterSetFileFormat.Gdc:
					return new GdcFormat();
				case ParameterSetFileFormat.Lda:
					return new LdaFormat();
				default:
					return null;
			}
		}
	}
}
