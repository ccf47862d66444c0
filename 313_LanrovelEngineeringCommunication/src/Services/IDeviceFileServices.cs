namespace Lanrovel.Engineering.Communication.Contracts.Services
{
  using System;
  using Lanrovel.Engineering.Communication.Contracts.Model;
  using Lanrovel.Engineering.Infrastructure.ProgressNotification;

  /// <summary>
  /// A service for operations with files on a device.
  /// </summary>
  [Service]
  public interface IDeviceFileServices
  {
    /// <summary>
    /// Reads the specified files from the connection.
    /// </summary>
    /// <param name="connection">The connection to read from.</param>
    /// <param name="path">The path to the file to read from the device.</param>
    /// <param name="progress">An object for progress notifications.</param>
    /// <returns>A result value-containing the read data.</returns>
    IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress);

    /// <summary>
    /// Gets the length of the specified file.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="path">The path to the file.</param>
    /// <returns>A result value-containing the file length.</returns>
    IResult<uint> GetFileSize(IConnection connection, string path);

    /// <summary>
    /// Writes the specified file to the connection.
    /// </summary>
    /// <param name="connection">The connection to write to.</param>
    /// <param name="path">The path to the file to write there.</param>
    /// <param name="content">The data of the file to write to the device.</param>
    /// <param name="progress">An object for progress notifications.</param>
    /// <returns>A success or error result.</returns>
    IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress);

    /// <summary>
    /// Deletes the specified file on the connection.
    /// </summary>
    /// <param name="connection">The connection to delete the file on.</param>
    /// <param name="path">The path to the file to delete.</param>
    /// <returns>A success or error result.</returns>
    IResult DeleteFile(IConnection connection, string path);

    /// <summary>
    /// Determines whether the specified file exists on the connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="path">The path to the file to check.</param>
    /// <returns>The result of the operation.</returns>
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
    /// Deletes the specified directory on the connection.
    /// </summary>
    /// <param name="connection">The connection to delete the directory on.</param>
    /// <param name="path">The path to the directory to delete.</param>
    /// <returns>A success or error result.</returns>
    IResult DeleteDirectory(IConnection connection, string path);

    /// <summary>
    /// Gets the size of the specified directory.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <param name="path">The path to the directory to calculate the size of.</param>
    /// <returns>A result object with DirectorySize and FreeSpace in bytes.</returns>
    DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path);
  }
}
