using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
    /// <summary>
    /// Internal class to describe an item in a image pool referenced by a display option.
    /// </summary>
    internal sealed class ImagePoolItemDescription : IImagePoolItemDescription
    {
        private IImagePoolItem _item = null;
        private string _stImageID = string.Empty;
        private string _stFileName = string.Empty;
        private IAlarmClassObject _referencingAlarmClass = null;

        /// <summary>
        /// Keeps only the text after the last backslash of the part after '|'. For example,
        /// "{guid}|icons\silent.ico" gives "silent.ico". stFileName must not be null.
        /// </summary>
        internal ImagePoolItemDescription(IImagePoolItem item, string stImageID, string stFileName, IAlarmClassObject referencingAlarmClass)
        {
            _item = item;
            _stImageID = stImageID;
            _referencingAlarmClass = referencingAlarmClass;

            // Format is: {CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}|icons\silent.ico
            // We want to transfer only icons\silent.ico.
            string[] fileParts = stFileName.Split('|');
            // Split never returns null. Only a name with exactly one '|' is trimmed. None or
            // several keep the whole string.
            if (fileParts != null && 2 == fileParts.Length)
            {
                // The path to the icon file starts with the relative path to the image folder, followed by the image file's name.
                // The image pool does not store the used image path, but because the image pool is defined to be a USER_FILE it follows the structure of
                //  <project>\Pictures\icons\silent.ico
                // thus we must transfer `icons\silent.ico`.
                fileParts = fileParts[1].Split('\\');
                // A second part without a backslash is kept whole.
                _stFileName = fileParts[fileParts.Length - 1];
            }
            else
            {
                // fallback, shouldnt have an effect
                _stFileName = stFileName;		
            }
        }
        public string ImageID
        {
            get { return _stImageID; }                
        }

        public string FileName
        {
            get { return _stFileName; }                
        }
        
        public IImagePoolItem Item
        {
            get { return _item; }                
        }

        public IAlarmClassObject ReferencingAlarmClass 
        {
            get { return _referencingAlarmClass; }
        }
    }
}
