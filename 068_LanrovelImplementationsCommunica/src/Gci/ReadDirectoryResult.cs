namespace Lanrovel.Implementations.Communication.Gci
{
	/// <summary>
	/// Encapsulates two results (DIR and EOM) of the ReadDir protocol invokation.
	/// </summary>
	internal class ReadDirectoryResult
	{
		/// <summary>
		/// Gets the directory handle.
		/// </summary>
		/// <value>
		/// The directory handle.
		/// </value>
		public uint DirectoryHandle { get; }

		/// <summary>
		/// Gets the directory name and information
		/// </summary>
		/// <value>
		/// The name of the directory.
		/// </value>
		public string DirectoryLine { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadDirectoryResult"/> class.
		/// </summary>
		/// <param name="directoryHandle">The directory handle.</param>
		/// <param name="directoryLine">The directory name.</param>
		public ReadDirectoryResult(uint directoryHandle, string directoryLine)
		{
			this.DirectoryHandle = directoryHandle;
			this.DirectoryLine = directoryLine;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadDirectoryResult"/> class.
		/// </summary>
		/// <param name="directoryLine">The directory name.</param>
		public ReadDirectoryResult(string directoryLine)
		{
			this.DirectoryLine = directoryLine;
		}
	}
}
