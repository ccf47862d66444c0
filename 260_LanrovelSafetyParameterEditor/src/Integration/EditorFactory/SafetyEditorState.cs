using System.Diagnostics;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// What the host keeps of an editor between two sessions: the selected parameter group and the
    /// download password's timer and hash.
    /// </summary>
    public class SafetyEditorState
    {
        public object SelectedParameterGroup { get; set; }

        public Stopwatch DownloadPasswordStopWatch { get; set; }

        public PasswordHashValue DownloadPasswordHash { get; set; }
    }

    /// <summary>
    /// The hash of a download password as the host stores it.
    /// </summary>
    public class PasswordHashValue
    {
        public PasswordHashValue(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; }
    }
}
