using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Implements the interface <see cref="PELTELOR.ElreVia.Core.Messages.IMessage"/>.
	/// </summary>
    internal sealed class TaskConfigMessage: IMessage
    {
        private int _iProjectHandle;
		private Guid _objectGuid = Guid.Empty;
		private long _lPosition;
		private short _sPositionOffset;
		/// <summary>
		/// No constructor argument sets this, so Length stays 0 until a caller assigns it.
		/// </summary>
		private short _sLength;
		private string _stText;
		private Severity _severity;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskConfigMessage"/> class.
		/// </summary>
		/// <param name="obj">Object in whose context the message should be displayed.
		/// This may be <c>null</c>.</param>
		/// <param name="stText">Text of the message.</param>
		/// <param name="severity">Severity of the message.</param>
		/// <param name="lPosition">Position of the message inside the text or -1 if invalid.</param>
		/// <param name="sOffset">Offset of the error position.</param>
		internal TaskConfigMessage(IObject obj, string stText, Severity severity, long lPosition, short sOffset)
        {
			_stText = stText;
			_severity = severity;

			// With no object or no meta object, the project handle stays 0 and ObjectGuid stays
			// Guid.Empty. The message is then tied to no object.
			if (obj != null && obj.MetaObject != null)
			{
				_iProjectHandle = obj.MetaObject.ProjectHandle;
				_objectGuid = obj.MetaObject.ObjectGuid;
			}

			// A position of -1 marks the position as invalid.
			_lPosition = lPosition;
			_sPositionOffset = sOffset;
        }

        #region IMessage Members

        public int ProjectHandle
		{
			get { return _iProjectHandle; }
			set { _iProjectHandle = value; }
		}

        public Guid ObjectGuid
		{
			get { return _objectGuid; }
			set { _objectGuid = value; }
        }

        public long Position
		{
			get { return _lPosition;  }
			set { _lPosition = value; }
		}

        public short PositionOffset
		{
			get { return _sPositionOffset;  }
			set { _sPositionOffset = value; }
		}

        public short Length
		{
			get { return _sLength; }
			set { _sLength = value; }
		}

        public string Text
		{
			get { return _stText; }
			set { _stText = value; }
		}

        public Severity Severity
		{
			get { return _severity; }
			set { _severity = value; }
        }

        #endregion
	}

	/// <summary>
	/// Implements <see cref="PELTELOR.ElreVia.Core.Messages.IMessageCategory"/>.
	/// </summary>
	[TypeGuid("{8C2A9198-2E15-4FC5-854E-7F266790EDE0}")]
	sealed class TaskConfigMessageCategory : IMessageCategory
	{
		/// <summary>
		/// Gets a reference to <see cref="TaskConfigMessageCategory"/>.
		/// </summary>
		internal static TaskConfigMessageCategory Instance
		{
			// The single instance is created on first access and returned on every later access.
			// The private constructor keeps other code from making more instances.
			get
			{
				if (_instance == null)
				{
					_instance = new TaskConfigMessageCategory();
				}
				return _instance;
			}
		}

		private TaskConfigMessageCategory()
		{
		}

		#region IMessageCategory Members

		/// <summary>
		/// Gets the Text of the Category.
		/// </summary>
		public string Text
		{
			// The text is read from the resource manager on each access rather than cached.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MessageCategory_Text"); }
		}

		/// <summary>
		/// Gets the Icon of the Category.
		/// </summary>
		public Icon Icon
		{
			// The icon is looked up by this full resource name against this type on each access.
			// Renaming the icon resource breaks the lookup.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigObject.TaskConfigObjectSmallIcon.ico"); }
		}

		#endregion

		private static TaskConfigMessageCategory _instance;
	}
}
