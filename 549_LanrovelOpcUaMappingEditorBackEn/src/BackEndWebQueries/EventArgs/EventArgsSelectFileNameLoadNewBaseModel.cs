using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsSelectFileNameLoadNewBaseModel : System.EventArgs
    {
        public enum State
        {
            Ok,
            Cancel,
            Error,
            // The names the back end (550) uses: no one handles the selection, a file was chosen.
            FileSelectDialogNotHandled,
            SuccessfulInserted = Ok,
            // The names the mapping editor plug-in (626) sets.
            successful = Ok,
            canceled = Cancel,
            notSuccessful = Error
        }

        /// <summary>
        /// Read FileName only when the state is Ok.
        /// </summary>
        public State FileNameSelectState { get; set; }

        public string FileName { get; set; }
    }
}
