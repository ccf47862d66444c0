namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;
  using Lanrovel.Engineering.Infrastructure.ProgressNotification;

  /// <summary>
  /// Provides methods to read and write files to or from a device.
  /// </summary>
  public interface IDeviceFileServicesAdapter
  {
    /// <summary>
    /// Reads the file.
    /// </summary>
    /// <param name="connection">The physical device to read the file from.</param>
    /// <param name="path">The file path.</param>
    /// <param name="progress">An optional handler for progress notifications.</param>
    /// <returns>A result object.</returns>
    IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress);

    /// <summary>
    /// Gets the length of the specified file.
    /// </summary>
    /// <param name="connection">The physical device to get the file size from.</param>
    /// <param name="path">The file path.</param>
    /// <returns>A result object containing the file size.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> must not be <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException">The argument <paramref name="path"/> must not be <c>null</c>.</exception>
    IResult<uint> GetFileSize(IConnection connection, string path);

    /// <summary>
    /// Write the specified file.
    /// </summary>
    /// <param name="connection">The physical device to write to.</param>
    /// <param name="path">The file path.</param>
    /// <param name="content">The content of the file.</param>
    /// <param name="progress">An optional handler for progress notifications.</param>
    /// <returns>A result object.</returns>
    IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress);

    /// <summary>
    /// Deletes the specified file.
    /// </summary>
    /// <param name="connection">The physical device to delete from.</param>
    /// <param name="path">The file path.</param>
    /// <returns>A result info object.</returns>
    IResult DeleteFile(IConnection connection, string path);

    /// <summary>
    /// Determines whether the file exists under specified path.
    /// </summary>
    /// <param name="connection">The physical device.</param>
    /// <param name="path">The file path.</param>
    /// <returns>A result info object.</returns>
    IResult<bool> FileExists(IConnection connection, string path);

    /// <summary>
    /// Changes the current directory.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <param name="directoryName">The directory path.</param>
    /// <returns>A result.</returns>
    IResult ChangeCurrentDirectory(IConnection connection, string directoryName);

    /// <summary>
    /// Lists the current directory.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <returns>A result object with the directory content (as a JSON array string).</returns>
    IResult<string> ReadDirectory(IConnection connection);

    /// <summary>
    /// Deletes the specified directory, including its content.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <param name="path">The path to the directory to delete.</param>
    /// <returns>A result.</returns>
    IResult DeleteDirectory(IConnection connection, string path);

    /// <summary>
    /// Gets the size of the specified directory.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <param name="path">The path to the directory to calculate the size of.</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> must not be <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException">The argument <paramref name="path"/> must not be <c>null</c>.</exception>
    /// <returns>A DirectorySizeInfoResult object.</returns>
    DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path);
  }
}
