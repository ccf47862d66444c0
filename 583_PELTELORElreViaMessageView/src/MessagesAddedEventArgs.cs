using System;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Contains information about newly added messages.
	/// </summary>
	internal class MessagesAddedEventArgs : EventArgs
	{
		/// <summary>
		/// The second flag is set from the category being processed, not from checking each
		/// message.
		/// </summary>
		internal MessagesAddedEventArgs(bool countableMessageHasBeenAdded, bool onlyPrecompileMessagesHasBeenAdded)
		{
			this.CountableMessageHasBeenAdded = countableMessageHasBeenAdded;
			this.OnlyPrecompileMessagesHasBeenAdded = onlyPrecompileMessagesHasBeenAdded;
		}

		/// <summary>
		/// Gets a value whether an error, warning or information message has been added.
		/// </summary>
		internal bool CountableMessageHasBeenAdded { get; private set; }

		/// <summary>
		/// Gets a value wether only messages of the precompile message category have been added.
		/// </summary>
		internal bool OnlyPrecompileMessagesHasBeenAdded { get; private set; }
	}
}
