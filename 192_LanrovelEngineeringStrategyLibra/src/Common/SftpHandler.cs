/*
 * Static helpers that query, create and empty a folder on an SFTP server through an already
 * connected Xceed SFtpSession, plus one that disconnects the session's SSH client. Each folder
 * method returns false when the session is null or disconnected or the path is empty. It then sets
 * the session timeout and climbs from the session's starting folder to the root. It resolves
 * storePath against the root's full name, so paths are absolute from the server root, not from the
 * current folder.
 */
using System.IO;
using System.Linq;
using Xceed.FileSystem;
using Xceed.SSH.Client;

namespace Lanrovel.Engineering.StrategyLibrary.Common
{
public class SftpHandler
{
    public static int LastError { get; internal set; } = 0;

    /// <summary>
    /// Each null or disconnected stage returns without effect, so a second call, or a call on a
    /// session never opened, does nothing.
    /// </summary>
    public static void CloseSession(SFtpSession sftpSession)
    {
        if (sftpSession == null) return;

        if (sftpSession.SshClient == null) return;

        if (!sftpSession.SshClient.Connected) return;

        sftpSession.SshClient.Disconnect();
    }

    public static bool FolderExists(SFtpSession sftpSession, string storePath, int timeout)
    {
        if ((sftpSession == null) || !sftpSession.Connected) return false;
        if (string.IsNullOrEmpty(storePath)) return false;

        // The timeout is written onto the shared session object, so it stays in effect for later
        // operations on that session.
        sftpSession.Timeout = timeout;

        AbstractFolder rootFolder = new SFtpFolder(sftpSession);

        while (!rootFolder.IsRoot)
        {
            rootFolder = rootFolder.ParentFolder;
        }

        // With root "/" and storePath "data/logs", Path.Combine yields "/data/logs"; a storePath
        // that is already rooted replaces the root part.
        var destFolder = new SFtpFolder(sftpSession, Path.Combine(rootFolder.FullName, storePath));
        if (destFolder.Exists == false) return false;

        return true;
    }

    public static bool FolderIsEmpty(SFtpSession sftpSession, string storePath, int timeout)
    {
        if ((sftpSession == null) || !sftpSession.Connected) return false;
        if (string.IsNullOrEmpty(storePath)) return false;

        sftpSession.Timeout = timeout;

        AbstractFolder rootFolder = new SFtpFolder(sftpSession);

        while (!rootFolder.IsRoot)
        {
            rootFolder = rootFolder.ParentFolder;
        }

        var destFolder = new SFtpFolder(sftpSession, Path.Combine(rootFolder.FullName, storePath));
        // A missing folder also yields false, so false does not tell "missing" apart from "has
        // files".
        if (destFolder.Exists == false) return false;

        if (destFolder.GetFiles(true, null).Any() == true) return false;

        return true;
    }

    public static bool CreateFolder(SFtpSession sftpSession, string storePath, int timeout)
    {
        if ((sftpSession == null) || !sftpSession.Connected) return false;
        if (string.IsNullOrEmpty(storePath)) return false;

        sftpSession.Timeout = timeout;

        AbstractFolder rootFolder = new SFtpFolder(sftpSession);

        while (!rootFolder.IsRoot)
        {
            rootFolder = rootFolder.ParentFolder;
        }

        var destFolder = new SFtpFolder(sftpSession, Path.Combine(rootFolder.FullName, storePath));
        // An existing folder returns false, so false here means either bad input or that the
        // folder was already there.
        if (destFolder.Exists) return false;

        // Created relative to the root folder object from storePath itself, matching the combined
        // path checked just above.
        rootFolder.CreateFolder(storePath);

        return true;
    }

    public static bool EraseFolder(SFtpSession sftpSession, string storePath, int timeout)
    {
        if ((sftpSession == null) || !sftpSession.Connected) return false;
        if (string.IsNullOrEmpty(storePath)) return false;

        sftpSession.Timeout = timeout;

        AbstractFolder rootFolder = new SFtpFolder(sftpSession);

        while (!rootFolder.IsRoot)
        {
            rootFolder = rootFolder.ParentFolder;
        }

        var destFolder = new SFtpFolder(sftpSession, Path.Combine(rootFolder.FullName, storePath));
        // A folder that does not exist counts as already erased.
        if (destFolder.Exists == false) return true;

        // Only the file entries that GetFiles returns are deleted; the folder itself is left in
        // place.
        foreach (var file in destFolder.GetFiles(true, null))
        {
            file.Delete();
        }

        return true;
    }
}
}
