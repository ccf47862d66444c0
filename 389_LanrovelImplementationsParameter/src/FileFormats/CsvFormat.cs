namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
	#region Usings

	using Lanrovel.Engineering;
	using Lanrovel.Engineering.Communication.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
	using Lanrovel.Model.Device;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using DorsaVo;
	using Lanrovel.Engineering.Customization.Contracts.Services;
	using Lanrovel.Engineering.Parameter.Contracts.Services;
	using Lanrovel.Engineering.Configuration.Contracts.Services;
	using Lanrovel.Engineering.Device.Contracts.Services;
	using Lanrovel.Engineering.Infrastructure.DateAndTime;

	#endregion

	/// <summary>
	///   Format handler for the CSV file format.
	/// </summary>
	public class CsvFormat : ParameterSetWriterBase, IParameterSetWriterEx
	{
		#region Constants / Static Fields

		/// <summary>
		///   <see cref="string"/> object where all file fields are separated from each other.
		/// </summary>
		private static string fileSeparator = string.Empty;

		/// <summary>
		/// <see cref="string"/> object where all file fields are separated from each other copying to clip board.
		/// </summary>
		private const string fileSeparatorCopyClipBoard = "\t";

		/// <summary>
		///   <see cref="string"/> object where encoding type is specified in CSV file.
		/// </summary>
		private const string encodingType = "UTF-8";

		#endregion

		#region Fields

		/// <summary>
		///   Object to enable tracing.
		/// </summary>
		private readonly ITracing tracing;

		/// <summary>
		///   Object to enable customization.
		/// </summary>
		private readonly ICustomization customization;

		/// <summary>
		///   <see cref="string"/> object of the culture name.
		/// </summary>
		private string cultureName = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="CsvFormat" /> class.
		/// </summary>
		public CsvFormat()
		{
			// Tracing and customization are fetched once. customization must not be null, because
			// both writers read it when a header is written.
			this.tracing = SystemManager.GetTracing(this);
			this.customization = SystemManager.GetService<ICustomization>();

			// Initialize fileSeparator depending on delimiter settings
			var configurationService = SystemManager.GetService<IConfiguration>();
			bool useRegionalSettings = true;

			if (configurationService != null)
			{
				// Defaults to true, so the Windows list separator is used unless the setting is
				// present and false. The same default applies when no configuration service
				// exists.
				useRegionalSettings = configurationService.GetValue("CSVDelimiterWinSettings", true);
			}

			// Retrieve settings from Windows
			if (useRegionalSettings)
			{
				// GetList separator string based on culture
				CultureInfo.CurrentCulture.ClearCachedData();

				#region Currently workaround for PWE-28524

				CultureInfo tempCulture = null;

				// A newly started thread takes its culture from the process default rather than
				// from this thread, so reading it there gives the Windows regional settings as
				// just refreshed by ClearCachedData, even when the UI thread's culture has been
				// overridden. Join makes sure tempCulture is assigned before it is read below.
				System.Threading.Thread e = new System.Threading.Thread(() =>
				{
					tempCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				});
				e.Start();
				e.Join();
				#endregion

				// fileSeparator is static, so every CsvFormat instance and the static
				// AppendInDoubleQuotes share the separator set by the most recently constructed
				// instance. AppendInDoubleQuotes turns it into a single char, so a list separator
				// longer than one character makes quoting throw FormatException.
				fileSeparator = tempCulture.TextInfo.ListSeparator;

				// This is the culture name used in the header of the reference export.
				// WriteCSVFile replaces it with the UI culture before writing its own header.
				cultureName = tempCulture.DisplayName + " " + tempCulture.Name;
			}
			else
			{
				// With regional settings turned off, the separator is always a semicolon, whatever
				// the machine culture is.
				fileSeparator = ";";
				cultureName = "German(Germany) de-DE"; // Hardcode cultureName for error analysis
			}
		}

		#endregion

		#region Properties / Indexers

		/// <inheritdoc/>
		public override string FormatDescription
		{
			get
			{
				return Resources.ParameterSetFormatDescriptionCSV;
			}
		}

		/// <inheritdoc/>
		public override string FileExtension
		{
			get
			{
				return ".csv";
			}
		}

		/// <inheritdoc/>
		public override ParameterSetFileFormat FileFormat
		{
			get
			{
				return ParameterSetFileFormat.Csv;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		///   Writes the parameter set into a csv file, with or without the values of a reference device.
		/// </summary>
		/// <param name="paramInfo"> ParameterInfo object.</param>
		public override void WriteParameterFile(ParameterSetInfo paramInfo)
		{
			StreamWriter streamWriterObj = null;
			try
			{
				// The reference layout is used only when reference values are present. Without
				// them, WriteCSVFile may also copy to the clipboard when there is no file name.
				if (paramInfo.ParameterValuesRef == null)
				{
					streamWriterObj = this.WriteCSVFile(paramInfo);
				}
				else
				{
					streamWriterObj = this.WriteCSVFileRef(paramInfo);
				}
			}
			catch (IOException e)
			{
				MessageBox.Show(Resources.DiskFullError, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.DiskFullError, e);
			}
			catch (UnauthorizedAccessException e)
			{
				MessageBox.Show(Resources.FilesWriteProtected, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.FilesWriteProtected, e);
			}
			finally
			{
				if (streamWriterObj != null)
				{
					// Close flushes and releases the file that the writer methods leave open.
					streamWriterObj.Close();
				}
			}
		}

		/// <summary>
		///   Converts a string to double quote string if separators found in it.
		/// </summary>
		/// <param name="text"> String to be detected. </param>
		/// <returns> string containing double quote string. </returns>
		public static string AppendInDoubleQuotes(string text)
		{
			StringBuilder trimOutput = null;
			try
			{
				trimOutput = new StringBuilder();
				// Raise the separator check from comma to current file separator
				if (text.IndexOfAny(new char[] { '"', Convert.ToChar(fileSeparator) }) != -1)
				{
					trimOutput.AppendFormat(@"""{0}""", text.Replace(@"""", @""""""));
				}
				else
				{
					trimOutput.Append(text);
				}

				return trimOutput.ToString();
			}
			catch (FormatException)
			{
				// FormatException is thrown again, and the caller shows FileWriteError for it. Any
				// other failure, such as null text, yields an empty field.
				throw;
			}
			catch
			{
				return string.Empty;
			}
			finally
			{
				trimOutput = null;
			}
		}

		/// <summary>
		///   Mapper to convert ItemDataType to string.
		/// </summary>
		/// <param name="parameter">Contains selected ParameterDataType.</param>
		/// <returns>returns parameter type
		///  E.g. - BOOLEAN, INTEGER 8
		/// </returns>
		private string GetParameterType(IParameter parameter)
		{
			// Unsigned types whose option is a bit field are reported as BITFIELD_n instead of
			// UNSIGNED_n. OctetString is exported as Array.
			switch (parameter.ItemDataType)
			{
				case ItemDataType.Boolean:
					return "BOOLEAN";
				case ItemDataType.Integer8:
					return "INTEGER_8";
				case ItemDataType.Integer16:
					return "INTEGER_16";
				case ItemDataType.Integer32:
					return "INTEGER_32";
				case ItemDataType.Integer64:
					return "INTEGER_64";
				case ItemDataType.Unsigned8:
					return (parameter.Option is IBitField) ? "BITFIELD_8" : "UNSIGNED_8";
				case ItemDataType.Unsigned16:
					return (parameter.Option is IBitField) ? "BITFIELD_16" : "UNSIGNED_16";
				case ItemDataType.Unsigned32:
					return (parameter.Option is IBitField) ? "BITFIELD_32" : "UNSIGNED_32";
				case ItemDataType.Unsigned64:
					return (parameter.Option is IBitField) ? "BITFIELD_64" : "UNSIGNED_64";
				case ItemDataType.Float32:
					return "FLOAT_32";
				case ItemDataType.Float64:
					return "FLOAT_64";
				case ItemDataType.VisibleString:
					return "VISIBLE_STRING";
				case ItemDataType.OctetString:
					return "Array";
				case ItemDataType.Date:
					return "DATE";
				default:
					// Any other type is written as its enum name, so new ItemDataType members
					// appear without a mapping.
					return System.Enum.GetName(typeof(ItemDataType), parameter.ItemDataType);
			}
		}

		/// <summary>
		///   WriteCSVFile method writes the csv file header details and saves the csv file in the path opted by user.
		/// </summary>
		/// <param name="paramInfo"> ParameterInfo object.</param>
		/// <returns> Returns the csv file.</returns>
		public StreamWriter WriteCSVFile(ParameterSetInfo paramInfo)
		{
			StreamWriter streamWriterObj = null;
			var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				#region Localy clear changes in Culture context for csv export
				
				CultureInfo.CurrentCulture.ClearCachedData();						// Disables advanced culture-specific data such as sorting, formatting, casing, and string comparison.
				CultureInfo tempCulture = null;
				// The same fresh-thread read as in the constructor. Its culture is then installed
				// on the current thread for the length of the export, so dates and counts are
				// formatted with the current regional settings. The finally block puts the
				// caller's culture back.
				System.Threading.Thread e = new System.Threading.Thread(() =>
				{
					tempCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				});
				e.Start();
				e.Join();

				if (tempCulture != null)
				{
					System.Threading.Thread.CurrentThread.CurrentCulture = tempCulture;	// Set culture context with clear changes
				}
				#endregion

				string FileName = string.Empty;
				
				if (paramInfo.FileInformation != null)
				{
					FileName = paramInfo.FileInformation.FullName;
				}

				// FileName could be empty, if we use the parameter manager this way
				var stringBuilderObj = new StringBuilder();
				// The header block is written only when there is a file name. A clipboard copy
				// starts directly with the column captions.
				if (!string.IsNullOrEmpty(FileName))
				{
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Topic, fileSeparator, Resources.Value);
					stringBuilderObj.AppendLine();
					FileName = AppendInDoubleQuotes(FileName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.FileName, fileSeparator, FileName);
					stringBuilderObj.AppendLine();

					var FileDateTemp = DateTime.Now;
					// The timestamp is printed, parsed back with the regional settings, and
					// printed again with the culture installed above. Both cultures come from the
					// same regional data, so the round trip normally keeps the value.
					FileDateTemp = Convert.ToDateTime(FileDateTemp.ToString(), CultureSettings.RegionalSettings);
					string FileDate = FileDateTemp.ToString();
					FileDate = AppendInDoubleQuotes(FileDate);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.FileDate, fileSeparator, FileDate);
					stringBuilderObj.AppendLine();

					var FileVersion = AppendInDoubleQuotes(Resources.FileVersionNo);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Version, fileSeparator, FileVersion);
					stringBuilderObj.AppendLine();

					// When the reduced-headers option is set, the PDB name and id, user, encoding,
					// culture and time zone rows are left out of the header.
					bool? useReducedReportHeadersFlag = customization.EasyStarter.UseReducedReportHeaders;
					if (!useReducedReportHeadersFlag.Value)
					{
						string DescriptionName = AppendInDoubleQuotes(paramInfo.DescriptionName);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.PdbName, fileSeparator, DescriptionName);
						stringBuilderObj.AppendLine();

						string PdbId = AppendInDoubleQuotes(paramInfo.PdbId);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.PdbId, fileSeparator, PdbId);
						stringBuilderObj.AppendLine();

						var User = Resources.ToolName + @"/" + System.Environment.UserName;
						User = AppendInDoubleQuotes(User);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.User, fileSeparator, User);
						stringBuilderObj.AppendLine();

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Encoding, fileSeparator, encodingType);
						stringBuilderObj.AppendLine();

						// The culture row here shows the UI culture, with display name and name
						// run together. The reference export shows the value chosen in the
						// constructor instead.
						cultureName = System.Globalization.CultureInfo.CurrentUICulture.DisplayName + System.Globalization.CultureInfo.CurrentUICulture.Name;
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.CultureName, fileSeparator, cultureName);
						stringBuilderObj.AppendLine();

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.CurrentTimeZone, fileSeparator, LocalizedTimeZoneName.GetLocalizedName(System.TimeZone.CurrentTimeZone, CultureSettings.Language));
						stringBuilderObj.AppendLine();
					}

					var productName = AppendInDoubleQuotes(paramInfo.ProductName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.DeviceType, fileSeparator, productName);
					stringBuilderObj.AppendLine();

					var deviceDisplayName = AppendInDoubleQuotes(paramInfo.DeviceDisplayName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.DeviceDisplayName, fileSeparator, deviceDisplayName);
					stringBuilderObj.AppendLine();

					if (paramInfo.ParameterValues != null)
					{
						string ParameterCount = AppendInDoubleQuotes(paramInfo.ParameterValues.Count().ToString(CultureSettings.RegionalSettings));
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ParameterCount, fileSeparator, ParameterCount);
						stringBuilderObj.AppendLine();
					}

					stringBuilderObj.AppendLine();
				}

				// An empty or null set writes no column captions, only the NoParamDataAvailable
				// text after a blank line.
				if (paramInfo.ParameterValues != null && paramInfo.ParameterValues.Count() > 0)
				{
					// Only the first value decides whether the header says Index/Subindex or
					// Code/Subcode. The caption is the same for the whole file even when the set
					// mixes both kinds.
					bool isIndexList = paramInfo.ParameterValues.First().Parameter.Id as IndexId != null;

					if (isIndexList)
					{
						// The composite format is "{1}{0}", so every caption is followed by the
						// separator. The last caption, DisplayFactor, is written without one.
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Index);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Subindex);
					}
					else
					{
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Code);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Subcode);
					}

					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Value);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.RawValue);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.RawHexValue);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ParameterType);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Text);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Unit);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Min);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Max);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.FactoryPresetValue);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ControllerInhibit);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Access);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ValueNonNumeric);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.FactoryPresetValueNonNumeric);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.DisplayParameter);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}", Resources.DisplayFactor);
					stringBuilderObj.AppendLine();

					// Entries are keyed by parameter Id, so a duplicate Id keeps only the last
					// value seen. All rows that are not index parameters are written first, then
					// all index parameters, and each group is in ParameterId order.
					SortedList<ParameterId, IParameterValue> sortedValues = new SortedList<ParameterId, IParameterValue>();
					SortedList<ParameterId, IParameterValue> sortedIndexValues = new SortedList<ParameterId, IParameterValue>();
					foreach (var parameter in paramInfo.ParameterValues)
					{
						if (FormatUtil.IsIndexParameter(parameter))
						{
							sortedIndexValues[parameter.Parameter.Id] = parameter;
						}
						else
						{
							sortedValues[parameter.Parameter.Id] = parameter;
						}
					}

					// wite params
					if (sortedValues.Count != 0)
					{
						this.WriteParameterData(sortedValues, stringBuilderObj, false);    
					}

					// write index params
					if (sortedIndexValues.Count != 0)
					{
						// The index group always prints its first column as a hex index when the
						// value is an IIndexParameter. WriteParameterData checks IsIndexParameter
						// per row as well as this flag.
						this.WriteParameterData(sortedIndexValues, stringBuilderObj, isIndexList);
					}						
				}
				else
				{
					stringBuilderObj.AppendLine();
					stringBuilderObj.AppendFormat(@"{0}", Resources.NoParamDataAvailable);
				}

				// With a file name, the whole text is written at once and the open writer is
				// returned. Closing it is the caller's job; WriteParameterFile does this in its
				// finally block.
				if (FileName != string.Empty)
				{
					streamWriterObj = new StreamWriter(paramInfo.FileInformation.FullName, false, Encoding.UTF8);
					streamWriterObj.WriteLine(stringBuilderObj.ToString());
					streamWriterObj.AutoFlush = true;
					stringBuilderObj = null;
				}
				else
				{
					// For the clipboard, every separator is replaced by a tab, so the text pastes
					// into separate cells. This also replaces separators that are inside quoted
					// fields.
					stringBuilderObj = stringBuilderObj.Replace(fileSeparator, fileSeparatorCopyClipBoard);
					Clipboard.SetData(System.Windows.Forms.DataFormats.Text, stringBuilderObj.ToString());
				}

				// streamWriterObj stays null on the clipboard path, so null is returned both for a
				// clipboard copy and after a handled error.
				return streamWriterObj;
			}
			catch (IOException e)
			{
				// IO, access and format errors are reported and logged here, and the method then
				// returns null. These errors therefore do not reach the catch blocks of the
				// callers.
				MessageBox.Show(Resources.DiskFullError, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.DiskFullError, e);
			}
			catch (UnauthorizedAccessException e)
			{
				MessageBox.Show(Resources.FilesWriteProtected, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.FilesWriteProtected, e);
			}
			catch (FormatException e)
			{
				MessageBox.Show(Resources.FileWriteError, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.FileWriteError, e);
			}
			finally
			{
				// This runs on every path, including the handled exceptions, so the caller's
				// thread culture never stays switched after an export.
				System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture; // Restore culture context that was changed locally
			}
			return null;
		}

		/// <summary>
		///   WriteCSVFileRef method writes the csv file header details using referenced element and saves the csv file in the path opted by user.
		/// </summary>
		/// <param name="paramInfo"> ParameterInfo object containing reference.</param>
		/// <returns> Returns the csv file.
		///   E.g. - DisplayFactor/Denominator/Numerator of the referenced element
		/// </returns>
		public StreamWriter WriteCSVFileRef(ParameterSetInfo paramInfo)
		{
			var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				#region Localy clear changes in Culture context for csv export
				CultureInfo.CurrentCulture.ClearCachedData();						// Disables advanced culture-specific data such as sorting, formatting, casing, and string comparison.
				CultureInfo tempCulture = null;
				// This gets the refreshed regional culture the same way WriteCSVFile does. See the
				// comment there.
				System.Threading.Thread e = new System.Threading.Thread(() =>
				{
					tempCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				});
				e.Start();
				e.Join();

				if (tempCulture != null)
				{
					System.Threading.Thread.CurrentThread.CurrentCulture = tempCulture;	// Set culture context with clear changes
				}
				#endregion
				// FileInformation is dereferenced without a check. The reference export has no
				// clipboard path, and an empty name makes the method return null without writing
				// anything.
				string FileName = paramInfo.FileInformation.FullName;
				if (!string.IsNullOrEmpty(FileName))
				{
					var stringBuilderObj = new StringBuilder();
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Topic, fileSeparator, Resources.Value);
					stringBuilderObj.AppendLine();
					FileName = AppendInDoubleQuotes(FileName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.FileName, fileSeparator, FileName);
					stringBuilderObj.AppendLine();

					var FileDateTemp = DateTime.Now;
					FileDateTemp = Convert.ToDateTime(FileDateTemp.ToString(), CultureSettings.RegionalSettings);
					string FileDate = FileDateTemp.ToString();

					FileDate = AppendInDoubleQuotes(FileDate);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.FileDate, fileSeparator, FileDate);
					stringBuilderObj.AppendLine();
					var FileVersion = AppendInDoubleQuotes(Resources.FileVersionNo);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Version, fileSeparator, FileVersion);
					stringBuilderObj.AppendLine();

					bool? useReducedReportHeadersFlag = customization.EasyStarter.UseReducedReportHeaders;
					if (!useReducedReportHeadersFlag.Value)
					{
						string DescriptionName = AppendInDoubleQuotes(paramInfo.DescriptionName);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.PdbName, fileSeparator, DescriptionName);
						stringBuilderObj.AppendLine();

						string pdbId = AppendInDoubleQuotes(paramInfo.PdbId);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.PdbId, fileSeparator, pdbId);
						stringBuilderObj.AppendLine();

						string descriptionNameRef = AppendInDoubleQuotes(paramInfo.DescriptionNameRef);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ReferecnceDevicePraefix + Resources.PdbName, fileSeparator, descriptionNameRef);
						stringBuilderObj.AppendLine();

						var pdbIdRef = AppendInDoubleQuotes(paramInfo.PdbIdRef);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ReferecnceDevicePraefix + Resources.PdbId, fileSeparator, pdbIdRef);
						stringBuilderObj.AppendLine();

						var User = Resources.ToolName + @"/" + System.Environment.UserName;
						User = AppendInDoubleQuotes(User);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.User, fileSeparator, User);
						stringBuilderObj.AppendLine();

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.Encoding, fileSeparator, encodingType);
						stringBuilderObj.AppendLine();

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.CultureName, fileSeparator, cultureName);
						stringBuilderObj.AppendLine();

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.CurrentTimeZone, fileSeparator, LocalizedTimeZoneName.GetLocalizedName(System.TimeZone.CurrentTimeZone, CultureSettings.Language));
						stringBuilderObj.AppendLine();
					}

					var productName = AppendInDoubleQuotes(paramInfo.ProductName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ControllerName, fileSeparator, productName);
					stringBuilderObj.AppendLine();

					var productNameRef = AppendInDoubleQuotes(paramInfo.ProductNameRef);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ReferecnceDevicePraefix + Resources.ControllerName, fileSeparator, productNameRef);
					stringBuilderObj.AppendLine();

					var deviceDisplayName = AppendInDoubleQuotes(paramInfo.DeviceDisplayName);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.DeviceDisplayName, fileSeparator, deviceDisplayName);
					stringBuilderObj.AppendLine();

					var deviceDisplayNameRef = AppendInDoubleQuotes(paramInfo.DeviceDisplayNameRef);
					stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ReferecnceDevicePraefix + Resources.DeviceDisplayName, fileSeparator, deviceDisplayNameRef);
					stringBuilderObj.AppendLine();

					if (paramInfo.ParameterValues != null)
					{
						string ParameterCount = AppendInDoubleQuotes(paramInfo.ParameterValues.Count().ToString(CultureSettings.RegionalSettings));
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{0}{1}{2}", Resources.ParameterCount, fileSeparator, ParameterCount);
						stringBuilderObj.AppendLine();
					}

					// Two blank lines separate the header from the table here, where WriteCSVFile
					// uses one.
					stringBuilderObj.AppendLine();
					stringBuilderObj.AppendLine();

					if (paramInfo.ParameterValues != null && paramInfo.ParameterValues.Any())
					{
						bool isIndexList = paramInfo.ParameterValues.First().Parameter.Id as IndexId != null;

						if (isIndexList)
						{
							stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Index);
							stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Subindex);
						}
						else
						{
							stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Code);
							stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Subcode);
						}

						// The layout is the 17 own-device columns followed by the same 15 value
						// columns with the reference prefix. Every caption, including the last
						// one, ends with a separator.
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Value);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.RawValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.RawHexValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ParameterType);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Text);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Unit);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Min);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Max);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.FactoryPresetValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ControllerInhibit);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.Access);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ValueNonNumeric);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.FactoryPresetValueNonNumeric);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.DisplayParameter);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.DisplayFactor);

						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Value);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.RawValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.RawHexValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.ParameterType);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Text);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Unit);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Min);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Max);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.FactoryPresetValue);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.ControllerInhibit);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.Access);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.ValueNonNumeric);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.FactoryPresetValueNonNumeric);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.DisplayParameter);
						stringBuilderObj.AppendFormat(CultureInfo.CurrentCulture, @"{1}{0}", fileSeparator, Resources.ReferecnceDevicePraefix + Resources.DisplayFactor);

						stringBuilderObj.AppendLine();

						// Both lists are keyed by ParameterId, so duplicate Ids keep the last
						// value. Device rows come out in ParameterId order.
						SortedList<ParameterId, IParameterValue> values = new SortedList<ParameterId, IParameterValue>();

						SortedList<ParameterId, IParameterValue> valuesRef = new SortedList<ParameterId, IParameterValue>();

						foreach (var parameter in paramInfo.ParameterValues)
						{
							values[parameter.Parameter.Id] = parameter;
						}

						if (paramInfo.ParameterValuesRef != null)
						{
							foreach (var parameter in paramInfo.ParameterValuesRef)
							{
								valuesRef[parameter.Parameter.Id] = parameter;
							}
						}

						foreach (var parameterValue in values.Values)
						{
							// A reference value is matched by IdString, not by key equality, and
							// each match is a linear scan of valuesRef. When there is no match,
							// the reference columns for that row stay empty.
							var parameterValueRef = valuesRef.FirstOrDefault(o => o.Key.IdString == parameterValue.Parameter.Id.IdString).Value;
							this.CreateValueLine(parameterValue, isIndexList, stringBuilderObj);
							this.CreateValueRefLine(parameterValueRef, stringBuilderObj);
							stringBuilderObj.AppendLine();
						}

						// These are parameters that exist only on the reference device. They are
						// written after all device rows, in ParameterId order, with blank device
						// columns.
						SortedList<ParameterId, IParameterValue> sortedListObj = new SortedList<ParameterId, IParameterValue>();
						foreach (var refValues in valuesRef)
						{
							if (!values.Any(o => o.Key.IdString == refValues.Key.IdString))
							{
								sortedListObj.Add(refValues.Key, refValues.Value);
							}
						}

						foreach (var refValues in sortedListObj)
						{
							if (refValues.Value != null)
							{
							this.CreateMissingValueLine(refValues.Value, isIndexList, stringBuilderObj);
							this.CreateValueRefLine(refValues.Value, stringBuilderObj);
								stringBuilderObj.AppendLine();
							}
						}
					}
					else
					{
						stringBuilderObj.AppendLine();
						stringBuilderObj.AppendFormat(@"{0}", Resources.NoParamDataAvailable);
					}

					var streamWriterObj = new StreamWriter(paramInfo.FileInformation.FullName, false, Encoding.UTF8);
					streamWriterObj.WriteLine(stringBuilderObj.ToString());
					stringBuilderObj = null;

					return streamWriterObj;
				}
			}
			catch (IOException e)
			{
				MessageBox.Show(Resources.DiskFullError, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.DiskFullError, e);
			}
			catch (UnauthorizedAccessException e)
			{
				MessageBox.Show(Resources.FilesWriteProtected, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.FilesWriteProtected, e);
			}
			finally
			{
				// This restores the caller's culture even after an error has been shown to the
				// user.
				System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture; // Restore culture context that was changed locally
			}

			return null;
		}
		/// <summary>
		/// Create a line without parameter value.
		/// </summary>
		/// <param name="parameterValue"></param>
		/// <param name="isIndexList"></param>
		/// <param name="csvFormatString"></param>
		private void CreateMissingValueLine(IParameterValue parameterValue, bool isIndexList, StringBuilder csvFormatString)
		{
			// The index, code and subindex come from the reference value, because the device has
			// no value for this parameter.
			int indexSubIndexSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.IndexOrCode);
			int subIndexSubCodeSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.SubIndexOrSubCode);

			string ssIndexSourceRefTxt = indexSubIndexSource.ToString(CultureInfo.InvariantCulture);
			string ssIndexSubIndexSourceRefTxt = subIndexSubCodeSource.ToString(CultureInfo.InvariantCulture);

			// When the index list applies but the parameter is not an IIndexParameter, no first
			// field is written. The row then starts one column early.
			if (isIndexList)
			{
				var iParameter = parameterValue.Parameter as IIndexParameter;
				if (iParameter != null)
				{
					// The index is written as four hex digits with a 0x prefix. For example, 8192
					// becomes 0x2000, and indexes above 0xFFFF get more digits.
					var indexHex = string.Format(CultureSettings.RegionalSettings, "0x{0:X4}", iParameter.Index);
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, indexHex);
				}
			}
			else
			{
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSourceRefTxt);
			}

			// After the subindex, 15 separators leave the device columns from Value through
			// DisplayFactor empty. This keeps the reference columns aligned under their captions.
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSubIndexSourceRefTxt);
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
			csvFormatString.AppendFormat(@"{0}", fileSeparator); // empty field value
		}


		/// <summary>
		///   Create CSV file line from parameter details.
		/// </summary>
		/// <param name="parameterValue"> Selected parameter information. </param>
		/// <param name="isIndexList">Boolean value to determine whether the file is for index parameter or not.</param>
		/// <param name="csvFormatString"> csv details being added.
		/// <para/>
		///   Contains:
		///   IndexSubIndex or CodeSubCode,
		///   Value,
		///   RawValue,
		///   ParameterType,
		///   Text,
		///   Unit,
		///   Min,
		///   Max
		///   DefaultValue
		///   CInhDependent
		///   Access,
		///   ValueNonNumeric,
		///   DefaultValueNonNumeric,
		///   DisplayParameter,
		///   DisplayFactor.
		/// </param>
		private void CreateValueLine(IParameterValue parameterValue, bool isIndexList, StringBuilder csvFormatString)
		{
			int indexSubIndexSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.IndexOrCode);
			int subIndexSubCodeSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.SubIndexOrSubCode);

			string ssIndexSourceRefTxt = indexSubIndexSource.ToString(CultureInfo.InvariantCulture);
			string ssIndexSubIndexSourceRefTxt = subIndexSubCodeSource.ToString(CultureInfo.InvariantCulture);
			// Display name and unit fall back to empty fields when they are missing, and both are
			// quoted if needed.
			string displayNameOfParameter = parameterValue.Parameter.DisplayName != null ? parameterValue.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
			string unitDisplayText = parameterValue.Parameter.Unit != null ? parameterValue.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
			bool cInhDependent = parameterValue.Parameter.Attributes.IsCinhDependent();
			string parameterType = this.GetParameterType(parameterValue.Parameter);

			displayNameOfParameter = AppendInDoubleQuotes(displayNameOfParameter);
			unitDisplayText = AppendInDoubleQuotes(unitDisplayText);
			parameterType = AppendInDoubleQuotes(parameterType);

			if (isIndexList)
			{
				var iParameter = parameterValue.Parameter as IIndexParameter;
				if (iParameter != null)
				{
					// Index parameters show the index as hex, like the header's Index column.
					// Anything else shows the decimal value from FormatUtil.
					var indexHex = string.Format(CultureSettings.RegionalSettings, "0x{0:X4}", iParameter.Index);
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, indexHex);
				}
				else
				{
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSourceRefTxt);
				}
			}
			else
			{
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSourceRefTxt);
			}

			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSubIndexSourceRefTxt);

			// since value can be number or string depending on item data type, consider value text for csv
			// firstly check if allowedValueList is present or not
			var valueOptions = parameterValue.Parameter.Option as IAllowedValueList;
			string value = null;
			string dValue = string.Empty;
			string valueText = null;
			string dValueText = string.Empty;
			var defaultValue = parameterValue.Parameter.DefaultValue;

			// With an allowed value list, Value holds Value.ToString() and the ValueNonNumeric
			// column holds ValueText, so both the number and its text are exported. Without the
			// list, ValueText goes into Value and the non-numeric column stays empty.
			if (valueOptions != null)
			{
				// at this point, value can be a number(which might also be an enum member) or bitfield.
				// first, parameter value ToString() method is called. If result is an empty string then ValueText is called
				// value can never be empty for a parameter that supports allowed value list
				// in case ToString() fails and ValueText is required then raw value is also included
				value = parameterValue.Value != null ? parameterValue.Value.ToString() : string.Empty;
				valueText = parameterValue.Value != null ? parameterValue.ValueText : string.Empty;
				// The factory preset is exported only for parameters that can be written and are
				// downloadable. In every other case the column is empty.
				if (defaultValue != null &&
					parameterValue.Parameter.Attributes.HasWriteAccess() &&
					parameterValue.Parameter.Attributes.IsDownloadable())
				{
					dValue = defaultValue.Value != null ? defaultValue.Value.ToString() : string.Empty;
					dValueText = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
				}
			}
			else
			{
				// Since we had digital input parameter for that valueText remains empty as Valuetext would give formatted value that can contain one/two/three digit after decimal
				// As we don't have allowed value list and valueTexts no use of valuetext.
				value = parameterValue.ValueText ?? string.Empty;
				valueText = string.Empty;
				if (defaultValue != null &&
					parameterValue.Parameter.Attributes.HasWriteAccess() &&
					parameterValue.Parameter.Attributes.IsDownloadable())
				{
					dValue = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
					dValueText = string.Empty;
				}
			}

			//  remove New line  from value field.
			value = AppendInDoubleQuotes(value);
			value = RemoveNewLine(value);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, value);
			
			var valueRawDecimal = parameterValue.GetFormattedDeviceValueText(NumberFormat.Decimal);
			valueRawDecimal = AppendInDoubleQuotes(valueRawDecimal);
			valueRawDecimal = RemoveNewLine(valueRawDecimal);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueRawDecimal);
			
			var valueRawHex = parameterValue.GetFormattedDeviceValueText(NumberFormat.Hex);
			valueRawHex = RemoveNewLine(valueRawHex);
			valueRawHex = AppendInDoubleQuotes(valueRawHex);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueRawHex);

			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, parameterType);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayNameOfParameter);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, unitDisplayText);

			// Min and Max values would be possible in case of linear values
			var linearOptions = parameterValue.Parameter.Option as ILinearValue;
			string min = null;
			string max = null;

			// Limits are written only for linear options, and they are not quoted. A limit text
			// containing the separator would split into two columns.
			if (linearOptions != null)
			{
				min = linearOptions.LowLimit.ValueText;
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, min);

				max = linearOptions.HighLimit.ValueText;
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, max);
			}
			else
			{
				min = string.Empty;
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, min);

				max = string.Empty;
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, max);
			}

			dValue = AppendInDoubleQuotes(dValue);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, dValue);
			// The bool is written with its .NET text, True or False, so the output does not depend
			// on culture.
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, cInhDependent);
			// Access is RW, R or W depending on the read and write attributes. With neither
			// attribute the field is empty but still followed by its separator.
			if (parameterValue.Parameter.Attributes.HasReadAccess() && parameterValue.Parameter.Attributes.HasWriteAccess())
			{
				csvFormatString.AppendFormat(@"{0}{1}", "RW", fileSeparator);
			}
			else if (parameterValue.Parameter.Attributes.HasReadAccess() && !parameterValue.Parameter.Attributes.HasWriteAccess())
			{
				csvFormatString.AppendFormat(@"{0}{1}", "R", fileSeparator);
			}
			else if (parameterValue.Parameter.Attributes.HasWriteAccess() && !parameterValue.Parameter.Attributes.HasReadAccess())
			{
				csvFormatString.AppendFormat(@"{0}{1}", "W", fileSeparator);
			}
			else
			{
				csvFormatString.AppendFormat(@"{0}", fileSeparator);
			}

			valueText = AppendInDoubleQuotes(valueText);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueText);

			dValueText = AppendInDoubleQuotes(dValueText);
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, dValueText);

			string displayParameter = AppendInDoubleQuotes(this.GetDisplayParameterText(parameterValue.Parameter));
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayParameter);

			string displayFactor = AppendInDoubleQuotes(this.GetDisplayFactorFromDescription(parameterValue.Parameter));
			// A separator follows the last field too, so each data row ends with a trailing
			// separator.
			csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayFactor);
		}

		/// <summary>
		///   Create CSV file line from parameter value details for referenced element.
		/// </summary>
		/// <param name="parameterValueRef"> Selected parameter reference information. </param>
		/// <param name="csvFormatString"> csv value being added.
		/// <para/>
		///   Contains:
		///   Value,
		///   RawValue,
		///   ParameterType,
		///   Text,
		///   Unit,
		///   Min,
		///   Max
		///   DefaultValue
		///   CInhDependent
		///   Access,
		///   ValueNonNumeric
		///   DefaultValueNonNumeric,
		///   DisplayParameter,
		///   DisplayFactor.
		/// </param>
		private void CreateValueRefLine(IParameterValue parameterValueRef, StringBuilder csvFormatString)
		{
			// A null reference value writes nothing. Device rows that have no counterpart on the
			// reference device end after the device columns.
			if (parameterValueRef != null)
			{
				string displayNameOfRefParameter = parameterValueRef.Parameter.DisplayName != null ? parameterValueRef.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
				string unitDisplayTextRef = parameterValueRef.Parameter.Unit != null ? parameterValueRef.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
				bool cInhDependentRef = parameterValueRef.Parameter.Attributes.IsCinhDependent();
				string parameterTypeRef = this.GetParameterType(parameterValueRef.Parameter);

				displayNameOfRefParameter = AppendInDoubleQuotes(displayNameOfRefParameter);
				unitDisplayTextRef = AppendInDoubleQuotes(unitDisplayTextRef);
				parameterTypeRef = AppendInDoubleQuotes(parameterTypeRef);

				// since value can be number or string depending on item data type, consider value text for csv
				// firstly check if allowedValueList is present or not
				var valueOptionsRef = parameterValueRef.Parameter.Option as IAllowedValueList;
				string valueRef = null;
				string dValueRef = string.Empty;
				string valueTextRef = null;
				string dValueTextRef = string.Empty;
				var defaultValue = parameterValueRef.Parameter.DefaultValue;

				if (valueOptionsRef != null)
				{
					// at this point, value can be a number(which might also be an enum member) or bitfield.
					// first, parameter value ToString() method is called. If result is an empty string then ValueText is called
					// value can never be empty for a parameter that supports allowed value list
					// in case ToString() fails and ValueText is required
					valueRef = parameterValueRef.Value != null ? parameterValueRef.Value.ToString() : string.Empty;
					valueTextRef = parameterValueRef.Value != null ? parameterValueRef.ValueText : string.Empty;
					if (defaultValue != null &&
					   parameterValueRef.Parameter.Attributes.HasWriteAccess() &&
					   parameterValueRef.Parameter.Attributes.IsDownloadable())
					{
					dValueRef = defaultValue.Value != null ? defaultValue.Value.ToString() : string.Empty;
					dValueTextRef = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
				}
				}
				else
				{
					// Since we had digital input parameter for that valueText remains empty as Valuetext would give formatted value that can contain one/two/three digit after decimal
					// As we don't have allowed value list and valueTexts no use of valuetext.
					valueRef = parameterValueRef.ValueText ?? string.Empty;
					valueTextRef = string.Empty;
					if (defaultValue != null &&
						parameterValueRef.Parameter.Attributes.HasWriteAccess() &&
						parameterValueRef.Parameter.Attributes.IsDownloadable())
					{
					dValueRef = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
					dValueTextRef = string.Empty;
				}
				}

				valueRef = AppendInDoubleQuotes(valueRef);
				valueRef = RemoveNewLine(valueRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueRef);

				var valueRawDecimalRef = parameterValueRef.GetFormattedDeviceValueText(NumberFormat.Decimal);
				valueRawDecimalRef = AppendInDoubleQuotes(valueRawDecimalRef);
				valueRawDecimalRef = RemoveNewLine(valueRawDecimalRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueRawDecimalRef);

				var valueRawHexRef = parameterValueRef.GetFormattedDeviceValueText(NumberFormat.Hex);
				valueRawHexRef = RemoveNewLine(valueRawHexRef);
				valueRawHexRef = AppendInDoubleQuotes(valueRawHexRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueRawHexRef);

				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, parameterTypeRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayNameOfRefParameter);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, unitDisplayTextRef);

				// Min and Max values would be possible in case of linear values
				var linearOptionsRef = parameterValueRef.Parameter.Option as ILinearValue;
				string minRef = null;
				string maxRef = null;

				if (linearOptionsRef != null)
				{
					minRef = linearOptionsRef.LowLimit.ValueText;
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, minRef);

					maxRef = linearOptionsRef.HighLimit.ValueText;
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, maxRef);
				}
				else
				{
					minRef = string.Empty;
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, minRef);

					maxRef = string.Empty;
					csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, maxRef);
				}

				dValueRef = AppendInDoubleQuotes(dValueRef);

				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, dValueRef);

				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, cInhDependentRef);
				if (parameterValueRef.Parameter.Attributes.HasReadAccess() && parameterValueRef.Parameter.Attributes.HasWriteAccess())
				{
					csvFormatString.AppendFormat(@"{0}{1}", "RW", fileSeparator);
				}
				else if (parameterValueRef.Parameter.Attributes.HasReadAccess() && !parameterValueRef.Parameter.Attributes.HasWriteAccess())
				{
					csvFormatString.AppendFormat(@"{0}{1}", "R", fileSeparator);
				}
				else if (parameterValueRef.Parameter.Attributes.HasWriteAccess() && !parameterValueRef.Parameter.Attributes.HasReadAccess())
				{
					csvFormatString.AppendFormat(@"{0}{1}", "W", fileSeparator);
				}
				else
				{
					csvFormatString.AppendFormat(@"{0}", fileSeparator);
				}

				valueTextRef = AppendInDoubleQuotes(valueTextRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, valueTextRef);

				dValueTextRef = AppendInDoubleQuotes(dValueTextRef);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, dValueTextRef);

				string displayParameterRef = AppendInDoubleQuotes(parameterValueRef?.Parameter != null ? this.GetDisplayParameterText(parameterValueRef.Parameter) : string.Empty);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayParameterRef);

				string displayFactorRef = AppendInDoubleQuotes(parameterValueRef?.Parameter != null ? this.GetDisplayFactorFromDescription(parameterValueRef.Parameter) : string.Empty);
				csvFormatString.AppendFormat(@"{1}{0}", fileSeparator, displayFactorRef);

			}
		}

		/// <summary>
		/// remove New line feed from value in case of multi lined lstring
		/// </summary>
		/// <param name="value">Value</param>
		/// <returns>new value with removed newline feed </returns>
		private string RemoveNewLine(string value)
		{
			// Only line feeds are removed; any carriage returns stay in the value. Null input is
			// not handled.
			if (value.Contains("\n"))
			{
				value = value.Replace("\n", "");
			}

			return value;
		}

		/// <summary>
		///   Writes ServiceParameterFile for csv file formater.
		/// </summary>
		/// <param name="paramInfo"> paramInfo object required to retrieve and export appropriate data. </param>
		/// <returns> Returns the csv file.</returns>
		public StreamWriter WriteServiceParameterFile(ParameterSetInfo paramInfo)
		{
			StreamWriter streamWriterObj = null;
			try
			{
				// WriteCSVFile handles its own IO and access errors and returns null. These catch
				// blocks only cover errors that escape it.
				streamWriterObj = this.WriteCSVFile(paramInfo);
			}
			catch (IOException e)
			{
				MessageBox.Show(Resources.DiskFullError, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.DiskFullError, e);
			}
			catch (UnauthorizedAccessException e)
			{
				MessageBox.Show(Resources.FilesWriteProtected, Resources.CsvExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.tracing.Exception(Resources.FilesWriteProtected, e);
			}

			return streamWriterObj;
		}

		/// <summary>
		///   WriteParameterData method writes the parameter data with collections.
		/// </summary>
		/// <param name="sortedValues"> SortedList object containing list of ParameterId and IParameterValue. </param>
		/// <param name="csvFormatValue"> All the parameter details in csv format, fine tuned and sent to appropriate methods to create lines appropriately in the csv.
		/// </param>
		/// <param name="isIndexList">Boolean value indicating List Index value.</param>
		public void WriteParameterData(SortedList<ParameterId, IParameterValue> sortedValues, StringBuilder csvFormatValue, bool isIndexList)
		{
			foreach (var parameterValue in sortedValues.Values)
			{
				int indexSubIndexSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.IndexOrCode);
				int subIndexSubCodeSource = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.SubIndexOrSubCode);
				string ssIndexSourceRefTxt = indexSubIndexSource.ToString(CultureInfo.InvariantCulture);
				string ssIndexSubIndexSourceRefTxt = subIndexSubCodeSource.ToString(CultureInfo.InvariantCulture);
				string displayNameOfParameter = parameterValue.Parameter.DisplayName != null ? parameterValue.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
				string unitDisplayText = parameterValue.Parameter.Unit != null ? parameterValue.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
				bool cInhDependent = parameterValue.Parameter.Attributes.IsCinhDependent();
				string parameterType = this.GetParameterType(parameterValue.Parameter);

				displayNameOfParameter = AppendInDoubleQuotes(displayNameOfParameter);
				unitDisplayText = AppendInDoubleQuotes(unitDisplayText);
				parameterType = AppendInDoubleQuotes(parameterType);

				// In the index group, a non-index parameter writes no first field and its row
				// starts one column early. The same happens in the index branch when the cast
				// fails.
				if (isIndexList || FormatUtil.IsIndexParameter(parameterValue))
				{
					var iParameter = parameterValue.Parameter as IIndexParameter;
					if (iParameter != null)
					{
						var indexHex = string.Format(CultureSettings.RegionalSettings, "0x{0:X4}", iParameter.Index);
						csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, indexHex);
					}
				}
				else
				{
					csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSourceRefTxt);
				}

				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, ssIndexSubIndexSourceRefTxt);

				// since value can be number or string depending on item data type, consider value text for csv
				// firstly check if allowedValueList is present or not
				var valueOptions = parameterValue.Parameter.Option as IAllowedValueList;
				string value = null;
				string dValue = string.Empty;
				string valueText = null;
				string dValueText = string.Empty;
				var defaultValue = parameterValue.Parameter.DefaultValue;

				if (valueOptions != null)
				{
					// at this point, value can be a number(which might also be an enum member) or bitfield.
					// first, parameter value ToString() method is called. If result is an empty string then ValueText is called
					// value can never be empty for a parameter that supports allowed value list
					// in case ToString() fails and ValueText is required then raw value is also included
					value = parameterValue.Value != null ? parameterValue.Value.ToString() : string.Empty;
					valueText = parameterValue.Value != null ? parameterValue.ValueText : string.Empty;
					if (defaultValue != null &&
						parameterValue.Parameter.Attributes.HasWriteAccess() &&
						parameterValue.Parameter.Attributes.IsDownloadable())
					{
						dValue = defaultValue.Value != null ? defaultValue.Value.ToString() : string.Empty;
						dValueText = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
					}
				}
				else
				{
					// Since we had digital input parameter for that valueText remains empty as Valuetext would give formatted value that can contain one/two/three digit after decimal
					// As we don't have allowed value list and valueTexts no use of valuetext.
					value = parameterValue.ValueText ?? string.Empty;
					valueText = string.Empty;
					if (defaultValue != null &&
						parameterValue.Parameter.Attributes.HasWriteAccess() &&
						parameterValue.Parameter.Attributes.IsDownloadable())
					{
						dValue = defaultValue.Value != null ? defaultValue.ValueText : string.Empty;
						dValueText = string.Empty;
					}
				}

				//  remove New line  from value field.
				value = AppendInDoubleQuotes(value);
				value = RemoveNewLine(value);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, value);
			
				var valueRawDecimal = parameterValue.GetFormattedDeviceValueText(NumberFormat.Decimal);
				valueRawDecimal = AppendInDoubleQuotes(valueRawDecimal);
				valueRawDecimal = RemoveNewLine(valueRawDecimal);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, valueRawDecimal);
				
				var valueRawHex = parameterValue.GetFormattedDeviceValueText(NumberFormat.Hex);
				valueRawHex = RemoveNewLine(valueRawHex);
				valueRawHex = AppendInDoubleQuotes(valueRawHex);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, valueRawHex);

				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, parameterType);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, displayNameOfParameter);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, unitDisplayText);

				// Min and Max values would be possible in case of linear values
				var linearOptions = parameterValue.Parameter.Option as ILinearValue;
				string min = null;
				string max = null;

				if (linearOptions != null)
				{
					min = linearOptions.LowLimit.ValueText;
					csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, min);

					max = linearOptions.HighLimit.ValueText;
					csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, max);
				}
				else
				{
					min = string.Empty;
					csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, min);

					max = string.Empty;
					csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, max);
				}

				dValue = AppendInDoubleQuotes(dValue);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, dValue);

				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, cInhDependent);
				if (parameterValue.Parameter.Attributes.HasReadAccess() && parameterValue.Parameter.Attributes.HasWriteAccess())
				{
					csvFormatValue.AppendFormat(@"{0}{1}", "RW", fileSeparator);
				}
				else if (parameterValue.Parameter.Attributes.HasReadAccess() && !parameterValue.Parameter.Attributes.HasWriteAccess())
				{
					csvFormatValue.AppendFormat(@"{0}{1}", "R", fileSeparator);
				}
				else if (parameterValue.Parameter.Attributes.HasWriteAccess() && !parameterValue.Parameter.Attributes.HasReadAccess())
				{
					csvFormatValue.AppendFormat(@"{0}{1}", "W", fileSeparator);
				}
				else
				{
					csvFormatValue.AppendFormat(@"{0}", fileSeparator);
				}

				valueText = AppendInDoubleQuotes(valueText);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, valueText);

				dValueText = AppendInDoubleQuotes(dValueText);
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, dValueText);

				string displayParameter = AppendInDoubleQuotes(this.GetDisplayParameterText(parameterValue.Parameter));
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, displayParameter);

				string displayFactor = AppendInDoubleQuotes(this.GetDisplayFactorFromDescription(parameterValue.Parameter));
				csvFormatValue.AppendFormat(@"{1}{0}", fileSeparator, displayFactor);
				// One line per parameter; WriteParameterData adds the line break itself, unlike
				// CreateValueLine.
				csvFormatValue.AppendLine();
			}
		}

		/// <summary>
		/// Get Display Factor from pdb file for a selected parameter.
		/// </summary>
		/// <param name="parameter">Instance of Parameter selected for display in the grid.</param>
		/// <returns>Display factor of the parameter in string format.</returns>
		private string GetDisplayFactorFromDescription(IParameter parameter)
		{
			if (parameter == null)
			{
				return string.Empty;
			}

			var parameterManger = SystemManager.GetService<IParameterManager>();
			var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
			if (parameterManger == null || lxdDescriptionManager == null)
			{
				return string.Empty;
			}

			// The display factor is read from the device description (LXD) that belongs to the
			// parameter's device. A missing service, description, object, code or subentry yields
			// an empty field.
			IDevice device = parameterManger.GetDevice(parameter);
			var lxd = lxdDescriptionManager.GetLxd(device);
			if (lxd == null || parameter.Id == null)
			{
				return string.Empty;
			}

			LXDDisplayFactor displayFactor = null;
			var indexId = parameter.Id as IndexId;
			if (indexId != null)
			{
				var objObject = lxd.ObjectList?.GetObject(indexId.Index);
				if (objObject != null)
				{
					// For record objects the factor is taken from the subentry that matches the
					// subindex or subcode. Other objects use their own factor.
					if (objObject.SubObjectRecord != null)
					{
						var subObjIndex = objObject.SubObjectRecord.GetRecordSubObject(indexId.SubIndex);
						if (subObjIndex != null)
							displayFactor = subObjIndex.GetDisplayFactor();
					}
					else
						displayFactor = objObject.GetDisplayFactor();
				}
			}
			else
			{
				var codeId = parameter.Id as CodeId;
				if (codeId != null)
				{
					var objCode = lxd.CodeList?.GetCode(codeId.Code);
					if (objCode != null)
					{
						if (objCode.SubCodeRecord != null)
						{
							var subCode = objCode.SubCodeRecord.GetSingleRecordSubCode(codeId.SubCode);

							if (subCode != null)
								displayFactor = subCode.GetDisplayFactor();
						}
						else
							displayFactor = objCode.GetDisplayFactor();
					}
				}
			}

			if (displayFactor == null)
			{
				return string.Empty;
			}

			// A 1/1 factor is written as an empty field, so only real scaling shows up in the
			// file.
			if (displayFactor.Numerator.Equals("1") && displayFactor.Denominator.Equals("1"))
			{
				return string.Empty;
			}

			// Both parts are parsed with the description's number format. They are then formatted
			// with the current thread culture, so 0.5/1 can appear as 0,5/1 under a comma-decimal
			// culture.
			double numerator = Convert.ToDouble(displayFactor.Numerator, LXD.NUMERICFORMATPROVIDER);
			double denominator = Convert.ToDouble(displayFactor.Denominator, LXD.NUMERICFORMATPROVIDER);
			//if denominator=0 then divide by zero exception
			if (denominator == 0)
			{
				return string.Empty;
			}

			// For example, numerator "1" and denominator "10" give the text "1/10" already wrapped
			// in quotes.
			return string.Format(@"""{0}/{1}""", numerator, denominator);
		}

		/// <summary>
		/// Get Display Parameter text for a selected parameter.
		/// </summary>
		/// <param name="parameter">Instance of Parameter selected for display in the grid.</param>
		/// <returns>Display Parameter text based on device work mode.</returns>
		private string GetDisplayParameterText(IParameter parameter)
		{
			var indexParameter = parameter as IIndexParameter;
			if (indexParameter != null)
			{
				// Only index parameters have a display code; every other parameter gets an empty
				// field.
				return indexParameter.DisplayCode ?? string.Empty;

			}

			return string.Empty;
		}

		#endregion
	}
}
