/*
 * Builds the table model behind the profiling watch view from a tree of profiling info nodes. The
 * constructor reads coverage and timing flags from the tree to choose the last column's heading,
 * then watches the application's __PRF_COUNT variable. Refill flattens the tree into root rows,
 * one per active or coverage node. The count watch and each row's watches must be freed through
 * ReleaseWatches.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskEditor
{
	internal class	ProfilingWatchModel :
		AbstractTreeTableModel
	{
        private	ProfilingInfoNode _root;
		private	Guid	_appGuid;
        private	PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] _ovr;
		private	PELTELOR.ElreVia.Core.LanguageModel.IVarRef[]	_varRef;
        /// <summary>
        /// Last value read from the __PRF_COUNT watch; a value of 0 or 1 resets both maximums in
        /// OnOvrChanged.
        /// </summary>
        private uint _count;
        private uint _maxTime;
        private uint _maxAvgTime;
		/// <summary>
		/// Passed to ProfilerNodeComparer as its order flag, where false reverses the comparison.
		/// </summary>
		private bool _sortOrderDsc = true;	// descending

		private const int	VARREF_COUNT = 0;
		private const int	NUM_VARREF = 1;

		public	Guid	AppGuid
		{
			get { return _appGuid; }
		}

        public ProfilingWatchModel(ProfilingInfoNode node, Guid appGuid)
        {
            _root = node;
			_appGuid = appGuid;
			_ovr = new PELTELOR.ElreVia.Core.Online.IOnlineVarRef[NUM_VARREF];
			_varRef = new PELTELOR.ElreVia.Core.LanguageModel.IVarRef[NUM_VARREF];
            _count = 0;
            _maxTime = 0;
            _maxAvgTime = 0;

            // Both flags start false, and also stay false when node is null, so the heading falls
            // back to ColumnAvgTotTime.
            bool	bCoverage = false;
            bool	bTiming = false;
            if (node != null)
                this.GetProfilingMode(node, ref bCoverage, ref bTiming);

            this.UnderlyingModel.AddColumn("POU", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(this.I18N("ColumnMinTime"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(this.I18N("ColumnMaxTime"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(this.I18N("ColumnAvgTime"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(this.I18N("ColumnVarTime"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(this.I18N("ColumnNumCalls"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(this.I18N("ColumnMinAvgMax"), HorizontalAlignment.Left, ValueBarTreeTableViewRenderer.ValueBar, TextBoxTreeTableViewEditor.TextBox, false);

            string	heading = this.I18N("ColumnAvgTotTime");
            if (bCoverage && bTiming)
                heading = this.I18N("ColumnAvgTotTimeOrStatements");
            else if (bCoverage)
                heading = this.I18N("ColumnStatementsNotExecuted");

            this.UnderlyingModel.AddColumn(heading, HorizontalAlignment.Left, ValueBarTreeTableViewRenderer.ValueBar, TextBoxTreeTableViewEditor.TextBox, false);

            // A model without a root still gets all eight columns but creates no watch.
            if (node == null)
                return;

            this._varRef[VARREF_COUNT] = null;
			try 
			{
				// Any failure here is swallowed, so the slot stays null and no watch is created
				// for it.
				this._varRef[VARREF_COUNT] = APEnvironment.LanguageModelMgr.GetVarReference(_appGuid, "__PRF_COUNT");
			}
			catch
			{}
			for (int v=0; v < NUM_VARREF; v++)
			{
				if (this._varRef[v] != null)
				{
					try
					{
						// A failure while creating or subscribing is swallowed; _ovr[v] is then
						// either null or a watch without the handler.
						this._ovr[v] = APEnvironment.OnlineMgr.CreateWatch(this._varRef[v]);
						this._ovr[v].Changed += new PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler(this.OnOvrChanged);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// raise the event changedevent
		/// </summary>
		public	void RefreshAll()
		{
            // Raises one change event per top-level row, so rows added by Refill are all
            // refreshed.
            for (int node=0; node < UnderlyingModel.Sentinel.ChildCount; node++)
            {
                ProfilingWatchNode nodeWatch = UnderlyingModel.Sentinel.GetChild(node) as ProfilingWatchNode;
                RaiseChanged(new TreeTableModelEventArgs(null, -1, nodeWatch));
            }
        }

		/// <summary>
		/// release the watches
		/// </summary>
		public	void ReleaseWatches()
		{
			for (int v=0; v < NUM_VARREF; v++)
			{
				if (this._ovr[v] != null)
				{
					// Unsubscribes before releasing so OnOvrChanged cannot run on a released
					// watch; the slot is nulled so a second call skips it.
					this._ovr[v].Changed -= new PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler(this.OnOvrChanged);
					this._ovr[v].Release();
					this._ovr[v] = null;
				}
			}
			for (int node=0; node < UnderlyingModel.Sentinel.ChildCount; node++)
				(UnderlyingModel.Sentinel.GetChild(node) as ProfilingWatchNode).ReleaseWatches();
		}

		/// <summary>
		/// onlinevarref changed
		/// </summary>
		/// <param name="varRef"></param>
		private void OnOvrChanged(PELTELOR.ElreVia.Core.Online.IOnlineVarRef varRef)
		{
			// Only readings in state Ok are used; a failed cast of the value is swallowed and
			// keeps the old count.
			if ((varRef == this._ovr[VARREF_COUNT]) && (this._ovr[VARREF_COUNT].State == PELTELOR.ElreVia.Core.Online.VarRefState.Ok))
			{
				try
				{
					_count = (uint)this._ovr[VARREF_COUNT].Value;
					//	if less than 2 instances clear the maximum values
					if (this._count <= 1)
					{
						_maxTime = 0;
						_maxAvgTime = 0;
					}
				}
				catch
				{}
			}
		}

		/// <summary>
		/// fill the data
		/// </summary>
		/// <param name="bActive"></param>
		public	void Refill(bool bActive)
		{
			// Rows are always cleared first, so an inactive call or a null root leaves the view
			// empty.
			this.UnderlyingModel.ClearRootNodes();
            if (!bActive || _root == null)
				return;
            this.RecursiveFill(_root, this);
		}

		/// <summary>
		/// recursive fill add the corresponding node to the watch struct
		/// </summary>
		/// <param name="node"></param>
		/// <param name="model"></param>
		private	void RecursiveFill(ProfilingInfoNode node, ProfilingWatchModel model)
		{
			// The tree is flattened: every qualifying node becomes a root row, and its children
			// are still visited even when it is not added.
			if (node.Active || node.Coverage)
			{
				// Mark keeps a node from being added twice; it is set here and never cleared in
				// this class, so a later Refill skips nodes that were already added.
				if (!node.Mark)
				{
					UnderlyingModel.AddRootNode(new ProfilingWatchNode(node, model));
					node.Mark = true;
				}
			}
            foreach (ProfilingInfoNode child in node.Children)
            {
                this.RecursiveFill(child, model);
            }
		}

		/// <summary>
		/// get the modes from the pou's
		/// </summary>
		/// <param name="node"></param>
		/// <param name="bCoverage"></param>
		/// <param name="bTiming"></param>

		private	void GetProfilingMode(ProfilingInfoNode node, ref bool bCoverage, ref bool bTiming)
		{
			// Only unmarked nodes count, so nodes already added by RecursiveFill do not affect the
			// mode.
			if ((node.Coverage) && !node.Mark)
			{
				bCoverage = true;
			}

			if ((node.Active) && !node.Mark)
				bTiming = true;

			foreach (ProfilingInfoNode child in node.Children)
			{
				this.GetProfilingMode(child, ref bCoverage, ref bTiming);
			}
		}
		public void SortColumn(int column)
		{
			// The first call passes true, which the comparer leaves unreversed; each call then
			// flips the flag, so two calls in a row give opposite orders even when they sort
			// different columns.
			ProfilerNodeComparer comparer = new ProfilerNodeComparer(column, _sortOrderDsc);
			Sort(null, false, comparer);

			_sortOrderDsc = _sortOrderDsc ? false : true;
		}			
	
		public uint MaxTime
		{
			get { return _maxTime; }
			set { _maxTime = value; }
		}
		public uint MaxAvgTime
		{
			get { return _maxAvgTime; }
			set { _maxAvgTime = value; }
		}
		private string	I18N(string st)
		{
			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
		}

	}
}
