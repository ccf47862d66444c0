using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// An error a constraint check found: its severity, text and source position in the object it was found in (the
	/// object's message guid pragma, project and guid). Stored with the checker cache. Written from its callers.
	/// </summary>
	[TypeGuid("{9E3B6C52-1F47-4D8A-B0C3-6A2E5D7F8146}")]
	[StorageVersion("3.4.0.0")]
	public class VisualError : GenericObject2
	{
		[DefaultSerialization("Severity")]
		[StorageVersion("3.4.0.0")]
		VisualErrorSeverity _severity;

		[DefaultSerialization("Message")]
		[StorageVersion("3.4.0.0")]
		string _stMessage;

		[DefaultSerialization("Position")]
		[StorageVersion("3.4.0.0")]
		long _lPosition;

		[DefaultSerialization("MessageGuidPragma")]
		[StorageVersion("3.4.0.0")]
		string _stMessageGuidPragma;

		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.4.0.0")]
		Guid _gdObject;

		int _nProjectHandle;

		public VisualError()
		{
		}

		public VisualError(VisualErrorSeverity severity, string stMessage, long lPosition, string stMessageGuidPragma, int nProjectHandle, Guid gdObject)
		{
			_severity = severity;
			_stMessage = stMessage;
			_lPosition = lPosition;
			_stMessageGuidPragma = stMessageGuidPragma;
			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;
		}

		public VisualErrorSeverity Severity { get { return _severity; } }

		public string Message { get { return _stMessage; } }

		public long Position { get { return _lPosition; } }

		public string MessageGuidPragma { get { return _stMessageGuidPragma; } }

		public int ProjectHandle { get { return _nProjectHandle; } }

		public Guid ObjectGuid { get { return _gdObject; } }

		/// <summary>The error as a compile pragma at its position ("{p pos}{error 'text' show_compile}").</summary>
		internal string ToPragma()
		{
			string stKind;
			switch (_severity)
			{
				case VisualErrorSeverity.FatalError:
				case VisualErrorSeverity.Error:
					stKind = "error";
					break;
				case VisualErrorSeverity.Warning:
					stKind = "warning";
					break;
				default:
					stKind = "info";
					break;
			}
			// a text must not contain "'"
			return string.Format("{0}{{p {1}}}{{{2} '{3}' show_compile}}", _stMessageGuidPragma, _lPosition, stKind,
				(_stMessage ?? string.Empty).Replace('\'', '"'));
		}
	}
}
