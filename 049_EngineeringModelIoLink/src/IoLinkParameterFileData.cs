namespace Engineering.Model.IoLink
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using Iodd.Abstractions;

	/// <summary>
	/// Data (parameter values plus connected information) that is contained in an IoLinkParameterFile that can be read from or written to the device.
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Region for properties.")]
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Must be used in derived classes.")]
	public class IoLinkParameterFileData
	{
		/// <summary>
		/// Holds the device name translations.
		/// Key is language ID (e.g. 'en'), value is the device name.
		/// </summary>
		private readonly Dictionary<string, string> deviceNameTranslations = new Dictionary<string, string>();

		/// <summary>
		/// Parameter objects.
		/// </summary>
		private readonly List<IoLinkParameterValue> myParameterValues;

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterFileData" /> class.
		/// </summary>
		/// <param name="format">
		/// The file format (normally the file extension).
		/// </param>
		public IoLinkParameterFileData(string format)
		{
			this.Format = format;
			this.myParameterValues = new List<IoLinkParameterValue>();
		}

		/// <summary>
		/// Gets the Vendor name.
		/// </summary>
		public string Vendor { get; private set; }

		/// <summary>
		/// Gets the Vendor ID.
		/// </summary>
		public uint VendorId { get; private set; }

		/// <summary>
		/// Gets the Device ID.
		/// </summary>
		public uint DeviceId { get; private set; }

		/// <summary>
		/// Gets the Profile Revision.
		/// </summary>
		public IoddIdentifier.ProfileRevision ProfileRevision { get; private set; }

		/// <summary>
		/// Gets the format.
		/// </summary>
		/// <value>
		/// The format.
		/// </value>
		public string Format { get; }

		/// <summary>
		/// Initializes the Vendor ID, Device ID, Profile Revision and Vendor Name.
		/// </summary>
		/// <param name="vendorId">The vendor id.</param>
		/// <param name="deviceId">The device id.</param>
		/// <param name="profileRevision">The profile revision.</param>
		/// <param name="vendorName">Name of the vendor.</param>
		public void SetIoLinkIdentificationData(uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision profileRevision, string vendorName)
		{
			this.VendorId = vendorId;
			this.DeviceId = deviceId;
			this.ProfileRevision = profileRevision;
			this.Vendor = vendorName;
		}

		/// <summary>
		/// Adds the parameter value.
		/// </summary>
		/// <param name="parameterValue">Parameter value.</param>
		public void AddParameterValue(IoLinkParameterValue parameterValue)
		{
			this.myParameterValues.Add(parameterValue);
		}

		/// <summary>
		/// Adds a device name translation for a language ID.
		/// Makes this information queryable by language ID by
		/// collecting all the information in a dictionary.
		/// </summary>
		/// <param name="languageId">Language ID (e.g. 'en').</param>
		/// <param name="deviceName">Translated device name.</param>
		public void AddDeviceNameTranslation(string languageId, string deviceName)
		{
			// Uses the indexer, so a repeated language ID replaces the earlier name instead of
			// throwing.
			this.deviceNameTranslations[languageId] = deviceName;
		}

		/// <summary>
		/// Returns the device name.
		/// </summary>
		/// <param name="languageId">Language ID (e.g. 'en').</param>
		/// <returns>
		/// The device name.
		/// </returns>
		public string GetDeviceName(string languageId)
		{
			// With no translations at all an empty string is returned, never null.
			if (this.deviceNameTranslations == null || this.deviceNameTranslations.Count == 0)
			{
				return string.Empty;
			}

			// An unknown language falls back to the first entry in enumeration order, which
			// Dictionary does not guarantee to be insertion order.
			if (!this.deviceNameTranslations.TryGetValue(languageId, out var translatedDeviceName))
			{
				return this.deviceNameTranslations.First().Value;
			}

			return translatedDeviceName;
		}

		/// <summary>
		/// Gets a list of parameter values that can be written or read from device.
		/// </summary>
		/// <value>
		/// The parameter values.
		/// </value>
		public ReadOnlyCollection<IoLinkParameterValue> ParameterValues => this.myParameterValues.AsReadOnly();

		/// <summary>
		/// File extension of this file type.
		/// </summary>
		public static string IoLinkParameterValueSetFileExtension = ".IolParValSet";
	}
}
