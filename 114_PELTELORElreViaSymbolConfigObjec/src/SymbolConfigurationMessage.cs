/*
 * Defines the persisted messages that the symbol configuration reports, in three layers. The base
 * type stores text and severity and answers every location query with a fixed neutral value. The
 * next layer adds the GUID of the object concerned, and the last adds project handle, position,
 * offset and length. Each field is serialized under a fixed name, with the storage version of the
 * type that introduced it, and is not copied on duplication. The public parameterless constructors
 * serve deserialization, which fills the readonly fields.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	#region SymbolConfigurationMessage

	[TypeGuid("{CAD0ACEB-BA9C-4375-BBC0-014711D3B1F2}")]
	[StorageVersion("3.3.0.0")]
	public class SymbolConfigurationMessage : GenericObject2, IMessage
	{
		[DefaultSerialization("Message")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly string _stMsg;

		[DefaultSerialization("Severity")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly Severity _severity;

		/// <summary>
		/// Constructor used by deserialization, do not use from your code. 
		/// </summary>
		public SymbolConfigurationMessage()
		{
		}

		/// <summary>
		/// Severity defaults to Error. The asserts check for a null text or an undefined Severity
		/// only in debug builds; release builds store whatever is given.
		/// </summary>
		internal SymbolConfigurationMessage(string stMsg, Severity severity = Severity.Error)
		{
			System.Diagnostics.Debug.Assert(stMsg != null, "null message!");
			System.Diagnostics.Debug.Assert(Enum.IsDefined(typeof(Severity), severity));

			this._stMsg = stMsg;
			this._severity = severity;
		}

		#region IMessage Members

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.ProjectHandle"/>
		/// </summary>
		public virtual int ProjectHandle
		{
			get
			{
				// Without location data the message reports project handle 0, an empty object
				// GUID, position 0 and length 0.
				return 0;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.ObjectGuid"/>
		/// </summary>
		public virtual Guid ObjectGuid
		{
			get
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Position"/>
		/// </summary>
		public virtual long Position
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.PositionOffset"/>
		/// </summary>
		public virtual short PositionOffset
		{
			get
			{
				// The offset is -1 while the other location values are 0, and
				// SymbolConfigurationMessageWithObjectGuid inherits this -1.
				return -1;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Length"/>
		/// </summary>
		public virtual short Length
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Text"/>
		/// </summary>
		public string Text
		{
			get
			{
				return _stMsg;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Severity"/>
		/// </summary>
		public Severity Severity
		{
			get
			{
				return _severity;
			}
		}
		#endregion
	}

	/// <summary>
	/// Adds only the object GUID; project handle, position, offset and length still come from the
	/// base type's defaults.
	/// </summary>
	[TypeGuid("{c855afe0-02e8-44f5-95ec-b5d69636f40f}")]
	[StorageVersion("3.5.6.0")]
	public class SymbolConfigurationMessageWithObjectGuid : SymbolConfigurationMessage
	{
		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly Guid _objectGuid;

		/// <summary>
		/// Constructor used by deserialization, do not use from your code. 
		/// </summary>
		public SymbolConfigurationMessageWithObjectGuid()
		{
		}

		internal SymbolConfigurationMessageWithObjectGuid(string stMsg, Guid objectGuid, Severity severity)
			: base(stMsg, severity)
		{
			this._objectGuid = objectGuid;
		}

		#region IMessage Members
		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.ObjectGuid"/>
		/// </summary>
		public override Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}
		#endregion
	}

	/// <summary>
	/// Final layer carrying a full source location; it overrides each location property of its base
	/// types to return the stored values.
	/// </summary>
	[TypeGuid("{06a86b66-ea05-41c0-91fc-6441924f08c3}")]
	[StorageVersion("3.5.6.0")]
	public sealed class SymbolConfigurationMessageWithPosition : SymbolConfigurationMessageWithObjectGuid
	{
		[DefaultSerialization("Length")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly short _length;

		[DefaultSerialization("Position")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly long _position;

		[DefaultSerialization("PositionOffset")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly short _positionOffset;

		[DefaultSerialization("ProjectHandle")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		internal readonly int _nProjectHandle;

		/// <summary>
		/// Constructor used by deserialization, do not use from your code. 
		/// </summary>
		public SymbolConfigurationMessageWithPosition()
		{
		}

		/// <summary>
		/// positionLength is stored as the message length; all values are kept as given, with no
		/// range checks.
		/// </summary>
		internal SymbolConfigurationMessageWithPosition(string stMsg, Guid objectGuid, int projectHandle, long position, short positionOffset, short positionLength, Severity severity)
			: base(stMsg, objectGuid, severity)
		{
			this._nProjectHandle = projectHandle;
			this._position = position;
			this._positionOffset = positionOffset;
			this._length = positionLength;
		}

		/// <summary>
		/// Takes GUID, project handle, position, offset and length from an existing source
		/// position, so position must not be null, since the base constructor call already reads
		/// it.
		/// </summary>
		internal SymbolConfigurationMessageWithPosition(string stMsg, ISourcePosition position, Severity severity)
			: base(stMsg, position.ObjectGuid, severity)
		{
			this._nProjectHandle = position.ProjectHandle;
			this._position = position.Position;
			this._positionOffset = position.PositionOffset;
			this._length = position.Length;
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.ProjectHandle"/>
		/// </summary>
		public override int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Position"/>
		/// </summary>
		public override long Position
		{
			get
			{
				return _position;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.PositionOffset"/>
		/// </summary>
		public override short PositionOffset
		{
			get
			{
				return _positionOffset;
			}
		}

		/// <summary>
		/// <see cref="P:PELTELOR.ElreVia.Core.Messages.IMessage.Length"/>
		/// </summary>
		public override short Length
		{
			get
			{
				return _length;
			}
		}
	}
	#endregion
}
