using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a LanrovelXmlDescription-File
    /// to be handled from an assembly independent of the LanrovelXmlDescription-Format.
    /// </summary>
    internal abstract class LxdDescription : IDescription
    {
        private readonly ITracing tracing;
        private string descriptionName;

        protected LxdDescription(LXD lxd, FileInfo enclosingDocumentPackageFile)
        {
            tracing = SystemManager.GetTracing(this);
            Lxd = lxd;
            EnclosingDocumentPackageFile = enclosingDocumentPackageFile;
        }

        /// <summary>
        /// Gets or sets the name of the description.
        /// In case of an not overwritten name, the get should return 
        /// the <see cref="EnclosingDocumentPackageFile"/> name.
        /// </summary>
        public string Name
        {
            // Falls back to the package file name until a name is assigned; setting null restores
            // the fallback.
            get { return descriptionName ?? EnclosingDocumentPackageFile.Name; }
            set { descriptionName = value; }
        }

        public bool IsPreview
        {
            get { return Lxd.IsPreviewOnly; }
        }

        public abstract LXDElement RootElement
        {
            get;
        }

        /// <summary>
        /// Gets the <see cref="FileInfo"/> which contains the LXD data file.
        /// </summary>
        public FileInfo EnclosingDocumentPackageFile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the <see cref="LXD"/> description object.
        /// </summary>
        public LXD Lxd
        {
            get;
            private set;
        }

        /// <summary>
        /// Loads the <see cref="Lxd"/> property, 
        /// when it is a preview only (<see cref="LXD.IsPreviewOnly"/> is true).
        /// </summary>
        public virtual void ResolvePreview()
        {
            // Replaces the preview with the full description; on a read error the preview is kept.
            LXD loadedLxd = LoadLxdFromFile(EnclosingDocumentPackageFile.FullName);
            if (loadedLxd != null)
                Lxd = loadedLxd;
        }

        protected LXD LoadLxdFromFile(string fileName)
        {
            Engineering.Ldp.LDP ldp = new Engineering.Ldp.LDP();

            try
            {
                ldp.Open(fileName, FileAccess.Read);
                // Uses the file name of the current Lxd, so Lxd must be set before the reload;
                // strings are loaded for the current UI language only.
                return ldp.GetLXD(
                    Lxd.FileName, new List<CultureInfo> { CultureSettings.Language }, Engineering.Ldp.LDP.StringTableType.WithOptionalCulture
                );
            }
            catch (Exception exception)
            {
                tracing.Exception("Error reading Lxd description.", exception);
                // Errors are traced and turned into null, so callers must check the return value.
                return null;
            }
            finally
            {
                // Runs on success and failure so the package file is always closed.
                ldp.Close();
            }
        }

        internal static uint GetChecksum(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // A missing software identification gives checksum 0.
            if (lxdLanrovelSoftwareIdentification == null)
                // we only do represent valid lanrovel devices
                return 0;

            // we need to create a stream with the content of the basic identifications part
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.ASCII);
            new LXDWriter().Write(lxdLanrovelSoftwareIdentification, writer);
            writer.Flush();
            stream.Flush();

            // GetBuffer returns the whole internal buffer, which can be longer than the written
            // data, so unused trailing bytes are part of the checksum input.
            uint crc = Checksum.GetCRCChecksum(stream.GetBuffer());

            stream.Close();

            return crc;
        }
    }
}
