/*
 * Represents one read-only, childless row of the breakpoint table, wrapping a breakpoint object.
 * Most texts are computed once in the constructor through BreakpointHelper and cached in string
 * fields; the instance path and task list can be recomputed via UpdateInstancePath and
 * UpdateTaskList. GetValue maps a column index either to a cached text or to a live value read
 * from the breakpoint. For data breakpoints it shows the variable name and a "when variable
 * changes" text in place of POU and location, and an empty instance path. The tree-navigation
 * members report no parent and no children, and SetValue always throws.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using System.Linq;

	using System.Drawing;
	
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Utilities;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Disassembly;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Online;

	/// <summary>
	/// A node representing a breakpoint in a tree.
	/// </summary>
	internal class BreakpointNode : ITreeTableNode2
	{
		#region Fields
		
		/// <summary>
		/// Holds the breakpoint cast to IBP5, or null if it does not implement IBP5. The
		/// constructor calls UpdateTaskList, which reads _bp.Tasks, so construction needs a
		/// breakpoint that implements IBP5.
		/// </summary>
		private IBP5 _bp;
		
		private string _stPOU = string.Empty;
		private string _stLocation = string.Empty;
		private string _stInstancePath = string.Empty;
		private string _stTasks = string.Empty;
		private string _stCondition = string.Empty;
		private string _stHitCountCondition = string.Empty;
		
		/// <summary>
		/// Column indices; they must match the order of the columns added in the BreakpointModel
		/// constructor.
		/// </summary>
		private const int COLIDX_POU_OR_VARIABLE = 0;
		private const int COLIDX_LOCATION = 1;
		private const int COLIDX_INSTANCEPATH = 2;
		private const int COLIDX_TASKS = 3;
		private const int COLIDX_CONDITION = 4;
		private const int COLIDX_HITCOUNTCONDITION = 5;
		private const int COLIDX_CURRENTHITCOUNT = 6;
		private const int COLIDX_LASTWPVALUEUPDATE = 7;
		#endregion
		// fields
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BreakpointNode"/>,
		/// <paramref name="bp"/> must not be <c>null</c>.
		/// </summary>
		public BreakpointNode(IBP bp)
		{
			if (bp == null)
				throw new ArgumentNullException("bp");

            _bp = bp as IBP5;

			BreakpointHelper helper = new BreakpointHelper();
			
            // Data breakpoints have no POU; GetValue shows the variable name in that column
            // instead.
            if (_bp != null && _bp.IsDataBreakpoint())
            {
                _stPOU = string.Empty;
            }
            else
            {
                _stPOU = helper.GetPOUName(bp);
            }
            
			_stLocation = helper.GetLocationText(bp);
			
			_stCondition = string.Empty;
			if (_bp != null)
			{
				_stCondition = _bp.Condition;
			}
			// A null or empty condition is displayed as the localized "Always" text.
			if (string.IsNullOrEmpty(_stCondition))
			{
				_stCondition = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Always");
			}
			
			_stHitCountCondition = helper.GetHitCountConditionText(bp);
      
			// Both texts are filled before the first GetValue call, which reads the cached fields.
			UpdateInstancePath();
			UpdateTaskList();
		}
		#region Methods
		
		internal void UpdateInstancePath()
		{
			// The localized "Any" default remains when the breakpoint is not an IBP6 or has no
			// instance paths.
			_stInstancePath = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Any");
			if (_bp is IBP6)
			{
				IBP6 bp6 = _bp as IBP6;
				if (bp6.InstancePaths.Count() > 0)
				{
					LStringBuilder builder = new LStringBuilder();
					bool bFirst = true;
					// For example, paths P1 and P2 give "P1; P2", each with its resource part
					// removed by InstancePathHelper.
					foreach (string s in bp6.InstancePaths)
					{
						if (bFirst)
							bFirst = false;
						else
							builder.Append("; ");  // no localization here, because instance paths are in ST project language
						builder.Append(InstancePathHelper.StripResourceFromInstancePathString(s));
					}
					_stInstancePath = builder.ToString();
				}
			}
		}
		
		internal void UpdateTaskList()
		{
			// A null Tasks array shows "Any" and an empty array shows "None"; otherwise the names
			// are joined, e.g. {"T1","T2"} gives "T1, T2".
			if (_bp.Tasks != null)
			{
				if (_bp.Tasks.Length == 0)
				{
					_stTasks = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None");
				}
				else
				{
					_stTasks = _bp.Tasks[0];
					for (int nTask = 1; nTask < _bp.Tasks.Length; nTask++)
						_stTasks += ", " + _bp.Tasks[nTask];
				}
			}
			else
				_stTasks = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Any");
		}
		#endregion
		// methods
		
		#region Properties
		
		/// <summary>
		/// Gets the breakpoint object corresponding to that node.
		/// </summary>
		public IBP BP
		{
			get {return _bp;}
		}
		#endregion
		// properties
	
        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_POU_OR_VARIABLE:
                    // The icon is read from the breakpoint on every call, so it follows state
                    // changes without an update.
                    Image icon = _bp.BPImage;
                    if (_bp.IsDataBreakpoint())
                    {
                        return new IconLabelTreeTableViewCellData(icon, _bp.GetVariableName());
                    }
                    else
                    {
                        return new IconLabelTreeTableViewCellData(icon, _stPOU);
                    }
                case COLIDX_LOCATION:
                    if (_bp.IsDataBreakpoint())
                    {
                        // The breakpoint's Data value fills the format placeholder of the
                        // WhenVariableChanges text.
                        return string.Format(PELTELOR.ElreVia.Breakpoints.Strings.WhenVariableChanges, _bp.Data);
                    }
                    else
                    {
                        return _stLocation;
                    }
                case COLIDX_INSTANCEPATH:
                    if (_bp.IsDataBreakpoint()) 
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _stInstancePath;
                    }
                case COLIDX_TASKS:
                    return _stTasks;
                case COLIDX_CONDITION:
                    return _stCondition;
                case COLIDX_HITCOUNTCONDITION:
                    return _stHitCountCondition;
                case COLIDX_CURRENTHITCOUNT:
                    // The hit count is read live rather than cached, so a redraw shows the current
                    // count.
                    return _bp.CurrentHitCount;
                case COLIDX_LASTWPVALUEUPDATE:
                    IBP4 bpToCheck = _bp;
                    string stDTStringCorrected = string.Empty;
                    // Only watchpoints get a timestamp; every other breakpoint shows an empty
                    // string.
                    if (bpToCheck != null && bpToCheck.Watchpoint)
                    {
                        // DateTime.MinValue stands for "never executed" and shows the
                        // ExecutionpointNotReached text instead of a date.
                        if (bpToCheck.LastExecuted > DateTime.MinValue)
                        {
                            stDTStringCorrected = bpToCheck.LastExecuted.ToString();
                        }
                        else
                        {
                            stDTStringCorrected = PELTELOR.ElreVia.Breakpoints.Strings.ExecutionpointNotReached;
                        }
                    }
                    return stDTStringCorrected;
                default:
                    // Any index outside 0 to 7 throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Every cell is read-only, matching IsEditable returning false.
            throw new InvalidOperationException("This cell is read-only.");
        }
        
        /// <summary>
        /// Always -1, because this node has no children to find.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Not Used
        }
        
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public string GetToolTipText(int nColumnIndex)
        {
            // The tooltip is the same for every column and is rebuilt on each call.
            BreakpointHelper helper = new BreakpointHelper();
            return helper.GetInformation(_bp);
        }

        #endregion
    }
}
