using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Manages the message storage and prevents it from being overflowed by Find/Replace messages.
	/// </summary> 
	/// <remarks>
	/// This class manages access to the message storage for all categories supporting
	/// the overflow mechanism. It is only supposed to be called on the GUI thread and does not
	/// allow multithreaded access. 
	/// </remarks>
	static class MessageStorageWrapper
	{
		// This dictionary maps message category GUIDs to the number of messages
		// in storage (without the overflow message)
		private static Dictionary<Guid, int> s_messagesInStorage = new Dictionary<Guid, int>();

		// This dictionary is only here for performance reasons: querying the message storage
		// proved to be quite time-consuming, so there is an additional queue containing
		// messages which exceed the buffer length.
		// Unfortunately, IMessageStorage provides no method to remove messages under a Predicate.
		// In case it will provide such a method (or if we find a way to implement it efficiently
		// ourselves), this dictionary will become obsolete. It will then
		// be possible to remove messages by their GUIDs.
		private static Dictionary<Guid, Queue<IMessage>> s_queuedMessages = new Dictionary<Guid, Queue<IMessage>>();

		// This dictionary contains references to the overflow messages.
		private static Dictionary<Guid, OverflowMessage> s_overflowMessages = new Dictionary<Guid, OverflowMessage>();

		/// <summary>
		/// Number of messages shown per category before further messages are held back in the
		/// queue, and the batch size revealed per expansion.
		/// </summary>
		public const int BLOCK = 1000;
		
		/// <summary>
		/// Removes the category from storage and drops all bookkeeping for it, so the next
		/// AddMessage starts again from zero with no overflow entry.
		/// </summary>
		public static void ClearMessages(IMessageCategory category)
		{
			APEnvironment.MessageStorage.RemoveCategory(category);
			Guid categoryGuid = category.ToGuid();
			s_messagesInStorage.Remove(category.ToGuid());
			s_queuedMessages.Remove(categoryGuid);
			s_overflowMessages.Remove(categoryGuid);
		}

		public static void AddMessage(IMessageCategory category, IMessage message, bool forceNoQueue = false)
		{
			Guid categoryGuid = category.ToGuid(); 
			PrepareDataStructures(categoryGuid);

			// forceNoQueue bypasses the limit, so the count can exceed BLOCK; later non-forced
			// messages then always go to the queue.
			if (s_messagesInStorage[categoryGuid] < BLOCK || forceNoQueue)
			{
				APEnvironment.MessageStorage.AddMessage(category, message);
				s_messagesInStorage[categoryGuid]++;
				return;
			}
			s_queuedMessages[categoryGuid].Enqueue(message);
			// Only one overflow entry is added per category; further held-back messages just grow
			// the queue behind it.
			if (s_overflowMessages[categoryGuid] == null)
			{
				var overflowMessage = new OverflowMessage(category);
				s_overflowMessages[categoryGuid] = overflowMessage;
				APEnvironment.MessageStorage.AddMessage(category, overflowMessage);
			}
		}

		/// <summary>
		/// Reveals the next batch of held-back messages, then re-adds an overflow entry if more
		/// remain.
		/// </summary>
		public static void ExpandOverflowMessage(IMessageCategory category)
		{
			Guid categoryGuid = category.ToGuid(); 
			PrepareDataStructures(categoryGuid);

			APEnvironment.MessageStorage.RemoveMessages(category, msg => msg is OverflowMessage);
			s_overflowMessages.Remove(categoryGuid);

			// The occurrences summary is taken out and appended again after the batch, so it stays
			// the last message in the category.
			var searchResultsOccurrences = APEnvironment.MessageStorage.GetMessages(category).OfType<FindResultsOccurrencesMessage>().LastOrDefault();
			APEnvironment.MessageStorage.RemoveMessages(category, msg => msg is FindResultsOccurrencesMessage);

			int totalMs = 0;
			while (s_queuedMessages[categoryGuid].Any())
			{
				// The check runs before adding, so a batch holds BLOCK + 1 messages: with 2500
				// queued, 1001 are shown and the new entry reports 1499 remaining.
				if (totalMs > BLOCK)
				{
					var overflowMessage = new OverflowMessage(category, s_queuedMessages[categoryGuid].Count);
					s_overflowMessages[categoryGuid] = overflowMessage;
					APEnvironment.MessageStorage.AddMessage(category, overflowMessage);
					break;
				}

				var msg = s_queuedMessages[categoryGuid].Dequeue();
				APEnvironment.MessageStorage.AddMessage(category, msg);
				s_messagesInStorage[categoryGuid]++;
				totalMs++;
			}
			if (searchResultsOccurrences != null)
				APEnvironment.MessageStorage.AddMessage(category, searchResultsOccurrences);
		}

		/// <summary>
		/// Ensures all three dictionaries have an entry, so the indexers used afterwards never
		/// throw for a new category.
		/// </summary>
		private static void PrepareDataStructures(Guid categoryGuid)
		{
			if (!s_messagesInStorage.ContainsKey(categoryGuid))
			{
				s_messagesInStorage[categoryGuid] = 0; 
			}
			if (!s_queuedMessages.ContainsKey(categoryGuid))
			{
				s_queuedMessages[categoryGuid] = new Queue<IMessage>();
			}
			if (!s_overflowMessages.ContainsKey(categoryGuid))
			{
				s_overflowMessages[categoryGuid] = null;
			}
		}
		
		/// <summary>
		/// Moves messages one message category downwards (the messages in the destination category are lost).
		/// If the length of the category array would be increased, we could use it to track older search results.
		/// </summary>
		public static void AdvanceRingBuffer(FindResultsMessageCategory[] categories)
		{
			// Runs from the front, so categories[i] is copied into categories[i-1] before being
			// overwritten itself; the last category keeps its messages.
			for (var i = 1; i < categories.Length; i++)
			{
				ClearMessages(categories[i-1]);
				categories[i-1].SearchParamDesc = categories[i].SearchParamDesc;
				// The overflow entry is skipped because AddMessage below creates a new one for the
				// destination if needed.
				var messages = APEnvironment.MessageStorage.GetMessages(categories[i]).Where(m => !(m is OverflowMessage));
				foreach (var message in messages)
				{
					// Already visible messages stay visible even beyond BLOCK.
					AddMessage(categories[i-1], message, true);
				}
				Queue<IMessage> queuedMessages;
				// The source queue is enumerated without being emptied; queued messages pass
				// through AddMessage, so they are held back again in the destination.
				s_queuedMessages.TryGetValue(categories[i].ToGuid(), out queuedMessages);
				if (queuedMessages != null)
				{
					foreach (var queuedMessage in queuedMessages)
					{
						AddMessage(categories[i - 1], queuedMessage, false);
					}
				}
			}
		}

		private static Guid ToGuid(this IMessageCategory category)
		{
			return TypeGuidAttribute.FromObject(category).Guid;
		}
	}
}
