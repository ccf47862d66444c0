/*
 * Contract for one file inside an archive: its name, size and timestamps, read and write streams,
 * and export to a folder.
 */
using System;
using System.IO;

namespace Lanrovel.Engineering.Ldp.DocumentArchive.Model;
public interface IArchiveFile
{
    string Name { get; }

    Stream OpenWrite();

    Stream OpenRead();

    void Export(DirectoryInfo destination);

    long Size { get; }

    DateTime CreationDateTime { get; }

    DateTime LastWriteDateTime { get; }

    string FullName { get; }
}
