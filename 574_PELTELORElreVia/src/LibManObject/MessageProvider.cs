using System.Diagnostics;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// A message used for UI rendering.
	/// </summary>
    [DebuggerDisplay("{Message}")]
    class MessageProvider
    {
        /// <summary>
        /// Path stays null when no path is given.
        /// </summary>
        internal MessageProvider(string stMessage)
		{
			Message = stMessage;
		}

        internal MessageProvider(string stMessage, string stPath)
            : this(stMessage)
		{
            Path = stPath;
		}

        /// <summary>
        ///  The actual text that should be displayed to the user.
        /// </summary>
        internal string Message { get; }

        /// <summary>
        ///  The path of the item the message relates to.
        /// </summary>
        internal string Path { get; }
	}
}
