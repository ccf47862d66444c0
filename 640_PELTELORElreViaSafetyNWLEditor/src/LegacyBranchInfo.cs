using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    #region internal defined classes
    /// <summary>
    /// Needed to draw branches
    /// </summary>
    internal class LegacyBranchInfo
    {
        #region private members
        private string _stName;
        private int _index;
        /// <summary>
        /// Several preceding subnetworks may feed one branch, so the source operands form a list.
        /// </summary>
        private LList<IOperand> _opFrom;
        private IOperand _iopTo;
        private string _stReplaceOperand;
        private IBoxTree _ibtSource;
        private LList<IBoxTree> _ibtDestinations;
        private long _idSourceNetworkItem;
        private int _idSourceSubnetwork;
        /// <summary>
        /// Destination indices are kept in step with _ibtDestinations; AddDestination appends to
        /// both at once.
        /// </summary>
        private LList<int> _nDestinations = new LList<int>();
        #endregion private members

        /// <summary>
        /// Constructor
        /// </summary>
        public LegacyBranchInfo(string name, int index)
        {
            _stName = name;
            _index = index;
            _opFrom = new LList<IOperand>();
            _stReplaceOperand = null;
            _ibtSource = null;
            _ibtDestinations = new LList<IBoxTree>();
            // Zero is the default source id until a caller sets the real source item and
            // subnetwork.
            _idSourceNetworkItem = 0;
            _idSourceSubnetwork = 0;
        }

        /// <summary>
        /// Destinations
        /// </summary>
        public LList<int> Destinations { get { return _nDestinations; } }

        /// <summary>
        /// Add new destination
        /// </summary>
        /// <param name="i">index of the subnetwork</param>
        public void AddDestination(int i, IBoxTree boxTree)
        {
            // Both lists must be changed together so position k in each describes the same
            // destination.
            _ibtDestinations.Add(boxTree);
            _nDestinations.Add(i);
        }

        /// <summary>
        /// Name of the variable
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// Index in the operand list
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Operands of the preceding subnetwork(s)
        /// </summary>
        public LList<IOperand> OpFrom
        {
            get { return _opFrom; }
            set { _opFrom = value; }
        }

        /// <summary>
        /// Operand of the succeding subnetwork
        /// </summary>
        public IOperand OpTo
        {
            get { return _iopTo; }
            set { _iopTo = value; }
        }

        /// <summary>
        /// Name of the replace operand, if the execute_marker is deleted
        /// </summary>
        public string ReplaceOperandName
        {
            get { return _stReplaceOperand; }
            set { _stReplaceOperand = value; }
        }

        /// <summary>
        /// First item of the destination subnetwork
        /// </summary>
        public IBoxTree BoxTreeSource
        {
            get { return _ibtSource; }
            set { _ibtSource = value; }
        }

        /// <summary>
        /// Replacing this list through the setter does not touch Destinations, so the two lists can
        /// get out of step.
        /// </summary>
        public LList<IBoxTree> BoxTreeDestinations
        {
            get { return _ibtDestinations; }
            set { _ibtDestinations = value; }
        }

        public long SourceNetworkItemId
        {
            get { return _idSourceNetworkItem; }
            set { _idSourceNetworkItem = value; }
        }

        public int SourceSubnetworkId
        {
            get { return _idSourceSubnetwork; }
            set { _idSourceSubnetwork = value; }
        }
    }

    /// <summary>
    /// Contains all informations to draw a branch.
    /// </summary>
    internal class LegacyBranchCellsInfo: IHasOnlineValue
    {
        #region private members
        private INWLOnlineValue _online;
        private string _stName;
        private bool _bSafe;
        private GfxCell _cellFrom;
        /// <summary>
        /// Target cells are only ever appended; this class offers no way to remove or read them.
        /// </summary>
        private LList<GfxCell> _listCellsTo = new LList<GfxCell>();
        #endregion private members

        public LegacyBranchCellsInfo(string name)
        {
            _stName = name;
        }

        public INWLOnlineValue Online
        {
            get
            {
                return _online;
            }
            set
            {
                _online = value;
            }
        }

        /// <summary>
        /// Name of the variable
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// Safety state
        /// </summary>
        public bool Safe
        {
            get { return _bSafe; }
            set { _bSafe = value; }
        }

        /// <summary>
        /// Add a connection to the end of the source network
        /// </summary>
        public void AddConnection(GfxCell connectionCell)
        {
            _listCellsTo.Add(connectionCell);
        }

        /// <summary>
        /// The connection cell where the branch starts
        /// </summary>
        public GfxCell CellFrom
        {
            get { return _cellFrom; }
            set { _cellFrom = value; }
        }
    }
    #endregion internal defined classes
}
