using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// This class represents a message and its type, so that the message view can process added and removed messages.
	/// </summary>
	internal class QueuedMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QueuedMessage"/> class.
		/// </summary>
		/// <param name="msgType">Type of the MSG.</param>
		/// <param name="message">The message.</param>
		public QueuedMessage(QueuedMessageTypes msgType, IMessage message)
		{
			// The message is not checked; a null message would fail the assertions in the model.
			MsgType = msgType;
			Message = message;
		}

		/// <summary>
		/// Initializes a queued add message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns>An instance of <see cref="QueuedMessage"/>.</returns>
		public static QueuedMessage CreateAdd(IMessage message)
		{
			return new QueuedMessage(QueuedMessageTypes.Add, message);
		}

		/// <summary>
		/// Initializes a queued remove message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns>An instance of <see cref="QueuedMessage"/>.</returns>
		public static QueuedMessage CreateRemove(IMessage message)
		{
			// Removal is matched by reference, so the message passed here must be the same
			// instance that was added.
			return new QueuedMessage(QueuedMessageTypes.Remove, message);
		}

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		public QueuedMessageTypes MsgType { get; }

		/// <summary>
		/// Gets the message.
		/// </summary>
		public IMessage Message { get; }
	}
}
