/*
 * Records, for one task ID, whether a variable is read and/or written there. Read and Write can be
 * set later to merge further accesses.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
#pragma warning disable 1591

    public class TaskDeployment
    {
        private bool _bRead, _bWrite;
        private byte _byTaskId = 0xff;

        public TaskDeployment(byte byTaskId, bool bRead, bool bWrite)
        {
            _byTaskId = byTaskId;

            _bRead = bRead;
            _bWrite = bWrite;
        }

        public byte TaskId => _byTaskId;

        public bool Read
        {
            get
            {
                return _bRead;
            }
            set
            {
                _bRead = value;
            }
        }

        public bool Write
        {
            get
            {
                return _bWrite;
            }
            set
            {
                _bWrite = value;
            }
        }

        /// <summary>
        /// Returns "rw", "r" or "w", or an empty string when neither flag is set.
        /// </summary>
        internal string GetStringRepresentation()
        {
            if (Read && Write)
            {
                return "rw";
            }
            else if (Read)
            {
                return "r";
            }
            else if (Write)
            {
                return "w";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
