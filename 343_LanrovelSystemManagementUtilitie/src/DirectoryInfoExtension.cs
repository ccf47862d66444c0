using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Lanrovel.SystemManagement.Utilities
{
	/// <summary>
	/// Contains extension methods for <see cref="DirectoryInfo"/>.
	/// </summary>
	public static class DirectoryInfoExtension
	{
		/// <summary>
		/// Combines this <paramref name="directoryInfo"/> and a <paramref name="path"/> together.
		/// </summary>
		/// <param name="directoryInfo">The directoryInfo to extend.</param>
		/// <param name="path">The path to be appended to <paramref name="directoryInfo"/>.</param>
		/// <returns>A new <see cref="DirectoryInfo"/> instance representing the result.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", 
			MessageId = 
			"0")] [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static DirectoryInfo Combine(this DirectoryInfo directoryInfo, string path)
		{
			// Path.Combine returns path unchanged when it is rooted, so an absolute path replaces
			// the directory rather than being appended under it.
			return new DirectoryInfo(Path.Combine(directoryInfo.FullName, path));
		}

		/// <summary>
		/// Combines this directoryInfo and a fileName together.
		/// </summary>
		/// <param name="directoryInfo">The directoryInfo to extend.</param>
		/// <param name="fileName">The path to be appended to the directoryInfo.</param>
		/// <returns>A new FileInfo instance representing the result.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", 
			MessageId = 
			"0")] [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static FileInfo AddFileName(this DirectoryInfo directoryInfo, string fileName)
		{
			// As with Combine, a rooted fileName discards the directory; the file need not exist,
			// since FileInfo only describes the path.
			return new FileInfo(Path.Combine(directoryInfo.FullName, fileName));
		}
	}
}
