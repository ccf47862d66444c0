/*
 * Provides the safety editor's pin and object-list checks and the data objects those checks
 * report. SafetyPinUtil is the public entry point. Each of its methods converts incoming byte
 * arrays out of the target format with PinUtilTargetDownload, then hands them to EditorPinUtil.
 * GetDownloadPinState also converts its produced app info back into the target format. ObjectEntry
 * is an immutable record with value equality, and the compare entries pair current values, each
 * carrying its own change flag, with base values kept as plain strings. CRCs are stored as hex
 * text from EditorPinUtil.ConvertCrcToHex, or as an empty string when absent.
 */
namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Engine;
	using PELTELOR.ElreVia.Core.Application;
	using PELTELOR.ElreVia.Controls;

	/// <summary>
	/// Application-level exception that carries only an optional message and no extra data.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	public class PinUtilException : System.ApplicationException
	{
		public PinUtilException() : base()
		{
		}

		/// <param name="stMessage">zugehoerige Meldung</param>
		public PinUtilException(string stMessage) : base(stMessage)
		{
		}
	}

	/// <summary>
	/// Pairs a read-only content object with a mutable change flag, and keeps that flag to one of
	/// exactly four enum values.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	abstract class AbstractDataWithChangeFlags
	{
		/// <summary>
		/// The only mutable state in this class; both the constructor and the Changed setter
		/// validate it before storing.
		/// </summary>
		private ChangeFlags _fChanged;

		private readonly object _data;

		/// <param name="data">geaenderte Daten</param>
		/// <param name="fChanged">aenderungs-Flags</param>
		internal AbstractDataWithChangeFlags(object data, ChangeFlags fChanged)
		{
			// Validation runs before any field is assigned, so an invalid flag throws and no
			// half-built object exists; the exception names the parameter "fChanged".
			CheckIfChangeFlagsInEnum(fChanged, "fChanged");
			_data = data;
			_fChanged = fChanged;
		}

		/// <summary>
		/// Inhaltverwaltung
		/// </summary>
		internal object Content
		{
			get { return _data; }
		}

		/// <summary>
		/// aenderungsverwaltung
		/// </summary>
		internal ChangeFlags Changed
		{
			get { return _fChanged; }
			// An invalid value throws before assignment, so the previous flag is kept.
			set
			{
				CheckIfChangeFlagsInEnum(value, "value");
				_fChanged = value;
			}
		}

		public override string ToString()
		{
			// Null content gives an empty string, so a UIntWithChangeFlags built from a null
			// UInt32 prints "" while one built from 5 prints "5".
			return _data == null ? string.Empty : _data.ToString();
		}

		/// <summary>
		/// Accepts only None, Added, Changed or Deleted; any other value, such as a bitwise
		/// combination or an out-of-range cast integer, throws ArgumentOutOfRangeException carrying
		/// the given parameter name.
		/// </summary>
		private void CheckIfChangeFlagsInEnum(ChangeFlags cf, string stParameterName)
		{
			if (cf != ChangeFlags.None &&
				cf != ChangeFlags.Added &&
				cf != ChangeFlags.Changed &&
				cf != ChangeFlags.Deleted)
			{
				throw new System.ArgumentOutOfRangeException(stParameterName);
			}
		}
	}

	/// <summary>
	/// String content with a flag that starts at None; the content may be null, in which case
	/// ToString yields an empty string.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	class StringWithChangeFlags : AbstractDataWithChangeFlags
	{ 
		internal StringWithChangeFlags (string stContent)
			: base (stContent, ChangeFlags.None)
		{
			// empty
		}
	}

	/// <summary>
	/// Holds a nullable UInt32 as boxed content with the flag starting at None; a null value makes
	/// ToString return an empty string.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	class UIntWithChangeFlags : AbstractDataWithChangeFlags
	{
		internal UIntWithChangeFlags(System.Nullable<UInt32> uContent)
			: base(uContent, ChangeFlags.None)
		{
			// empty
		}
	}

	/// <summary>
	/// Immutable description of one object, used for value comparison; all five values are fixed at
	/// construction.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	sealed class ObjectEntry : IObjectEntry
	{
		/// <param name="stName">objektnamen</param>
		/// <param name="stDomain">zugehoeriger Domain</param>
		/// <param name="stType">objekttypen</param>
		/// <param name="stVersion">objektversion</param>
		/// <param name="uContentCrc">objekt-CRC</param>
		internal ObjectEntry(string stName, string stDomain, string stType, string stVersion,
							 UInt32 uContentCrc)
		{
			_stName = stName;
			_stDomain = stDomain;
			_stType = stType;
			_stVersion = stVersion;
			_uContentCrc = uContentCrc;
		}

		/// <summary>
		/// Compares the CRC, Name, Version and Type but not Domain, so two entries that differ only
		/// in domain count as equal; string fields use ordinal, case-sensitive == comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			ObjectEntry other = obj as ObjectEntry;
			return other != null &&
				   other.ContentCrc == ContentCrc &&
				   other.Name == Name &&
				   other.Version == Version &&
				   other.Type == Type;
		}

		/// <summary>
		/// Gibt einen HashCode für den aktuellen <see cref="T:System.Object"/> zurück.
		/// </summary>
		/// <returns>
		/// Ein Hashcode für den aktuellen <see cref="T:System.Object"/>.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// XORs the hashes of the same four fields that Equals uses, with null strings
			// contributing 0, so equal entries always hash equally; Domain is left out here as
			// well, to stay consistent with Equals.
			return (ContentCrc.GetHashCode() ^
					(Name == null ? 0 : Name.GetHashCode()) ^
					(Version == null ? 0 : Version.GetHashCode()) ^
					(Type == null ? 0 : Type.GetHashCode()));
		}

		private readonly string _stName;
		public string Name
		{
			get { return _stName; }
		}

		private readonly string _stDomain;
		public string Domain
		{
			get { return _stDomain; }
		}

		private readonly string _stType;
		public string Type
		{
			get { return _stType; }
		}

		private readonly string _stVersion;
		public string Version
		{
			get { return _stVersion; }
		}

		private readonly UInt32 _uContentCrc;
		public UInt32 ContentCrc
		{
			get { return _uContentCrc; }
		}
	}

	/// <summary>
	/// One row of a pin comparison. The current name, revision, CRC and last change are each
	/// wrapped with their own change flag, starting at None, and the matching base values are plain
	/// read-only strings.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	class PinCompareEntry : IPinCompareEntry
	{
		/// <param name="stName">Name der Anwendung</param>
		/// <param name="stRevision">Version der Anwendung</param>
		/// <param name="uCrc">Crc-Wert der Anwendung</param>
		/// <param name="stValueLastChange">letze Aenderung derAnwendung</param>
		/// <param name="stNameBase">Basis-Name der Anwendung</param>
		/// <param name="stRevisionBase">Basis-Version der Anwendung</param>
		/// <param name="uCrcBase">Basis-Crc-Wert der Anwendung</param>
		/// <param name="stValueLastChangeBase">letze Aenderung derAnwendung</param>
		internal PinCompareEntry(string stName, string stRevision, System.Nullable<UInt32> uCrc, string stValueLastChange,
								 string stNameBase, string stRevisionBase, System.Nullable<UInt32> uCrcBase, string stValueLastChangeBase)
		{
			// Each current value gets a separate flag object, so a caller can mark fields one at a
			// time through Changed.
			_scfName = new StringWithChangeFlags(stName);
			_scfRevision = new StringWithChangeFlags(stRevision);
			// A null CRC becomes an empty string rather than null, so the wrapped content and its
			// ToString always hold text.
			_scfCrc = new StringWithChangeFlags(
				uCrc.HasValue ? EditorPinUtil.ConvertCrcToHex(uCrc.Value) : string.Empty);
			_scfValueLastChange = new StringWithChangeFlags(stValueLastChange);
			_stNameBase = stNameBase;
			_stRevisionBase = stRevisionBase;
			// The base CRC is stored already formatted as hex, or as empty, in the same form as
			// the current CRC, so the two can be compared as strings.
			_stCrcBase = uCrcBase.HasValue ?
				EditorPinUtil.ConvertCrcToHex(uCrcBase.Value) : string.Empty;
			_stValueLastChangeBase = stValueLastChangeBase;
		}

		private readonly StringWithChangeFlags _scfName;

		/// <summary>
		/// Anwendungsname-Verwaltung
		/// </summary>
		public StringWithChangeFlags Name
		{
			get { return _scfName; }
		}

		private readonly StringWithChangeFlags _scfRevision;

		/// <summary>
		/// Anwendungsversion-Verwaltung
		/// </summary>
		public StringWithChangeFlags Revision
		{
			get { return _scfRevision; }
		}

		private readonly StringWithChangeFlags _scfCrc;

		/// <summary>
		/// Anwendungs-Crc-Verwaltung
		/// </summary>
		public StringWithChangeFlags Crc
		{
			get { return _scfCrc; }
		}

		private readonly StringWithChangeFlags _scfValueLastChange;

		/// <summary>
		/// Anwendungsletztode letzte Aenderung-Verwaltung
		/// </summary>
		public StringWithChangeFlags ValueLastChange
		{
			get { return _scfValueLastChange; }
		}

		private readonly string _stNameBase;

		/// <summary>
		/// Anwendungsbasename-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string NameBase
		{
			get { return _stNameBase; }
		}

		private readonly string _stRevisionBase;

		/// <summary>
		/// Anwendungsbaseversion-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string RevisionBase
		{
			get { return _stRevisionBase; }
		}

		private readonly string _stCrcBase;

		/// <summary>
		/// Anwendungsbasecrc-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string CrcBase
		{
			get { return _stCrcBase; }
		}

		private readonly string _stValueLastChangeBase;

		/// <summary>
		/// Anwendungsbasis letzte Aenderung-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueLastChangeBase
		{
			get { return _stValueLastChangeBase; }
		}
	}

	/// <summary>
	/// One row of an object comparison. The name, domain and type exist only on the current side;
	/// only the version and the CRC have base counterparts.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	class ObjectCompareEntry : IObjectCompareEntry
	{
		/// <param name="stName">objektnamen</param>
		/// <param name="stDomain">objektdomain</param>
		/// <param name="stType">objekttypen</param>
		/// <param name="stVersion">objektversion</param>
		/// <param name="uContentCrc">objekt-CRC</param>
		/// <param name="stVersionBase">Basis objektversion</param>
		/// <param name="uContentCrcBase">Basis objekt-CRC</param>
		internal ObjectCompareEntry(string stName, string stDomain, string stType, string stVersion,
									System.Nullable<UInt32> uContentCrc,
									string stVersionBase, System.Nullable<UInt32> uContentCrcBase)
		{
			_scfName = new StringWithChangeFlags(stName);
			_scfDomain = new StringWithChangeFlags(stDomain);
			_scfType = new StringWithChangeFlags(stType);
			_scfVersion = new StringWithChangeFlags(stVersion);
			// A missing current CRC is stored as an empty string, the same rule PinCompareEntry
			// uses.
			_scfContentCrc = new StringWithChangeFlags(
			uContentCrc.HasValue ? EditorPinUtil.ConvertCrcToHex(uContentCrc.Value) : string.Empty);
			_stVersionBase = stVersionBase;
			// The base CRC is formatted to hex the same way, so the current and base CRC strings
			// are directly comparable.
			_stContentCrcBase = uContentCrcBase.HasValue ?
				EditorPinUtil.ConvertCrcToHex(uContentCrcBase.Value) : string.Empty;
		}

		private readonly StringWithChangeFlags _scfName;

		/// <summary>
		/// Objekt Name-Verwaltung
		/// </summary>
		public StringWithChangeFlags Name
		{
			get { return _scfName; }
		}

		private readonly StringWithChangeFlags _scfDomain;

		/// <summary>
		/// Objekt Domain-Verwaltung
		/// </summary>
		public StringWithChangeFlags Domain
		{
			get { return _scfDomain; }
		}

		private readonly StringWithChangeFlags _scfType;

		/// <summary>
		/// Objektytp-Verwaltung
		/// </summary>
		public StringWithChangeFlags Type
		{
			get { return _scfType; }
		}

		private readonly StringWithChangeFlags _scfVersion;

		/// <summary>
		/// Objektversion-Verwaltung
		/// </summary>
		public StringWithChangeFlags Version
		{
			get { return _scfVersion; }
		}

		private readonly StringWithChangeFlags _scfContentCrc;

		/// <summary>
		/// Crc-Verwaltung
		/// </summary>        
		public StringWithChangeFlags ContentCrc
		{
			get { return _scfContentCrc; }
		}

		private readonly string _stVersionBase;

		/// <summary>
		/// Objektversion-Verwaltung
		/// </summary>
		public string VersionBase
		{
			get { return _stVersionBase; }
		}

		private readonly string _stContentCrcBase;

		/// <summary>
		/// Basis-Crc-Verwaltung
		/// </summary>        
		public string ContentCrcBase
		{
			get { return _stContentCrcBase; }
		}
	}

	/// <summary>
	/// Label/value pairs for display. Each Label property reads a PinUtil_Res resource string on
	/// every get, and each Value starts as an empty string and can be set only inside the assembly.
	/// </summary>
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	class AppInfo : IAppInfo
	{
		/// <summary>
		/// A fresh instance shows every label with an empty value until the internal setters fill
		/// the values in.
		/// </summary>
		internal AppInfo()
		{
		}

		/// <summary>
		/// Anwendungsnamenlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelAppName
		{
			get { return PinUtil_Res.BootAppInfoName; }
		}

		/// <summary>
		/// Starts as string.Empty rather than null; the internal setter stores whatever it is given
		/// without a check.
		/// </summary>
		private string _stValueAppName = string.Empty;

		/// <summary>
		/// Anwendungsnamenwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueAppName
		{
			get { return _stValueAppName; }
			internal set { _stValueAppName = value; }
		}

		/// <summary>
		/// Anwendungskommentarlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelAppComment
		{
			get { return PinUtil_Res.BootAppInfoComment; }
		}

		private string _stValueAppComment = string.Empty;

		/// <summary>
		/// Anwendungskommentarwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueAppComment
		{
			get { return _stValueAppComment; }
			internal set { _stValueAppComment = value; }
		}

		/// <summary>
		/// Anwendungsversionlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelExecVersion
		{
			get { return PinUtil_Res.BootAppInfoExecVersion; }
		}

		private string _stValueExecVersion = string.Empty;

		/// <summary>
		/// Anwendungsversionwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueExecVersion
		{
			get { return _stValueExecVersion; }
			internal set { _stValueExecVersion = value; }
		}

		/// <summary>
		/// Anwendungsdownloaddatumlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelDownloadDate
		{
			get { return PinUtil_Res.BootAppInfoDLDate; }
		}

		private string _stValueDownloadDate = string.Empty;

		/// <summary>
		/// Anwendungsdownloaddatumwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueDownloadDate
		{
			get { return _stValueDownloadDate; }
			internal set { _stValueDownloadDate = value; }
		}

		/// <summary>
		/// Anwendungsnamenlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelPinName
		{
			get { return PinUtil_Res.PinInfoLabelName; }
		}

		private string _stValuePinName = string.Empty;

		/// <summary>
		/// Anwendungsnamenwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValuePinName
		{
			get { return _stValuePinName; }
			internal set { _stValuePinName = value; }
		}

		/// <summary>
		/// Anwendungsrevisionlabel-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelPinRevision
		{
			get { return PinUtil_Res.PinInfoLabelRev; }
		}

		private string _stValuePinRevision = string.Empty;

		/// <summary>
		/// Anwendungsversionwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValuePinRevision
		{
			get { return _stValuePinRevision; }
			internal set { _stValuePinRevision = value; }
		}

		/// <summary>
		/// Anwendungs-CRC-Labelverwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelPinCrc
		{
			get { return PinUtil_Res.PinInfoLabelCrc; }
		}

		private string _stValuePinCrc = string.Empty;

		/// <summary>
		/// Anwendung-CRC-Wertverwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValuePinCrc
		{
			get { return _stValuePinCrc; }
			internal set { _stValuePinCrc = value; }
		}

		/// <summary>
		/// Anwendung letzte Aenderung-Labelverwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string LabelLastChange
		{
			get { return PinUtil_Res.PinInfoLabelLastChange; }
		}

		private string _stValueLastChange = string.Empty;

		/// <summary>
		/// Anwendungsdaetumwert-Verwaltung
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1819")]
		public string ValueLastChange
		{
			get { return _stValueLastChange; }
			internal set { _stValueLastChange = value; }
		}
	}

	/// <summary>
	/// Stateless facade: each method only converts its arguments and results between the target
	/// format and the internal format, then delegates to EditorPinUtil.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{4C18A431-4B02-4E4A-8CCA-6BF8861FAB5F}")]
	[PELTELOR.ElreVia.Safety.ConditionalActivateMessagesAttribute("AP.Safety")]
	public class SafetyPinUtil : ISafetyPinUtil
	{
		public SafetyPinUtil()
		{
		}

		/// <param name="listProject">zu ueberpreufender Objekt-Liste</param>
		/// <param name="listTarget">Vergleich-Objekt-Liste</param>
		/// <returns>True oder False</returns>
		public bool CompareObjectLists(byte[] listProject, byte[] listTarget)
		{
			// Objektlisten in den neuen internen Compliance-Objektlisteformat konvertieren
			byte[] objectListProject =
				PinUtilTargetDownload.FromTargetFormat(listProject, "listProject");
			// The project list goes through strict FromTargetFormat, while the target list uses
			// the compatibility variant; the string argument passes the name of the argument being
			// converted.
			byte[] objectListTarget =
				PinUtilTargetDownload.FromTargetFormatWithCompatibility(listTarget, "listTarget");
			// The result is exactly what EditorPinUtil returns for the two converted lists.
			return EditorPinUtil.CompareObjectLists(objectListProject, objectListTarget);
		}

		/// <param name="pinProject">Projekt-Pin-Informationen</param>
		/// <param name="appSource">Source-Anwendung</param>
		/// <param name="appAux">AUX-Anwendung</param>
		/// <param name="stPinInfo">Pin-Informationen</param>
		/// <param name="appInfo">Anwendung-Informationen</param>
		/// <returns>True oder False</returns>
		public bool GetDownloadPinState(byte[] pinProject, byte[] appSource, byte[] appAux, out string stPinInfo, out byte[] appInfo)
		{
			// pinProject and appAux are converted from the target format, while appSource is
			// passed through unchanged; both out values are first set by EditorPinUtil.
			bool isOk = EditorPinUtil.GetDownloadPinState(PinUtilTargetDownload.FromTargetFormat(pinProject, "pinProject"),
				appSource, PinUtilTargetDownload.FromTargetFormat(appAux, "appAux"), out stPinInfo, out appInfo);
			// This runs after the call, so the caller receives appInfo in the target format while
			// stPinInfo comes back as EditorPinUtil produced it.
			appInfo = PinUtilTargetDownload.ToTargetFormat(appInfo);
			return isOk;
		}

		/// <param name="appSource">Source-Anwendung</param>
		/// <param name="appAux">AUX-Anwendung</param>
		/// <param name="objectList">Objektliste</param>
		/// <returns>True oder False</returns>
		public bool GetDownloadProjectState(byte[] appSource, byte[] appAux, byte[] objectList)
		{
			// As in GetDownloadPinState, appSource goes through raw and only appAux and objectList
			// are converted.
			return EditorPinUtil.GetDownloadProjectState(appSource,
				PinUtilTargetDownload.FromTargetFormat(appAux, "appAux"),
				PinUtilTargetDownload.FromTargetFormat(objectList, "objectList"));
		}
		
		
		/// <param name="appInfo">Anwendung-Informationen</param>
		/// <param name="obj">Anwendungsobjekt</param>
		public void GetAppInfoTexts(byte[] appInfo, out IAppInfo obj)
		{
			// Uses the compatibility conversion, as for the target list in CompareObjectLists,
			// before EditorPinUtil fills the IAppInfo object.
			EditorPinUtil.GetAppInfoTexts(PinUtilTargetDownload.FromTargetFormatWithCompatibility(appInfo, "appInfo"), out obj);
		}
    }    
}
