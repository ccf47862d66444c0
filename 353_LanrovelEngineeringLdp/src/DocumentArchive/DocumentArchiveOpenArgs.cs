/*
 * Event data for opening an archive: a fixed flag saying an alternate folder exists, and a
 * settable choice to use it.
 */
using System;

namespace Lanrovel.Engineering.Ldp.DocumentArchive;

public class DocumentArchiveOpenArgs : EventArgs
{
    public DocumentArchiveOpenArgs(bool hasAlternateFolder, bool useAlternateFolder)
    {
        this.HasAlternateFolder = hasAlternateFolder;
        this.UseAlternateFolder = useAlternateFolder;
    }

    public bool HasAlternateFolder { get; private set; }

    public bool UseAlternateFolder { get; set; }
}
