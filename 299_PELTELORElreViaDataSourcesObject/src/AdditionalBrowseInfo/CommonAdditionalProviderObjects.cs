/*
 * Holds the data objects that describe additional browse information: fonts, task descriptions,
 * image pools with their items, alarm text lists, and a set that gathers them. FontInfo and
 * ImagePoolItemInfo can be built from XML nodes through CreateInstance. That method returns null
 * when an attribute is missing or fails to parse, so callers must check the result.
 * ImagePoolItemInfo can also be built from a live image pool item; it then resolves the item's
 * file through the engine's file reference manager and loads the file bytes.
 * AdditionalBrowseInfoSet keeps one mixed list of browse infos and exposes typed views of it by
 * filtering on interface type, next to separate lists for image pools, text lists and tasks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.DataSourcesObject.AdditionalBrowseInfo
{
    #region FontInfo
    /// <summary>
    /// Font description whose name, size and style are set only by the private constructor or by
    /// the serialization attributes on its fields; no setters are exposed.
    /// </summary>
    [TypeGuid("{C6A1B791-BA87-4ef8-B7CF-522D7BECCB05}")]
    [StorageVersion("3.5.10.0")]
    public sealed class FontInfo : GenericObject2, IFontInfo
    {
        #region Serialized fields
        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.10.0")]
        string _stName;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("Size")]
        [StorageVersion("3.5.10.0")]
        float _fSize;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("Style")]
        [StorageVersion("3.5.10.0")]
        int _iStyle;
        #endregion Serialized fields

        #region Constructor
        /// <summary>
        /// Leaves all fields at their defaults: a null name and zero size and style.
        /// </summary>
        public FontInfo() { }

        /// <summary>
        /// Constructor for the class 'FontInfo'.
        /// </summary>
        private FontInfo(string stName, float fSize, int iStyle)
        {
            _stName = stName;
            _fSize = fSize;
            _iStyle = iStyle;
        }
        #endregion Constructor
        
        #region Public methods
        /// <summary>
        /// Reads the name, height and flags attributes. All three must be present, height must
        /// parse as a float and flags as an int, otherwise the result is null. For example,
        /// height="9.5" flags="1" yields Size 9.5 and Style 1, while flags="bold" yields null. Both
        /// TryParse calls use the current culture, so the decimal separator in height depends on
        /// it.
        /// </summary>
        internal static FontInfo CreateInstance(XmlNode node)
        {
            FontInfo fontInfo = null;

            // XmlNode.Attributes is null for nodes that are not elements, so such nodes also give
            // null.
            if (node.Attributes != null)
            {
                XmlNode nName = node.Attributes.GetNamedItem("name");
                XmlNode nHeight = node.Attributes.GetNamedItem("height");
                XmlNode nFlags  = node.Attributes.GetNamedItem("flags");

                if ((nName != null) && (nHeight != null) && (nFlags != null))
                {
                    string stName = nName.Value;
                    string stHeight = nHeight.Value;
                    string stFlags  = nFlags.Value;

                    float fHeight = 0;
                    int iFlags = 0;
                    if (float.TryParse(stHeight, out fHeight) && int.TryParse(stFlags, out iFlags))
                    {
                        fontInfo = new FontInfo(stName, fHeight, iFlags);
                    }
                }
            }
            return fontInfo;
        }
        #endregion Public methods

        #region IFontInfo Members
        public string Name
        {
            get { return _stName; }
        }

        public float Size
        {
            get { return _fSize; }
        }

        /// <summary>
        /// Holds the raw flags integer from the XML as it stands, without mapping it to any enum.
        /// </summary>
        public int Style
        {
          get { return _iStyle; }
        }
        #endregion IFontInfo Members
    }
    #endregion FontInfo

    #region AdditionalBrowseInfoSet
    [TypeGuid("{1F4E9B4E-D5C3-4a80-B01A-30C7FD28C4E7}")]
    public class AdditionalBrowseInfoSet : IAdditionalBrowseInfoSet
    {
        #region Fields
        /// <summary>
        /// The single list behind AdditionalBrowseInfos, AlarmConfigInfos, ApplicationInfo and
        /// TrendRecordingInfos. Adding through AdditionalBrowseInfos therefore also changes what
        /// those filtered views return.
        /// </summary>
        readonly List<IAdditionalBrowseInfo> _lstAdditionalBrowseInfo = new List<IAdditionalBrowseInfo>();
        readonly List<IImagePoolInfo> _lstImagePoolInfo = new List<IImagePoolInfo>();
        readonly List<IAlarmConfigTextListInfo> _lstTextListsInfo = new List<IAlarmConfigTextListInfo>();
        readonly List<ITaskDescription> _lstTasks = new List<ITaskDescription>();
        #endregion Fields

        #region IAdditionalBrowseInfoSet Members
        public ICollection<IAdditionalBrowseInfo> AdditionalBrowseInfos
        {
            get { return _lstAdditionalBrowseInfo;  }
        }

        public IEnumerable<IAlarmConfigInfo> AlarmConfigInfos
        {
            get
            {
                // A lazy query: each enumeration filters the list's contents at that moment, so
                // items added later still show up.
                return _lstAdditionalBrowseInfo.Where(e => e is IAlarmConfigInfo).Cast<IAlarmConfigInfo>();
            }
        }

        public ICollection<IAlarmConfigTextListInfo> AlarmConfigTextListInfos
        {
            get { return _lstTextListsInfo; }
        }

        public IApplicationInfo ApplicationInfo
        {
            // Returns the first IApplicationInfo in list order, or null when there is none;
            // further application infos added directly through AdditionalBrowseInfos are not seen
            // here.
            get { return _lstAdditionalBrowseInfo.Where(e => e is IApplicationInfo).FirstOrDefault() as IApplicationInfo; }
            set
            {
                // Removes every existing application info before adding the new one, so setting
                // through this property leaves at most one. Assigning null only clears them.
                _lstAdditionalBrowseInfo.RemoveAll(e => e is IApplicationInfo);
                if (value != null)
                {
                    _lstAdditionalBrowseInfo.Add(value);
                }
            }
        }

        public ICollection<IImagePoolInfo> ImagePoolInfos
        {
            get { return _lstImagePoolInfo;  }
        }

        public ICollection<ITaskDescription> TaskDescriptions
        {
            get { return _lstTasks; }
        }

        public IEnumerable<ITrendRecordingManagerInfo> TrendRecordingInfos
        {
            get { return _lstAdditionalBrowseInfo.Where(e => e is ITrendRecordingManagerInfo).Cast<ITrendRecordingManagerInfo>(); }
        }
        #endregion IAdditionalBrowseInfoSet Members
    }
    #endregion AdditionalBrowseInfoSet

    #region TaskDescription
    /// <summary>
    /// Serialized description of a task; a null cycle time means no cycle time was given.
    /// </summary>
    [TypeGuid("{5A1A6395-2B68-40B5-89D7-A44ADB0DF3C0}")]
    [StorageVersion("3.5.11.0")]
    public sealed class TaskDescription : GenericObject2, ITaskDescription
    {
        #region Serialized fields
        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("TaskName")]
        [StorageVersion("3.5.11.0")]
        string _stTaskName;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("TaskCycleTimeMicros")]
        [StorageVersion("3.5.11.0")]
        ulong? _ulTaskCycleTimeMicros;
        #endregion Serialized fields

        #region Construction
        public TaskDescription() { }

        internal TaskDescription(string stTaskName, ulong? ulTaskCycleTimeMicros)
        {
            _stTaskName = stTaskName;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
        }
        #endregion Construction

        #region ITaskDescription Members
        public string Name
        {
            get { return _stTaskName; }
        }

        public ulong? TaskCycleTimeMicros
        {
            get { return _ulTaskCycleTimeMicros; }
        }
        #endregion ITaskDescription Members
    }
    #endregion TaskDescription

    #region ImagePoolInfo
    /// <summary>
    /// Image pool summary whose items are kept in an LList built at construction. A null item array
    /// leaves the list null rather than empty.
    /// </summary>
    public sealed class ImagePoolInfo : IImagePoolInfo
    {
        // Fields
        private string _stName;
        private LList<IImagePoolItemInfo> _imagePoolItemInfo;

        #region Construction
        internal ImagePoolInfo(string stName, IImagePoolItemInfo[] imagePoolItemInfo)
        {
            _stName = stName;
            if (imagePoolItemInfo != null)
            {
                _imagePoolItemInfo = new LList<IImagePoolItemInfo>(imagePoolItemInfo);
            }
        }
        #endregion Construction

        #region IImagePoolInfo Members
        public string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// Returns null, not an empty array, when the instance was built with a null item array.
        /// </summary>
        public IImagePoolItemInfo[] GetImagePoolItems()
        {
            if (_imagePoolItemInfo == null)
            {
                return null;
            }
            return _imagePoolItemInfo.ToArray();
        }
        #endregion IImagePoolInfo Members
    }

    public sealed class ImagePoolItemInfo : IImagePoolItemInfo
    {
        #region Constants
        /// <summary>
        /// Folder prefix used by GetFileReferenceByItem when it retries a "prefix|name" file id
        /// under this guid.
        /// </summary>
        private static readonly Guid ImageSystemFolderGuid = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}"); 
        #endregion Constants

        // Fields
        private string _stID;
        private string _stFileID;
        private byte[] _byFileContent;
        #region Construction
        private ImagePoolItemInfo(string stID, string stFileID)
        {
            _stID     = stID;
            _stFileID = stFileID;
        }
        #endregion Construction

        #region Public methods
        /// <summary>
        /// The stored FileID is reduced to a bare file name only when item.FileID has exactly one
        /// '|': the part after it is split on backslashes and its last segment kept. For example,
        /// "x|Images\Logo.png" becomes "Logo.png", while "Logo.png" and "a|b|c" stay unchanged.
        /// </summary>
        internal static ImagePoolItemInfo CreateInstance(IImagePoolItem item, IImagePoolObject imagePool)
        {
            string stFileID = item.FileID;

            string[] separators = stFileID.Split(new char[] { '|' });
            if (separators != null && 2 == separators.Length)
            {
                separators = separators[1].Split(new char[] { '\\' });
                stFileID = separators[separators.Length - 1];
            }

            ImagePoolItemInfo imagePoolItemInfo = new ImagePoolItemInfo(item.ID, stFileID);
            // Uses the item's full FileID, not the shortened one. The lookup may rewrite
            // item.FileID on the caller's item, and FileContent stays null when no file is found.
            IFileReference file = GetFileReferenceByItem(item, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid);
            if (file != null)
            {
                imagePoolItemInfo.FileContent = file.GetPhysicalData();
            }
            return imagePoolItemInfo;
        }

        /// <summary>
        /// XML overload: takes the filename attribute verbatim and loads no file content. It
        /// returns null when either the id or the filename attribute is missing.
        /// </summary>
        internal static ImagePoolItemInfo CreateInstance(XmlNode node)
        {
            ImagePoolItemInfo imagePoolItemInfo = null;

            if (node.Attributes != null)
            {
                XmlNode nID        = node.Attributes.GetNamedItem("id");
                XmlNode nFileName  = node.Attributes.GetNamedItem("filename");

                if ((nID != null) && (nFileName != null))
                {
                    string stID        = nID.Value;
                    string stFileName  = nFileName.Value;

                    imagePoolItemInfo = new ImagePoolItemInfo(stID, stFileName);
                }
            }
            return imagePoolItemInfo;
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Returns null for a null or empty id and turns any exception from CreateExternalFile into
        /// null, so a failed lookup looks the same as a missing file.
        /// </summary>
        private static IFileReference GetFileReferenceById(string stFileId, int nProjectHandle, Guid objectGuid)
        {
            IFileReference file = null;
            if (stFileId != null && 0 < stFileId.Length)
            {
                try
                {
                    file = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null);
                }
                catch (Exception)
                {
                    //there is no ImageFile with this id
                    file = null;
                }
            }
            return file;
        }

        /// <summary>
        /// First tries the id as given. On failure, if the id contains '|', it replaces the part
        /// before the first '|' with ImageSystemFolderGuid and tries again; for example
        /// "old|Logo.png" becomes "&lt;ImageSystemFolderGuid&gt;|Logo.png". Parts after a second
        /// '|' are dropped.
        /// </summary>
        private static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, System.Guid objectGuid)
        {
            IFileReference file = null;
            if (item != null && item.FileID != null && 0 < item.FileID.Length)
            {
                file = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
                if (file == null)
                {
                    //check if existing file is serialized with old tightly coupled tools
                    string[] separators = item.FileID.Split(new char[] { '|' });
                    if (separators.Length > 1)
                    {
                        // The rewritten id is stored on the item before the retry, so the item
                        // keeps it even when the retry also fails.
                        item.FileID = ImageSystemFolderGuid.ToString() + "|" + separators[1];
                        file = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
                    }
                }
            }
            return file;
        }
        #endregion Private methods

        #region IImagePoolItemInfo Members
        public string ID
        {
            get { return _stID; }
        }
        public string FileID
        {
            get { return _stFileID; }
        }
        public byte[] FileContent
        {
            get { return _byFileContent; }
            set { _byFileContent = value; }
        }
        #endregion IImagePoolItemInfo Members
    }
    #endregion ImagePoolInfo
    
    #region AlarmConfigTextListInfo
    /// <summary>
    /// Pairs a text list object with the name under which it was added.
    /// </summary>
    public sealed class TextListInfo : ITextListInfo
    {
        #region Fields
        private ITextListObject _textList;
        private string _stTextListName;
        #endregion Fields
        #region Construction
        internal TextListInfo(ITextListObject textList, string stTextListName)
        {
            _textList = textList;
            _stTextListName = stTextListName;
        }
        #endregion Construction
        
        #region ITextListInfo Members
        public ITextListObject TextList
        {
            get { return _textList; }
        }
        public string TextListName
        {
            get { return _stTextListName; }
        }
        #endregion ITextListInfo Members
    }

    /// <summary>
    /// Groups text lists under one application name. AddTextList appends entries in call order and
    /// accepts duplicates.
    /// </summary>
    public sealed class AlarmConfigTextListInfo : IAlarmConfigTextListInfo
    {
        #region Fields
        string _stApplication;
        LList<ITextListInfo> _textLists;
        #endregion Fields

        #region Construction
        internal AlarmConfigTextListInfo(string stApplication)
        {
            _stApplication = stApplication;
            _textLists = new LList<ITextListInfo>();
        }
        #endregion Construction

        #region IAlarmConfigTextListInfo Members
        public string Application
        {
            get { return _stApplication; }
        }
        public void AddTextList(ITextListObject textList, string stTextListName)
        {
            _textLists.Add(new TextListInfo(textList, stTextListName));
        }

        /// <summary>
        /// Returns the entries in insertion order, or an empty array when none were added.
        /// </summary>
        public ITextListInfo[] GetTextLists()
        {
            return _textLists.ToArray();
        }
        #endregion IAlarmConfigTextListInfo Members
    }
    #endregion AlarmConfigTextListInfo
}
