/*
 * Reads passwords out of application archives on disk, doing all the work in the constructors, so
 * each handler is a one-shot result object. PasswordFileHandler takes the device password from the
 * device application manager's preview for a DeviceDataset, or else from the Security/Password
 * node of the archive's user parameter XML. It maps XML failures to ParserException and any other
 * failure to NoData. LoaderPasswordFileHandler copies the raw bytes of the loader password file in
 * the Safety folder. Callers read the results afterwards; the setters are private.
 */
using System;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Reads the device password an application archive carries: the preview's device password of
    /// an .lda, the Security/Password entry of UserPar.xml in an .lfl. HandlerState is true when a
    /// password was found; HandlerErrorIndex stays NoError when the archive simply has none.
    /// </summary>
    internal class PasswordFileHandler
    {
        public PasswordFileHandler(string fileName, ApplicationArchiveSubType subType)
        {
            // Set first so that a path which finds no password without failing leaves the error
            // index at NoError.
            this.HandlerErrorIndex = (int)LfLErrorMessage.NoError;
            try
            {
                // DeviceDataset archives are read through the preview service; every other subtype
                // is opened as a zip archive.
                if (subType == ApplicationArchiveSubType.DeviceDataset)
                {
                    IDeviceApplicationPreview preview = SystemManager.GetService<IDeviceApplicationManager>().OpenPreview(new FileInfo(fileName));
                    // A null preview leaves Password null, so HandlerState ends false while the
                    // error index stays NoError.
                    this.Password = preview?.DevicePassword;
                }
                else
                {
                    ZipArchive archive = new ZipArchive(new DiskFile(fileName));
                    AbstractFile userPar = archive.GetFile(ApplicationArchiveHandler.UserParXml);
                    // An archive without the user parameter file is not an error: Password stays
                    // null and HandlerState ends false.
                    if (userPar != null && userPar.Exists)
                    {
                        Stream stream = ApplicationArchiveHandler.GetStreamFromAbstractFile(archive, userPar);
                        if (stream == null)
                        {
                            this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                            // This early return skips the HandlerState assignment at the end, so
                            // HandlerState keeps its default false.
                            return;
                        }

                        // With a null resolver the loader does not fetch external entities or
                        // DTDs.
                        XmlDocument xml = new XmlDocument { XmlResolver = null };
                        try
                        {
                            xml.Load(stream);
                        }
                        finally
                        {
                            // Closed in finally so a parse failure still releases the entry stream
                            // before the XmlException reaches the outer catch.
                            stream.Close();
                        }

                        // The path is relative to the document node, so it matches only when
                        // Security is the root element; a missing node gives null.
                        this.Password = xml.SelectSingleNode("Security/Password")?.InnerText;
                    }
                }
            }
            catch (XmlException)
            {
                // Caught before the general handler so that parse errors get their own code.
                this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
            }
            catch (Exception)
            {
                this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
            }

            // True whenever a password string was found, even an empty one.
            this.HandlerState = this.Password != null;
        }

        public bool HandlerState { get; private set; }

        public int HandlerErrorIndex { get; private set; }

        public string Password { get; private set; }
    }

    /// <summary>
    /// Reads the safety loader password (Safety/Loader.pwd) of an .lfl archive. HandlerState is
    /// false when the archive cannot be read; Password stays null when it holds no such file.
    /// </summary>
    internal class LoaderPasswordFileHandler
    {
        public LoaderPasswordFileHandler(string fileName)
        {
            try
            {
                ZipArchive archive = new ZipArchive(new DiskFile(fileName));
                AbstractFolder safetyFolder = archive.GetFolder("Safety");
                // GetFile is called only when the Safety folder exists.
                AbstractFile pwdFile = safetyFolder != null && safetyFolder.Exists ? safetyFolder.GetFile(ApplicationArchiveHandler.LoaderPwd) : null;
                if (pwdFile != null && pwdFile.Exists)
                {
                    Stream stream = ApplicationArchiveHandler.GetStreamFromAbstractFile(archive, pwdFile);
                    if (stream == null)
                    {
                        // Returns with HandlerState still at its default false.
                        return;
                    }

                    using (MemoryStream data = new MemoryStream())
                    {
                        stream.CopyTo(data);
                        stream.Close();
                        // When the archive has no such file, Password stays null but HandlerState
                        // is still set true below.
                        this.Password = data.ToArray();
                    }
                }

                this.HandlerState = true;
            }
            catch (Exception)
            {
                // Covers any failure, such as an unreadable archive.
                this.HandlerState = false;
            }
        }

        public bool HandlerState { get; private set; }

        public byte[] Password { get; private set; }
    }
}
