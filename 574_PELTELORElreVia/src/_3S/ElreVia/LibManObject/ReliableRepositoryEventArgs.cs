using System;
using System.IO;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// This args class is holding an information about an event, that a reliable library repository is
    /// about to be changed including information about the library repository.
    /// </summary>
    public class ReliableRepositoryEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are set only by the internal constructor and cannot change afterwards.
        /// </summary>
        internal string Path { get; }
        internal string DisplayName { get; }

        internal ReliableRepositoryEventArgs(string path, string displayName)
        {
            Path = path;
            DisplayName = displayName;
        }
    }
}
