using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// Position description for a single style entry.
    /// </summary>
    internal class SingleStyleEntryMsgPosition : IValidationMsgPosition
    {
        #region construction
        /// <summary>
        /// Creates new position for a single style entry.
        /// </summary>
        /// <param name="entryId"></param>
        public SingleStyleEntryMsgPosition(long entryId)
        {
            // Entries are referred to by id, so the position stays valid when the entry is
            // renamed.
            _entryId = entryId;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Optional errorneus entry Id
        /// </summary>
        public long EntryId
        {
            get { return _entryId; }
        }
        #endregion

        #region fields
        private long _entryId;
        #endregion
    }
    #region position structs for different cases

    /// <summary>
    /// Entries are refered by Id and not be name. Advantage is that we do not have to rediscover the entries of the 
    /// control structure (name might have changed). To create many messages, use aggregation of messages if possible
    /// and use e.g. <see cref="SingleStyleEntryMsgPosition"/>.
    /// The only downside is that in the hierarchical view we have performance issues with controls having thousands of entries.
    /// </summary>
    internal class SeveralStyleEntriesMsgPosition : IValidationMsgPosition
    {

        #region construction
        /// <summary>
        /// Creates new position instance of multiple invalid entries.
        /// </summary>
        /// <param name="entryIds"></param>
        public SeveralStyleEntriesMsgPosition(System.Collections.Generic.IEnumerable<long> entryIds)
        {
            // The sequence is kept by reference, not copied. A lazily evaluated sequence is
            // evaluated again on each enumeration of EntryIds and reflects later changes to its
            // source.
            _entryIds = entryIds;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Return entries causing problems by Id.
        /// </summary>
        public IEnumerable<long> EntryIds
        {
            get { return _entryIds; }
        }
        #endregion

        #region fields
        private IEnumerable<long> _entryIds;   
        #endregion
    }
    #endregion

    #region validation messages
    /// <summary>
    /// General purpose message to indicate invalid model states
    /// </summary>
    internal class ValidationMessage
    {
        #region construction
        /// <summary>
        /// Creates new validation message.
        /// </summary>
        /// <param name="msg">message describing the validation problem</param>
        /// <param name="position">optional parameter giving the invalid model position</param>
        public ValidationMessage(string msg, IValidationMsgPosition position)
        {
            // The message is required. The position may be null when the problem has no specific
            // location.
            if (msg == null)
            {
                throw new System.ArgumentNullException("msg");
            }
            _message = msg;
            _position = position;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Message describing the validation problem.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }
        #endregion

        #region fields
        private string _message;
        private IValidationMsgPosition _position;
        #endregion

    }
    #endregion
}
