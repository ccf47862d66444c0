/*
 * Provides tree-table models and nodes for two sources of machine module templates.
 * MMLanrovelLibModel shows a library project as a root node whose children are the library objects
 * named with the machine-module prefix, each wrapped in a leaf MMLanrovelLibTemplateNode.
 * MMUserModel lists files as flat root MMUserNode entries, shown by file name without extension,
 * and MMUserNode can derive an instance name from that name. No node is editable, and setting
 * values or swapping children throws NotSupportedException.
 */
using System;
using System.IO;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using AlleTro.Properties;
using System.Windows.Forms;

namespace AlleTro.Import_Export_MM
{
    #region MMLanrovelLibModel
    public class MMLanrovelLibModel : AbstractTreeTableModel
    {
        public static int NAME;

        internal MMLanrovelLibModel()
        {
            UnderlyingModel.AddColumn(Resources.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Each call appends another root, so several libraries can be shown side by side.
        /// </summary>
        internal void AddRootNode(IProject lib)
        {
            UnderlyingModel.AddRootNode(new MMLanrovelLibNode(lib));
        }
    }

    public class MMLanrovelLibNode : ITreeTableNode
    {
        private IProject _library;
        private ArrayList _children = new ArrayList();

        public MMLanrovelLibNode(IProject lib)
        {
            _library = lib;
            // Children are collected eagerly here, so the node reflects the library's objects at
            // construction time only.
            InitializeChildNodes(lib);
        }

        private void InitializeChildNodes(IProject library)
        {
            IObjectManager om = APEnvironment.ObjectMgr;
            // Scans all objects of the library in one flat pass. Only objects whose name starts
            // with the machine-module prefix become children, kept in the order the object manager
            // returns them, and any nesting below the library is not reproduced.
            foreach (Guid g in om.GetAllObjects(library.Handle))
            {
                IMetaObjectStub p = om.GetMetaObjectStub(library.Handle, g);
                if (p.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                    _children.Add(new MMLanrovelLibTemplateNode(p, this));
            }
        }

        #region ITreeTableNode Members
        public string BaseName
        {
            get { return _library.Id; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public ITreeTableNode Parent
        {
            // Library nodes are always roots, so there is no parent.
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex] as ITreeTableNode;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public object GetValue(int nColumnIndex)
        {
            // Only the name column (MMUserModel.NAME, 0) has content, the library Id with a folder
            // icon; every other column yields an empty string.
            if (nColumnIndex == MMUserModel.NAME)
                return new IconLabelTreeTableViewCellData(Resources.FolderSmall.ToBitmap(), BaseName);

            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
        #endregion
    }

    /// <summary>
    /// Leaf node for one prefixed library object; it keeps the object stub, exposed as
    /// MachineModule, and the library node that created it.
    /// </summary>
    public class MMLanrovelLibTemplateNode : ITreeTableNode
    {
        private IMetaObjectStub _mos;
        private ITreeTableNode _parent;

        public MMLanrovelLibTemplateNode(IMetaObjectStub mos, ITreeTableNode parent)
        {
            _mos = mos;
            _parent = parent;
        }

        internal IMetaObjectStub MachineModule
        {
            get { return _mos; }
        }

        #region ITreeTableNode Members
        public string BaseName
        {
            get { return _mos.Name; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Shows the object's name with the same folder icon as the library node; other columns
            // are empty.
            if (nColumnIndex == MMUserModel.NAME)
                return new IconLabelTreeTableViewCellData(Resources.FolderSmall.ToBitmap(), BaseName);

            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
    #endregion

    #region MMUserModel
    public class MMUserModel : AbstractTreeTableModel
    {
        public static int NAME = 0;
        public static int VERSION = 1;

        internal MMUserModel()
        {
            UnderlyingModel.AddColumn(Resources.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
        }

        internal void AddNode(FileInfo file)
        {
            UnderlyingModel.AddRootNode(new MMUserNode(file));
        }
    }

    /// <summary>
    /// Root-level, childless node for one file; BaseName, GetValue and GetInstanceName all read the
    /// stored FileInfo.
    /// </summary>
    public class MMUserNode : ITreeTableNode
    {
        private FileInfo _file;

        public MMUserNode(FileInfo file)
        {
            _file = file;
        }

        public FileInfo File
        {
            get { return _file; }
        }

        /// <summary>
        /// Drops the last underscore-separated part of the base name. Example: "Conveyor_Main_3"
        /// splits into three parts and the loop rejoins the first two as "Conveyor_Main". A name
        /// without an underscore is returned unchanged, and "Pump_" yields "Pump". For files named
        /// as ExecuteBatch writes them, arguments[0]_arguments[1].export, this gives back
        /// arguments[0] when arguments[1] has no underscore.
        /// </summary>
        public string GetInstanceName()
        {
            if (_file == null)
                throw new InvalidOperationException("_file == null");

            string name = BaseName;
            string[] names = name.Split('_');
            if (names.Length == 1)
                return name;

            name = string.Empty;
            for (int i = 0, n = names.Length; i < n - 1; ++i)
            {
                if (i != 0)
                    name += "_";
                name += names[i];
            }

            return name;
        }

        #region ITreeTableNode Members

        public string BaseName
        {
            get { return Path.GetFileNameWithoutExtension(_file.Name); }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == MMUserModel.NAME)
            {
                // Same text as BaseName, computed directly from the file name.
                var name = Path.GetFileNameWithoutExtension(_file.Name);
                return new IconLabelTreeTableViewCellData(Resources.FolderSmall.ToBitmap(), name);
            }

            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
    #endregion
}
