/*
 * Represents one entry of the synchronised-files tree: a folder, a file, or a message entry,
 * holding its parent, its children and, for files, the ISyncOnlineFile it shows. The constructor
 * fixes the first column's icon and label once. GetValue derives the other columns from the file
 * on each call. Nodes are read-only: edits are ignored and the order of children stays as added.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class SyncFileNode : ITreeTableNode
    {
        private IconLabelTreeTableViewCellData _dataIconName = null;
        private ISyncOnlineFile _file = null;
        internal ISyncOnlineFile SyncFile
        {
            get
            {
                return _file;
            }
        }
        private bool _bIsDirectory = false;
        internal bool IsDirectory
        {
            get
            {
                return _bIsDirectory;
            }
        }
        private List<SyncFileNode> _children = new List<SyncFileNode>();
        private string _stName = string.Empty;
        private SyncFileNode _parent = null;

        internal SyncFileNode(SyncFileNode parent, string stName, bool bIsDirectory, bool bIsDummy, ISyncOnlineFile file)
        {
            _stName = stName;
            _bIsDirectory = bIsDirectory;
            _file = file;
            _parent = parent;

            // A message entry uses the OK image only when its text equals the "no files found"
            // string. Any other text, such as an exception message from SyncFileModel, gets the
            // error image.
            if (bIsDummy)
            {
                if (stName == Strings.SyncFilesNoFilesFound)
                    _dataIconName = new IconLabelTreeTableViewCellData(SyncFileModel.IMAGE_OK, stName);
                else
                    _dataIconName = new IconLabelTreeTableViewCellData(SyncFileModel.IMAGE_ERROR, stName);
            }
            else if (bIsDirectory)
            {
                _dataIconName = new IconLabelTreeTableViewCellData(SyncFileModel.IMAGE_FOLDER, stName);
            }
            else
            {
                // Here a file node needs a non-null file. A runtime file name is appended in
                // parentheses, so "a.txt" with "b.txt" becomes "a.txt (b.txt)".
                if (!string.IsNullOrEmpty(file.RtsFileName))
                    _stName = _stName + " (" + file.RtsFileName + ")";
                _dataIconName = new IconLabelTreeTableViewCellData(SyncFileModel.GetImage(file), _stName);
            }
        }

        internal void AddChildNode(SyncFileNode childNode)
        {
            if (childNode == null)
                throw new ArgumentNullException("childNode");
            // Only directories accept children. SyncFileModel creates message entries as
            // directories too.
            if (!_bIsDirectory)
                throw new ArgumentException("Cannot add a child node to a non-directory node");
            _children.Add(childNode);
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// An index at or past the end yields null.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
                return _children[nIndex];
            return null;
        }

        /// <summary>
        /// Matches by reference, so only the same node instance is found; otherwise returns -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if (node == _children[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Directory and message nodes return an empty string for every column but the first. Their
        /// file is null, so it is never read.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case SyncFileModel.COLUMN_ICON_NAME:
                    return _dataIconName;
                case SyncFileModel.COLUMN_HOST_PATH:
                    if (_bIsDirectory)
                        return string.Empty;
                    else if (_file.IsDynamicStream)
                        return Strings.SyncFilesDynamicStream;
                    else
                        return _file.HostFilePath.Replace("/", "\\");
                case SyncFileModel.COLUMN_TIMING:
                    // Any timing other than OnDemand or BeforeApplicationDownload is shown as
                    // after application download.
                    if (_bIsDirectory)
                        return string.Empty;
                    else if (_file.Timing == SyncOnlineFileTiming.OnDemand)
                        return Strings.SyncFilesOnDemand;
                    else if (_file.Timing == SyncOnlineFileTiming.BeforeApplicationDownload)
                        return Strings.SyncFilesBeforeApplicationDownload;
                    else
                        return Strings.SyncFilesAfterApplicationDownload;
                case SyncFileModel.COLUMN_DESCRIPTION:
                    if (_bIsDirectory)
                        return string.Empty;
                    return _file.Description;
                case SyncFileModel.COLUMN_PROVIDER_NAME:
                    if (_bIsDirectory)
                        return string.Empty;
                    return _file.Provider.Name;
            }
            // Reached for column indices outside the five model constants.
            return string.Empty;
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
