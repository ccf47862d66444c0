using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsSelectFileNameLoadNewBaseModel : System.EventArgs
    {
        public enum State
        {
            Ok,
            Cancel,
            Error
        }

        /// <summary>
        /// Read FileName only when the state is Ok.
        /// </summary>
        public State FileNameSelectState { get; set; }

        public string FileName { get; set; }
    }
}
