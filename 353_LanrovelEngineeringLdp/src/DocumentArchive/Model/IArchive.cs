/*
 * Contract for an open archive: its properties, plus named parts that can be created, added from a
 * file, looked up, listed and removed, and Close.
 */
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Engineering.Ldp.DocumentArchive.Model;
public interface IArchive
{
    IArchiveProperties Properties { get; }

    void Close();

    IArchivePart CreatePart(string documentName);

    IArchivePart AddPart(string documentName, FileInfo file);

    IArchivePart GetPart(string documentName);

    bool PartExists(string documentName);

    ICollection<IArchivePart> Parts { get; }

	void RemovePart(string documentName);
}
