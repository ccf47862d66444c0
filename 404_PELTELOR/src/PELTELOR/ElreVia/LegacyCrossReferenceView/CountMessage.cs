using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// A filler message that holds the number of found cross references.
	/// </summary>
	public class CountMessage : IMessage
	{
		#region Non static values
		private int _nCount;
		private string _stIdentifier = string.Empty;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="nCount">The number of crossrefs in this cross reference report</param>
		public CountMessage(int nCount, string stIdentifier)
		{
			this._nCount = nCount;
			this._stIdentifier = stIdentifier;
		}
		#endregion

		#region IMessage Members

		/// <summary>
		/// Not supported.
		/// </summary>
		public int ProjectHandle
		{
			// This message is not tied to any project or position: the handle is -1, the guid is
			// empty and the offsets are zero, so there is nothing to jump to.
			get	{ return -1; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public Guid ObjectGuid
		{
			get	{ return Guid.Empty; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public long Position
		{
			get	{ return 0; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public short PositionOffset
		{
			get	{ return 0; }
		}

		/// <summary>
		/// Not supported
		/// </summary>
		/// <remarks>
		/// For messages not connected to any position this property returns zero.
		/// </remarks>
		public short Length
		{
			get	{ return 0; }
		}

		/// <summary>
		/// A message text.
		/// </summary>
		public string Text
		{
			// The count is format argument 0 and the identifier is argument 1 of the localized
			// text.
			get	{ return string.Format(CrossReferenceView.I18N("CrossRefsFound"), this._nCount, this._stIdentifier); }
		}

		/// <summary>
		/// Indicates wether the message refers to an error, warning, or is just an information.
		/// </summary>
		public Severity Severity
		{
			get	{ return Severity.CustomSeverity; }
		}

		#endregion
	}
}
