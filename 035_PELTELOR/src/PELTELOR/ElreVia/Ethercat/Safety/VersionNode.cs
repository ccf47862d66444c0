namespace PELTELOR.ElreVia.Ethercat.Safety
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using System;

    /// <summary>
    /// Node representation of single device for TreeTableModel
    /// </summary>
    public class VersionNode : ITreeTableNode
    {
        private readonly VersionHistoryData _versiondata;
        

        /// <summary>
        /// Create a node
        /// </summary>
        /// <param name="versiondata"></param>
        public VersionNode(VersionHistoryData versiondata)
        {
            // The data is stored as given and read on every GetValue call; the node never changes
            // it.
            _versiondata = versiondata;
            
        }

        /// <summary>
        /// Has no children
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        /// <summary>
        /// Get values which should be displayed
        /// </summary>
        /// <param name="nColumnIndex"></param>
        public object GetValue(int nColumnIndex)
        {
            // Column 3 formats uiCRC as a hexadecimal IEC WORD literal through the language model
            // converter, not with ToString. Indices beyond 3 fall through to an empty string.
            switch (nColumnIndex)
            {
                //User
                case 0: return _versiondata.stUserName;
                //Time stamp
                case 1: return _versiondata.Timestamp.ToString();
                //Version number
                case 2: return _versiondata.uiVersion.ToString();
                //Project CRC
                case 3: return ((IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal)).GetInteger(_versiondata.uiCRC, TypeClass.Word);
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Has no children
        /// </summary>
        public bool HasChildren => false;

        /// <summary>
        /// All cells may be opened for editing, changes are ignored
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Every column may open an editor, yet nothing entered ever reaches _versiondata.
            return true;
        }

        /// <summary>
        /// No parent
        /// </summary>
        public ITreeTableNode Parent => null;

        /// <summary>
        /// Changes are ignored
        /// </summary>
        /// <param name="nColumnIndex"></param>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

    }
}
