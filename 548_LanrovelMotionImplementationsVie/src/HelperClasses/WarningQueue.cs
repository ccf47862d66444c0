using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Handles a queue of error, warnings and information messages.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class WarningQueue
    {
        #region Fields
        #region Private fields
        /// <summary>
        /// Holds message ids in arrival order, while listInfo holds the text for each id. Both are
        /// changed together under sync so they hold the same ids.
        /// </summary>
        private LinkedList<string> list = new LinkedList<string>();
        private Dictionary<string, string> listInfo = new Dictionary<string, string>();
        private object sync = new object();
        #endregion
        #endregion

        #region Properties
        #region Public properties
        #region Interface
        /// <summary>
        /// Gets the count of the queue
        /// </summary>
        public int Count
        {
            get
            {
                lock (sync)
                {
                    return list.Count;
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Methods
        #region Public methods
        #region Interface
        /// <summary>
        /// Inserts a message.
        /// </summary>
        public void Enqueue(string messageId, string messageText)
        {
            // An id that is already queued is ignored, so its first text is kept. messageId must
            // not be null, because the dictionary rejects null keys.
            if (!list.Contains(messageId))
            {
                lock (sync)
                {
                    // Add the ID to linked list
                    list.AddLast(messageId);
                    // Add the message to the Dictionary
                    listInfo.Add(messageId, messageText);
                }
            }
        }

        /// <summary>
        /// Returns the oldest message.
        /// </summary>
        public string Dequeue()
        {
            lock (sync)
            {
                // The queue must not be empty, since First is null then; callers check Count
                // first.
                string messageId = list.First.Value;
                // Remove the ID from the linked list
                list.RemoveFirst();

                string messageText = listInfo[messageId];
                listInfo.Remove(messageId);
                return messageText;
            }
        }

        /// <summary>
        /// Removes the message based on its id.
        /// </summary>
        public void Remove(string messageId)
        {
            lock (sync)
            {
                if (list.Contains(messageId))
                {
                    // LinkedList.Remove scans from the front, so removal cost grows with queue
                    // length.
                    list.Remove(messageId);
                    listInfo.Remove(messageId);
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
