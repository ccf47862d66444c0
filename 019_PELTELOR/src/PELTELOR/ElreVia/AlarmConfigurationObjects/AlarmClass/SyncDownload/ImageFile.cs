using System;

using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.SyncDownload
{
    /// <summary>
    /// Represents an image file transferred to the controller.
    /// </summary>
    internal sealed class ImageFile
    {
        private readonly IFileReference _fr;
        private readonly string _stFileName;
        private readonly IAlarmClassObject _referencingAlarmClass;
        private readonly string _stImageID;

        /// <summary>
        /// Creates an image file from the given information.
        /// </summary>
        /// <param name="fr">The file reference to the visual element image.</param>
        /// <param name="item">The item in the image pool.</param>
        internal ImageFile(IFileReference fr, IImagePoolItem item, IAlarmClassObject referencingAlarmClass)
        {
            // item and its FileID must not be null; the provider checks both before constructing.
            _fr = fr;
            _referencingAlarmClass = referencingAlarmClass;

            // Read here, after any rewrite by the provider, but the rewrite leaves the file name
            // part unchanged.
            string stFileID = item.FileID;
            _stImageID = item.ID;
            string[] fileParts = stFileID.Split('|');
            // Same rule as ImagePoolItemDescription: "{folder}|icons\silent.ico" gives
            // "silent.ico". Any other count of '|' keeps the whole ID.
            if (fileParts != null && 2 == fileParts.Length)
            {
                // The path to the icon file starts with the relative path to the image folder, followed by the image file's name.
                // The image pool does not store the used image path, but because the image pool is defined to be a USER_FILE it follows the structure of
                //  <project>\Pictures\icons\silent.ico
                // thus we must transfer `icons\silent.ico`.
                string[] spl = fileParts[1].Split('\\');
                _stFileName =  spl[spl.Length - 1];
            }
            else
            {
                // fallback, shouldnt have an effect
                _stFileName = stFileID;
            }        
        }

        /// <summary>
        /// Returns null when there is no reference or no data. Exceptions from GetPhysicalData,
        /// such as a missing file, reach the caller. A new stream is built on each call.
        /// </summary>
        internal System.IO.Stream FileContent()
        {
            System.IO.Stream s = null;
            if (null != _fr)
            {
                byte[] abtData = _fr.GetPhysicalData();
                if (null != abtData)
                {
                    s = new System.IO.MemoryStream(abtData);
                }
            }
            return s;
        }

        internal string FileName
        {
            get { return _stFileName; }
        }

        internal IAlarmClassObject ReferencingAlarmClass
        {
            get { return _referencingAlarmClass; }
        }

        internal string ImageID
        {
            get { return _stImageID; }
        }
    }
}
