/*
 * Keeps a flat tree-table of breakpoint rows in step with the breakpoint manager for one chosen
 * application. The constructor defines eight read-only columns and subscribes to the manager's
 * set, cleared and changed events. SetApplication rebuilds all rows for a new application, and the
 * event handlers then add, remove or refresh single rows. A hashtable maps each breakpoint object
 * to its row so removal and refresh can find it. Every change runs between BeginUpdate and
 * EndUpdate on the view given to the constructor, inside try/finally so EndUpdate runs even when a
 * step throws.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	
	internal class BreakpointModel : AbstractTreeTableModel
	{
		#region Fields
		
		/// <summary>
		/// View whose BeginUpdate/EndUpdate pair brackets every change; the constructor guarantees
		/// it is not null.
		/// </summary>
		private TreeTableView _treeTableView = null;
		/// <summary>
		/// Maps each breakpoint object to its BreakpointNode, so lookups depend on the breakpoint's
		/// own equality and hash code; the model's root nodes and this map are always cleared
		/// together to stay consistent.
		/// </summary>
		private Hashtable _bp2Node = new Hashtable();
		
		/// <summary>
		/// Application whose breakpoints are listed; while it is null, OnBreakpointSet adds
		/// nothing.
		/// </summary>
		private ObjectId _application = null;
		#endregion
		// fields
		
		#region Construction
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BreakpointModel"/>.
		/// </summary>
		public BreakpointModel(TreeTableView treeTableView)
		{
			if (treeTableView == null)
				throw new ArgumentNullException("treeTableView");
			
			this._treeTableView = treeTableView;
			// Column order here must match the COLIDX constants in BreakpointNode (0 POU through 7
			// last value update), because GetValue is called by column index.
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "POU"), System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "Location"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "InstancePath"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "Tasks"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Condition, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.HitCountCondition, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "CurrentHitCount"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "LastValueUpdate"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			
			// These handlers receive breakpoints of every application; only OnBreakpointSet
			// filters by application, while clear and change rely on the map lookup finding
			// nothing for foreign breakpoints.
			APEnvironment.BPMgr.BreakpointSet += new BPEventHandler(OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared += new BPEventHandler(OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged += new BPEventHandler(OnBreakpointChanged);
		}
		#endregion
		// construction
		
		public void SetApplication(ObjectId application)
		{
			try
			{
				_treeTableView.BeginUpdate();
				
				// Rows and map are emptied together; a leftover map entry would point
				// RemoveBreakpointNode and OnBreakpointChanged at a node no longer in the model.
				this.UnderlyingModel.ClearRootNodes();
				this._bp2Node.Clear();
			
				this._application = application;
			
				// A null application yields no breakpoint array, leaving the table empty.
				IBP[] arBPs = _application == null ? null : APEnvironment.BPMgr.GetBreakpoints(_application.ObjectGuid);
				if (arBPs != null)
				{
					// Each breakpoint becomes one root row; unlike OnBreakpointSet, no visibility
					// filter is applied here.
					foreach (IBP bp in arBPs)
						AddBreakpointNode(bp);
				}
			}
			catch (System.Exception e)
			{
				// Errors are shown to the user instead of propagating, and the finally block still
				// ends the update.
				APEnvironment.MessageService.Error(e.Message, "SetApplicationError");
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}
		
		/// <summary>
		/// Same reset as SetApplication(null), but any exception is swallowed silently.
		/// </summary>
		public void Clear()
		{
			try
			{
				_treeTableView.BeginUpdate();
				
				this.UnderlyingModel.ClearRootNodes();
				this._bp2Node.Clear();
			
				this._application = null;
			}
			catch
			{
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}
		
		/// <summary>
		/// Precondition: bp is not null, asserted in debug builds only. Adding the same breakpoint
		/// twice adds a second row and overwrites the map entry with the newer node.
		/// </summary>
		private void AddBreakpointNode(IBP bp)
		{
			try
			{
                _treeTableView.BeginUpdate();

                Debug.Assert(bp != null);
                BreakpointNode node = new BreakpointNode(bp);
                this.UnderlyingModel.AddRootNode(node);
                _bp2Node[bp] = node;
            }
            finally
			{
				_treeTableView.EndUpdate();
			}
		}
		
		private void RemoveBreakpointNode(IBP bp)
		{
			try
			{
				_treeTableView.BeginUpdate();

				// Breakpoints never added, such as those of another application, give null and
				// nothing is removed.
				BreakpointNode node = GetBreakpointNode(bp);
				if (node != null)
				{
					this.UnderlyingModel.RemoveRootNode(node);
					_bp2Node.Remove(bp);
				}
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}
		
		private BreakpointNode GetBreakpointNode(IBP bp)
		{
			Debug.Assert(bp != null);
			// The Hashtable indexer returns null for a missing key, so the cast yields null
			// instead of throwing.
			return (BreakpointNode)_bp2Node[bp];
		}
		
		private void OnBreakpointSet(object sender, BPEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			
			// Only breakpoints that implement IBP5 and are marked invisible are skipped;
			// breakpoints without IBP5 pass through.
			IBP5 bp = (e.Breakpoint as IBP5);
			if (bp != null && !bp.Visible)
				return;
			
			// For example, with no application set, or a breakpoint of another application,
			// nothing is added.
			if (_application != null && _application.ObjectGuid == e.Breakpoint.ApplicationGuid)
				AddBreakpointNode(e.Breakpoint);
		}
		
		private void OnBreakpointCleared(object sender, BPEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			
			IBP5 bp = (e.Breakpoint as IBP5);
			if (bp != null && !bp.Visible)
				return;
			
			// No application check is needed here, because RemoveBreakpointNode ignores
			// breakpoints that have no row.
			RemoveBreakpointNode(e.Breakpoint);
		}
		
		private void OnBreakpointChanged(object sender, BPEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			
			IBP5 bp = (e.Breakpoint as IBP5);
			if (bp != null && !bp.Visible)
				return;
			
			// Only the instance path is recomputed; the POU, location, condition, hit count
			// condition and task texts cached in the node keep their old values.
			BreakpointNode node = GetBreakpointNode(e.Breakpoint);
			if (node != null)
			{
				try
				{
					_treeTableView.BeginUpdate();
					node.UpdateInstancePath();
					// The event carries the node's index under the model's sentinel root, so the
					// view can redraw just that row.
					RaiseChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(node), node));
                }
                finally
				{
					_treeTableView.EndUpdate();
				}
			}
		}
	}
}
