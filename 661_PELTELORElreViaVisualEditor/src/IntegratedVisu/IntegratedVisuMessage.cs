using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Implements a message for the Integrated Visu Runtime connection
    /// </summary>
    public class IntegratedVisuMessage : IMessage
    {
        private String _stMsg;
        private Severity _sev;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stMsg">The message text</param>
        /// <param name="sev">The message severity</param>
        public IntegratedVisuMessage(String stMsg, Severity sev)
        {
            // A null text is replaced by "<null>", so Text is never null.
            if (stMsg == null)
                stMsg = "<null>";
            _stMsg = stMsg;
            _sev = sev;
        }
        
        /// <summary>
        /// The project handle, always -1
        /// </summary>
        public Int32 ProjectHandle { get { return -1; } }
        /// <summary>
        /// The guid of the object, always empty because it's an in-memory object
        /// </summary>
        public Guid ObjectGuid { get { return Guid.Empty; }}
        /// <summary>
        /// The position, always 0
        /// </summary>
        public Int64 Position { get { return 0; } }
        /// <summary>
        /// The PositionOffset, always 0
        /// </summary>
        public Int16 PositionOffset { get { return 0; } }
        /// <summary>
        /// The length of the section end at the PositionOffset, always 0
        /// </summary>
        public Int16 Length { get { return 0; } }
        /// <summary>
        /// The message text
        /// </summary>
        public String Text { get { return _stMsg; } }
        /// <summary>
        /// The severity
        /// </summary>
        public Severity Severity { get { return _sev; } }
    }
}
