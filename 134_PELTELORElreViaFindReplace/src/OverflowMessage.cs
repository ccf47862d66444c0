/*
 * A placeholder message that MessageStorageWrapper adds to a category once BLOCK messages are
 * stored, standing in for the messages queued behind it. Activating its details handler calls
 * ExpandOverflowMessage, which removes this placeholder, moves a further batch of queued messages
 * into storage and, if any are still queued, adds a new OverflowMessage carrying that remaining
 * count.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Represents a message overflow.
	/// </summary>
	public class OverflowMessage : IMessage3
	{
		private IMessageCategory _category;
		/// <summary>
		/// Null when created by AddMessage; set to the queue count by ExpandOverflowMessage, and
		/// chooses the text format.
		/// </summary>
		private int? _remainingMessages;
		
		public OverflowMessage(IMessageCategory category)
		{
			_category = category;
		}
		
		public OverflowMessage(IMessageCategory category, int remainingMessages) 
			: this(category)
		{
			_remainingMessages = remainingMessages;
		}

		#region IMessage3 Members

		public MessageDetailsHandler DetailsHandler
		{
			get
			{
				// Expands the category captured at construction.
				return delegate (IMessage sender, Object e) { MessageStorageWrapper.ExpandOverflowMessage(_category); };
			}
		}

		public object DetailsHandlerData
		{
			get
			{
				return null;
			}
		}

		public Color FontColor
		{
			get
			{
				return Color.Blue;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return -1;
			}
		}

		#endregion
				
		#region IMessage2 Members

		public Guid ObjectGuid
		{
			get 
			{
				return Guid.Empty;
			}
		}

		public long Position
		{
			get
			{
				return -1;
			}
		}

		public short PositionOffset
		{
			get
			{
				return 0;
			}
		}

		public short Length
		{
			get
			{
				return 0;
			}
		}

		#endregion
		
		#region IMessage Members

		public string Text
		{
			get
			{
				// The first overflow shows OverflowText1 with BLOCK (1000); later ones show
				// OverflowText2 with the count still queued.
				if (_remainingMessages != null)
					return string.Format(Strings.OverflowText2, _remainingMessages.Value);
				else
					return string.Format(Strings.OverflowText1, MessageStorageWrapper.BLOCK);
			}
		}

		public Severity Severity
		{
			get
			{
				return Severity.OverflowMessages;
			}
		}
		
		#endregion
	}
}
