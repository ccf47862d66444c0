using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.StaticAnalysisManager.Commands;
using PELTELOR.ElreVia.Utilities;
using TD.SandBar;

namespace _3S.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// The scroll pane which is included in the metrics standard view.
	/// It has columns representing the metrics and rows representing
	/// the different POUs.
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/sa_view_standard_metrics.htm")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class StandardMetricsView : UserControl, IView
	{
		#region membervariables

		/// <summary>
		/// The model which provides the data to be displayed.
		/// </summary>
		private MetricsModel _model;

		/// <summary>
		/// The scope in which the standard metrics were measured.
		/// </summary>
		private IScope _scope;

		/// <summary>
		/// Hashtable which maps from signatures to the result of the metrics
		/// for these signatures.
		/// This object is used to get the data which will be displayed
		/// by the tablemodel.
		/// </summary>
		private Dictionary<ISignature, Dictionary<Guid, IMetricResult>> _htMetricsResult;

		/// <summary>
		/// The Icon of this view which will be shown in the task bar.
		/// </summary>
		private static readonly Icon CALCULATE_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.StaticAnalysisManager.StaticAnalysisManager), "_3S.ElreVia.StaticAnalysisManager.Resources.MetricsSmall.ico");

		/// <summary>
		/// The icon of the context menu entry that copies the table to the clipboard.
		/// </summary>
		private static readonly Icon COPYTABLE_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.StaticAnalysisManager.StaticAnalysisManager), "_3S.ElreVia.StaticAnalysisManager.Resources.Copy.ico");

		/// <summary>
		/// The icon of the context menu entry that prints the table.
		/// </summary>
		private static readonly Icon PRINTTABLE_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.StaticAnalysisManager.StaticAnalysisManager), "_3S.ElreVia.StaticAnalysisManager.Resources.Print.ico");

		/// <summary>
		/// Variable needed to avoid context menu actions if LeftMouse Up
		/// was catched.
		/// </summary>
		private bool _bInContextMenu = false;

		/// <summary>
		/// Encapsulates the functionality for a metrics name header tooltip.
		/// </summary>
		private HeaderToolTipControl _httc = new HeaderToolTipControl();
		#endregion

		#region IView Members

		/// <summary>
		/// The constructor of the StandardMetricsView.
		/// </summary>
		public StandardMetricsView()
		{
			this.InitializeComponent();

			this._treeTableView.ColumnClick
				+= new ColumnClickEventHandler(this.OnColumnClick);
			this._treeTableView.MouseUp
				+= new MouseEventHandler(this.OnListViewMouseUp);

			// ViewClosing is subscribed only when the frame implements IFrame4. The handler is
			// static, so the frame's event holds no reference to this view; the closing view is
			// taken from the event arguments.
			if ( APEnvironment.Engine.Frame != null
				&& APEnvironment.Engine.Frame is IFrame4)
			{
				// IFrame4 is necessary to get the viewClosing event.
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing
					+= new ViewCancelEventHandler(OnViewClosing);
			}

			// Unsubscribed again in OnHandleDestroyed.
			APEnvironment.ObjectMgr.ProjectClosed
				+= new ProjectClosedEventHandler(this.OnProjectClosed);
		}

		/// <summary>
		/// The panes of this view.
		/// </summary>
		public Control[] Panes
		{
			get { return new Control[] { this._treeTableView }; }
		}

		/// <summary>
		/// The user control belonging to this view.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// The large icon of this view which will be shown in the task bar for large icons.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// The small icon of this view which will be shown in the task bar.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.StaticAnalysisManager.Resources.MetricsSmall.ico");
			}
		}

		/// <summary>
		/// The description of the view
		/// </summary>
		public string Description
		{
			get { return Strings.StandardMetricsViewDescription; }
		}

		/// <summary>
		/// The caption of the view.
		/// This can be specific if there are different instances of that view.
		/// For a better overview the caption should be extended
		/// </summary>
		public string Caption
		{
			get { return Strings.StandardMetricsViewName; }
		}

		/// <summary>
		/// Gives the view's default docking position.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Floating; }
		}

		/// <summary>
		/// Gets the possible docking positions of the view.
		/// These is a combination of IWorkspaceViewDocking and IApplicationView bits.
		/// </summary>
		public DockingPosition PossibleDockingPositions
		{
			// allow docking
			get { return DockingPosition.ViewDockingPositions | DockingPosition.Document | DockingPosition.Floating; }
		}

		#region IView Members

		/// <summary>
		/// The InstantView caller tests here the state of a command.
		/// </summary>
		/// <param name="commandGuid">The GUID of the view's command.</param>
		/// <returns>If an application command is handled by this insatnt view, it will be called with
		/// true/false to enable/disable it.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// Executes the application command with the passed GUID.
		/// </summary>
		/// <param name="commandGuid">The GUID of the command.</param>
		/// <remarks>Standard commands may be handled by the view in a special way:
		/// As soon as the view has the focus, the application cancels
		/// these commands and passes them to the view</remarks>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		#endregion

		#endregion

		#region Event Handling

		/// <summary>
		/// This function is called when the view control of this control
		/// is destroyed.
		/// </summary>
		/// <param name="e">Arguments of this event.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			APEnvironment.ObjectMgr.ProjectClosed
				-= new ProjectClosedEventHandler(this.OnProjectClosed);
		}

		/// <summary>
		/// This function is called when one project was closed in ELREVIA.
		/// If the project is the primary project this view will be closed.
		/// This function belongs to the event ProjectClosed
		/// defined in ELREVIA.
		/// </summary>
		/// <param name="sender">The object which sends this event.</param>
		/// <param name="e">Arguments of this event.</param>
		private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			// Only closing the primary project closes this view. Closing other projects leaves it
			// open.
			if (e.ProjectHandle == Common.PrimaryProjectHandle)
			{
				APEnvironment.Engine.Frame.CloseView(this as IView);
			}
		}

		/// <summary>
		/// This function is called when the standardmetricsview is closed
		/// by the user. The instance will be cleared to avoid its perstisity.
		/// </summary>
		/// <param name="sender">The object which sends this event.</param>
		/// <param name="e">Arguments of this event.</param>
		private static void OnViewClosing(object sender, ViewCancelEventArgs e)
		{
			// cleanup when a view gets closed
			if (e.View is StandardMetricsView)
			{
				(e.View as StandardMetricsView).Clear();
			}
		}

		/// <summary>
		/// This function is called when the user clicks at the header
		/// of a metrics. It sorts the POUs depending on the values of the
		/// chosen metrics.
		/// </summary>
		/// <param name="sender">The object which sends this event.</param>
		/// <param name="e">Arguments of this event.</param>
		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			// A column without a metric passes Guid.Empty to Sort.
			IStandardMetric metric = this._model.GetMetric(e.Column);
			Guid metricGuid = Guid.Empty;
			if (metric != null)
			{
				metricGuid = metric.MetricGuid;
			}
			this._model.Sort(metricGuid);
		}

		/// <summary>
		/// This function is called when pressing a mouse button over the list view.
		/// It will be used to show a context menu.
		/// </summary>
		/// <param name="sender">The object which sends this event.</param>
		/// <param name="e">Arguments of this event.</param>
		private void OnListViewMouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				// Set while the context menu is open. Show does not return until the menu closes,
				// so a further mouse-up in that time is ignored.
				if (this._bInContextMenu)
				{
					return;
				}

				// Only buttons other than the left one open the menu.
				if (e.Button == MouseButtons.Left)
				{
					return;
				}

				// create a list of all metrices with their associated general model indices which
				// are sort of metrics:
				List<IStandardMetric> alMetrics = new List<IStandardMetric>();
				List<int> alResultIndices = new List<int>();
				// Column 0 holds the names, so metrics start at column 1. Only metrics with both a
				// lower and an upper limit are collected, as input for the Kiviat diagram.
				// alResultIndices holds each metric's column index at the same list position.
				for (int i = 1; i < this._model.ColumnCount; i++)
				{
					IStandardMetric metric = this._model.GetMetric(i);
					float fLimit;
					bool bBool1 = metric.GetLowerLimit(out fLimit);
					bool bBool2 = metric.GetUpperLimit(out fLimit);
					// upper and lower limit is necessary:
					if (bBool1 && bBool2)
					{
						alMetrics.Add(metric);
						alResultIndices.Add(i);
					}
				}

				// collect selected POUs
				List<MetricsResultNode> alResults = new List<MetricsResultNode>();
				for (int i = 0; i < this._model.ChildCount; i++)
				{
					if (this._model.IsSelected(i))
					{
						alResults.Add(this._model.GetChild(i));
					}
				}

				// The finally block resets this flag on every exit. That includes a dismissed menu
				// and any exception, which is swallowed.
				this._bInContextMenu = true;

				ViewStandardMetricsCommand viewCommand = new ViewStandardMetricsCommand();
				MenuButtonItem button = this.CreateContextMenu(e, alMetrics, alResults, viewCommand);

				if (button == null)
				{
					return;
				}


				// The Tag holds the action key that ExecuteContextMenu switches on.
				string stResult = button.Tag as string;
				if (stResult != null)
				{
					this.ExecuteContextMenu(alMetrics, alResultIndices, alResults, viewCommand, stResult);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this._bInContextMenu = false;
			}
		}

		/// <summary>
		/// This function will be called when the user selects an entry in the context menu.
		/// It executes the action which belongs to the selected context menu entry.
		/// </summary>
		/// <param name="alMetrics">All metrics on which the sorting may be based on.</param>
		/// <param name="alResultIndices">The column indices of all of the metrics in alMetrics.</param>
		/// <param name="alResults">The nodes on which the actions will be performed.</param>
		/// <param name="viewCommand">The function which opens the standard metrics view.</param>
		/// <param name="stResult">A string indentifying the selected context menu entry.</param>
		private void ExecuteContextMenu(List<IStandardMetric> alMetrics, List<int> alResultIndices,
			List<MetricsResultNode> alResults, ViewStandardMetricsCommand viewCommand, string stResult)
		{
			switch (stResult)
			{
				case "calculate":
					{
						viewCommand.ExecuteBatch(new string[0]);
						break;
					}
				case "copy":
					{
						StringBuilder sb = new StringBuilder();
						this._model.Export(sb, "\t", false);
						// Copy ExportString to Clipboard
						this.PutTextIntoClipboard(sb.ToString());
						break;
					}
				case "export":
					{
						string stFileName = CalculateAndExportStandardMetricsCommand.SelectExportFilename(this);
						if (stFileName != null)
						{
							CalculateAndExportStandardMetricsCommand.Export(this._model, stFileName, true);
						}
						break;
					}
				case "print":
					{
						this._model.Print();
						break;
					}
				case "configure":
					{
						ConfigureMetricsDialog form
							= new ConfigureMetricsDialog();
						if (form.ShowDialog(this) == DialogResult.OK)
						{
							// Settings are saved before CheckLimits and Refill run, so both work
							// on the newly stored configuration.
							form.SaveSettings();

							// Check Limits of all Metrics and invalidate results with limits too close...
							this.CheckLimits();

							this.Refill();
						}
						break;
					}
				case "kiviat":
					{
						KiviatDiagram diagram
							= new KiviatDiagram(alMetrics, alResultIndices, alResults);
						diagram.ShowDialog();
						break;
					}
				case "openpou":
					{
						//Open POU (if only 1 result)
						MetricsResultNode node = alResults[0];

						// The entry is enabled only for exactly one selected row, so alResults[0]
						// exists. The object is looked up in the primary project, unless the
						// signature belongs to a library whose project can be found.
						int nProjectHandle = Common.PrimaryProjectHandle;

						// is it a library?
						if (Common.IsLibrarySignature(node.Signature))
						{
							IProject projLib
								= Common.GetProjectByLibraryId(node.Signature.LibraryPath);
							if (projLib != null)
							{
								nProjectHandle = projLib.Handle;
							}
						}

						Guid guidObj = node.Signature.ObjectGuid;
						// An object that no longer exists is skipped without a message.
						if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObj))
						{
							IMetaObjectStub objStub
								= APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObj);
							Type type = objStub.ObjectType;
							Type[] embeddedTypes = objStub.EmbeddedObjectTypes;

							Guid viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);

							APEnvironment.Engine.Frame.OpenEditorView(objStub, viewFactory, null);
						}
						break;
					}
				default:
					{
						break;
					}
			}
		}

		#endregion

		#region Functions/Procedures

		/// <summary>
		/// Creates the complete context menu.
		/// </summary>
		/// <param name="e">Arguments of the event of the context menu.
		/// This is neccessary to know where to show the menu..</param>
		/// <param name="alMetrics">All metrics on which the sorting may be based on.</param>
		/// <param name="alResults">The nodes on which the actions will be performed.</param>
		/// <param name="viewCommand">The function which opens the standard metrics view.</param>
		/// <returns>The context menu entry selected by th user. Null if user canceled the context menu.</returns>
		private MenuButtonItem CreateContextMenu(MouseEventArgs e, List<IStandardMetric> alMetrics,
			List<MetricsResultNode> alResults, ViewStandardMetricsCommand viewCommand)
		{
			MenuBar menuBar = new MenuBar();
			// One MenuBarItem collects all entries. Their Tag strings must match the cases in
			// ExecuteContextMenu.
			MenuBarItem menuBarItem = new MenuBarItem("");

			// Add new menu button items to the context menu
			MenuButtonItem mbi_Calc = new MenuButtonItem(Strings.Calculate);
			mbi_Calc.Tag = "calculate";
			mbi_Calc.Enabled = viewCommand.Enabled;
			mbi_Calc.BeginGroup = true;
			mbi_Calc.Icon = CALCULATE_ICON;
			menuBarItem.Items.Add(mbi_Calc);

			MenuButtonItem mbi_Copy = new MenuButtonItem(Strings.CopyTable);
			mbi_Copy.Tag = "copy";
			mbi_Copy.Enabled = true;
			mbi_Copy.BeginGroup = true;
			mbi_Copy.Icon = COPYTABLE_ICON;
			menuBarItem.Items.Add(mbi_Copy);

			MenuButtonItem mbi_Print = new MenuButtonItem(Strings.PrintTable);
			mbi_Print.Tag = "print";
			mbi_Print.Enabled = true;
			mbi_Print.BeginGroup = false;
			mbi_Print.Icon = PRINTTABLE_ICON;
			menuBarItem.Items.Add(mbi_Print);

			MenuButtonItem mbi_Export = new MenuButtonItem(Strings.ExportTable);
			mbi_Export.Tag = "export";
			mbi_Export.Enabled = true;
			mbi_Export.BeginGroup = false;
			mbi_Export.Icon = null;
			menuBarItem.Items.Add(mbi_Export);

			MenuButtonItem mbi_Kiviat = new MenuButtonItem(Strings.KiviatDiagram);
			mbi_Kiviat.Tag = "kiviat";
			// The Kiviat diagram needs at least three metrics with both limits and between 1 and
			// 25 selected rows.
			mbi_Kiviat.Enabled = (alMetrics.Count > 2) && (alResults.Count > 0) && (alResults.Count < 26);
			mbi_Kiviat.BeginGroup = true;
			mbi_Kiviat.Icon = null;
			menuBarItem.Items.Add(mbi_Kiviat);

			MenuButtonItem mbi_Configure = new MenuButtonItem(Strings.Configure);
			mbi_Configure.Tag = "configure";
			mbi_Configure.Enabled = true;
			mbi_Configure.BeginGroup = true;
			mbi_Configure.Icon = null;
			menuBarItem.Items.Add(mbi_Configure);

			MenuButtonItem mbi_OpenPOU = new MenuButtonItem(Strings.OpenPou);
			mbi_OpenPOU.Tag = "openpou";
			mbi_OpenPOU.Enabled = (alResults.Count == 1);
			mbi_OpenPOU.BeginGroup = true;
			mbi_OpenPOU.Icon = null;
			menuBarItem.Items.Add(mbi_OpenPOU);

			menuBar.Items.Add(menuBarItem);

			// Show returns the chosen entry, or null when the menu is dismissed.
			return menuBarItem.Show(this, new Point(e.X, e.Y));
		}

		/// <summary>
		/// Refill the standard view with new updated metric data.
		/// </summary>
		/// <param name="htMetricsResult">The data which serves as base for
		/// the data which will be displayed.</param>
		/// <param name="scope">The scope in which the metrices have been calculated.</param>
		public void Refill(Dictionary<ISignature, Dictionary<Guid, IMetricResult>> htMetricsResult, IScope scope)
		{
			// Clear sets _htMetricsResult to null, so the new results must be assigned after it,
			// not before.
			this.Clear();
			this._scope = scope;
			this._htMetricsResult = htMetricsResult;
			this.Refill();
		}

		/// <summary>
		/// Refill the view - but keep the sorting order.
		/// </summary>
		public void Refill()
		{
			bool bDescending = false;
			Guid guidMetric = Guid.Empty;
			// The sort metric and direction are read from the old model before it is replaced.
			// Clear leaves _model set, so this still works when called from
			// Refill(htMetricsResult, scope).
			if (this._model != null)
			{
				guidMetric = this._model.GuidLastSortedMetrix;
				bDescending = !(this._model.LastSortedAscending);
			}

			// create a new model and refill the model with 
			// the data from the hashtable
			this._model = new MetricsModel(this._treeTableView, this._htMetricsResult, this._scope);

			// The model is attached to the view before filling. Widths and the header tooltip are
			// set afterwards, once the columns exist.
			this._treeTableView.Model = this._model;

			// The old direction is stored negated before Refill(guidMetric) runs, so these two
			// steps must be changed together.
			this._model.LastSortedAscending = bDescending;

			this._model.Refill(guidMetric);

			this.UpdateColumnWidths();

			// Called on every refill because the tooltip control reads the model and the first
			// column from the view.
			this._httc.AssignHeader(this._treeTableView);
		}

		/// <summary>
		/// Check all results
		/// </summary>
		public void CheckLimits()
		{
			// There is nothing to check before any results are set or after Clear.
			if (this._htMetricsResult == null)
			{
				return;
			}

			// For all signatures
			foreach (ISignature signature in this._htMetricsResult.Keys)
			{
				// For all metrices
				foreach (Guid guidMetric in this._htMetricsResult[signature].Keys)
				{
					Common.SAM.GetMetric(guidMetric).LimitChanged(this._htMetricsResult[signature][guidMetric]);
				}
			}
		}

		/// <summary>
		/// Clears the metrics table by deleting all objects and calling clear for the table model
		/// </summary>
		public void Clear()
		{
			if (this._model != null)
			{
				this._model.Clear();
			}

			this._htMetricsResult = null;
		}

		/// <summary>
		/// Recalculate width of the columns (depending on the number of metrices)
		/// </summary>
		private void UpdateColumnWidths()
		{
			// Nothing is sized without a model or without columns.
			if ((this._model == null) || (this._model.ColumnCount == 0))
			{
				return;
			}


			this._treeTableView.SuspendLayout();
			try
			{
				// Reserve some space for the vertical scroll bar if columns are not too narrow
				int nProportionalColumnWidth = (this._treeTableView.Width - 25) / this._treeTableView.Columns.Count;
				int nColumn0Width = nProportionalColumnWidth;
				if (nColumn0Width < 200 && this._treeTableView.Columns.Count > 1)
				{
					nProportionalColumnWidth = (this._treeTableView.Width - 25 - 200) / (this._treeTableView.Columns.Count - 1);
					nColumn0Width = 200;

				}
				if (nProportionalColumnWidth < 42)
				{
					nProportionalColumnWidth = 42;
				}

				for (int i = 0; i < this._model.ColumnCount; i++)
				{
					if (i == 0)
					{
						// First column contains the names
						this._treeTableView.Columns[i].Width = nColumn0Width;
					}
					else
					{
						this._treeTableView.Columns[i].Width = nProportionalColumnWidth;
					}
				}

			}
			finally
			{
				this._treeTableView.ResumeLayout();
			}

		}

		/// <summary>
		/// The node currently selected or null if there is no selection.
		/// This property solves the problem that a selected node could be deleted
		/// but SelectedNodes() still returns the deleted node.
		/// </summary>
		private MetricsResultNode SelectedNode
		{
			get
			{
				if (this._treeTableView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode node = this._treeTableView.SelectedNodes[0];
					return this._treeTableView.GetModelNode(node) as MetricsResultNode;
				}
				return null;
			}
		}

		/// <summary>
		/// Try to set the clipboard text several times, sleep a little in between
		/// </summary>
		/// <param name="stText">The text to be copied to the clipboard</param>
		private void PutTextIntoClipboard(string stText)
		{
			// Up to five attempts, 100 ms apart. The copy flag asks Windows to keep the text on
			// the clipboard after the program exits.
			for (int i = 0; i < 5; i++)
			{
				try
				{
					Clipboard.SetDataObject(stText, true);
				}
				catch (ExternalException)
				{
					// check whether there's a value in the clipboard that matches. Accessing
					// the clipboard sometimes fails spuriously, so stall a little bit and retry
					// if that fails too
					try
					{
						IDataObject obj = Clipboard.GetDataObject();
						if (obj != null
							&& obj.GetDataPresent(DataFormats.StringFormat)
							&& (obj.GetData(DataFormats.StringFormat) as string) == stText)
						{
							break;
						}
					}
					catch
					{
					}
					// sleep a little bit and retry
					Thread.Sleep(100);
					continue;
				}
				// Reached after a successful set, which ends the retries.
				break;
			}

		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardMetricsView));
			this._treeTableView = new TreeTableView();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = true;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treeTableView.HideSelection = true;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = false;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			// 
			// StandardMetricsView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._treeTableView);
			resources.ApplyResources(this, "$this");
			this.Name = "StandardMetricsView";
			this.ResumeLayout(false);

		}

		#endregion
		private TreeTableView _treeTableView;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Encapculates the functionality for the metrix name header tooltip.
		/// </summary>
		#region HeaderTooltipControl
		private class HeaderToolTipControl : NativeWindow
		{

			/// <summary>
			/// Tooltip member variable
			/// </summary>
			private ToolTip _toolTip = new ToolTip();

			private TreeTableView _ttv;
			private ListView _listView;
			private MetricsModel _model;
			/// <summary>
			/// _ptrHeader is the list view's header window. _rectHeader is that window's rectangle
			/// in screen coordinates, as returned by GetWindowRect.
			/// </summary>
			private IntPtr _ptrHeader;
			private RECT _rectHeader;

			// TME_HOVER | TME_LEAVE
			private static readonly uint HOVERLEAVE = 3;

			/// <summary>
			/// Assign the headerview to the tooltip control
			/// </summary>
			/// <param name="ttv">TreeTableView</param>
			public void AssignHeader(TreeTableView ttv)
			{
				// Refill calls this again for each new model. The previously attached window is
				// released first, and WndProc then receives the new header's messages.
				this._ttv = ttv;
				this._model = ttv.Model as MetricsModel;
				this._listView = this._ttv.Columns[0].ListView;

				// Find the ColumnHeader handle (LVM_GETHEADER)
				this._ptrHeader = (IntPtr)(User32.SendMessage((IntPtr)(this._listView as Control).Handle, 0x101f, 0u, 0u));

				// Find the location of the header.  
				User32.GetWindowRect(this._ptrHeader, ref this._rectHeader);

				// Release previous handle and assign
				this.ReleaseHandle();
				this.AssignHandle(this._ptrHeader);

				// Tell Windows we want to know if the mouse cursor enters or leaves the Column Header
				TrackMouseEvents(HOVERLEAVE);
			}

			/// <summary>
			/// Register mouse tracking events
			/// </summary>
			/// <param name="uiFlags">Which flags to register</param>
			private void TrackMouseEvents(uint uiFlags)
			{
				TRACKMOUSEEVENTS tme;
				tme = new TRACKMOUSEEVENTS();
				// cbSize must hold the structure size, or TrackMouseEvent rejects the call.
				tme.cbSize = (uint)Marshal.SizeOf(typeof(TRACKMOUSEEVENTS));
				tme.dwFlags = uiFlags;
				tme.hWnd = this._ptrHeader;
				// allow some time before showing the tip when the mouse cursor stays still
				tme.dwHoverTime = 100;
				// Tracking ends after each hover or leave message, so WndProc re-arms it on every
				// mouse move.
				User32.TrackMouseEvent(ref tme);
			}

			/// <summary>
			/// Get the column at this location
			/// </summary>
			/// <param name="x">x</param>
			/// <param name="y">y</param>
			/// <returns>Column Index</returns>
			private int GetColumnAt(int x, int y)
			{
				// Find which column was clicked in (LVM_SUBITEMHITTEST)
				LVHITTESTINFO lvhi;
				lvhi = new LVHITTESTINFO();
				lvhi.pt = new POINT();
				lvhi.pt.X = x;
				lvhi.pt.Y = y;
				// The hit test runs on the list view, not on the header. iSubItem is the column
				// index, and the caller rejects values outside the column range.
				User32.SendMessage(this._listView.Handle, 0x1039, 0u, ref lvhi);

				return lvhi.iSubItem;
			}

			/// <summary>
			/// WndProc
			/// </summary>
			/// <param name="msg">Message</param>
			protected override void WndProc(ref Message msg)
			{
				switch (msg.Msg)
				{
					// 0x02A1 = WM_MOUSEHOVER
					case 0x02A1:
						Point pnt = this._listView.PointToClient(Control.MousePosition);
						int y = this._rectHeader.bottom - this._rectHeader.top + 10;
						int iColumn = this.GetColumnAt(pnt.X, y);
						// Outside any column the tooltip is hidden, and base WndProc is skipped
						// for this message.
						if (iColumn < 0 || iColumn >= this._ttv.Columns.Count)
						{
							this._toolTip.Hide(this._listView);
							return;
						}

						// Check for 1st column containing the names, we don't need tooltip for that column
						if (iColumn > 0)
						{

							IStandardMetric metric = this._model.GetMetric(iColumn);
							// The tooltip appears only with the arrow cursor, so it stays hidden
							// while another cursor, such as the column resize cursor, is shown. It
							// is placed 24 pixels below the pointer.
							if (metric != null
								&& Cursor.Current == Cursors.Arrow)
							{
								// show the metrics name while hovering over the header
								this._toolTip.Show(metric.Name, this._listView, pnt.X, pnt.Y + 24);
							}
							else
							{
								this._toolTip.Hide(this._listView);
							}
						}

						//allow cursor updates...
						break;
					case 0x02A3: // WM_MOUSELEAVE
						this._toolTip.Hide(this._listView);
						break;
					case 0x200: // WM_MOUSEMOVE
						if (Cursor.Current != Cursors.Arrow)
						{
							this._toolTip.Hide(this._listView);
						}
						// keep tracking for the next hover/leave event
						TrackMouseEvents(HOVERLEAVE);
						break;

				}
				// All messages, including those handled above, are passed on to the header's own
				// handler, so it keeps its normal behaviour, such as cursor updates.
				base.WndProc(ref msg);
			}
		}
		#endregion HeaderTooltipControl
	}
}
