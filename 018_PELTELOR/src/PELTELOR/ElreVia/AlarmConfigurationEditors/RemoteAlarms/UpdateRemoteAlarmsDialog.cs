/*
 * Builds a three-level checkable tree of data sources, their alarm configurations, and each
 * configuration's alarm classes and groups. It merges what the project's data sources last
 * reported by browsing with the alarm configuration already stored for remote devices. Stored
 * entries are pre-checked, and stored entries the browse results no longer contain are added as
 * checked but marked unavailable. The constructor fills the tree once, mouse and link handlers
 * then edit check states through the shared model, and the SelectedDataSources property reads the
 * checked items back out per data source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	/// <summary>
	/// Modal OK/Cancel dialog; callers read SelectedDataSources after it closes, since the property
	/// walks the live tree view.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_update_alarm_classes_and_groups.htm")]
	public class UpdateRemoteAlarmsDialog : Form
	{
		#region Constructors (1) 

		public UpdateRemoteAlarmsDialog(IDataSourcesObject dataSources, IRemoteAlarmsObject remoteAlarms)
		{
			InitializeComponent();
			// The model is bound to the view before Refill runs, because Refill adds every node
			// through _model.
			_model = new UpdateRemoteAlarmsModel(_ttvGroupsAndClasses);
			_ttvGroupsAndClasses.Model = _model;
			Refill(dataSources, remoteAlarms);
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// For each data source, picks one alarm configuration with at least one checked class or
		/// group, then returns its checked classes with their mapped local class and its checked
		/// groups with their alarm counts; data sources with nothing checked are left out.
		/// </summary>
		internal IEnumerable<SelectedDataSources> SelectedDataSources
		{
			get
			{
				LList<SelectedDataSources> models = new LList<SelectedDataSources>();

				foreach (TreeTableViewNode dataSourceNode in _ttvGroupsAndClasses.Nodes)
				{
					LList<Tuple<string, string>> alarmClasses = new LList<Tuple<string, string>>();
					LList<Tuple<string, int>> alarmGroups = new LList<Tuple<string, int>>();
					DataSourceTreeTableNode dataSourceModelNode = (DataSourceTreeTableNode)_ttvGroupsAndClasses.GetModelNode(dataSourceNode);
					// Data source nodes built from remote devices alone still get a configuration
					// child, so this mainly guards against an empty node.
					if (dataSourceModelNode.ChildCount > 0)
					{
						// First pass: a configuration qualifies as soon as any one of its children
						// is checked, hence the break.
						LList<AlarmConfigInfoTreeTableNode> selectedConfiginfos = new LList<AlarmConfigInfoTreeTableNode>();
						foreach (AlarmConfigInfoTreeTableNode configInfoNode in dataSourceModelNode.Children)
						{
							foreach (AbstractAlarmConfigInfoTreeTableNode alarmsInfoNode in configInfoNode.Children)
							{
								if (alarmsInfoNode.CheckState == CheckState.Checked)
								{
									selectedConfiginfos.Add(configInfoNode);
									break;
								}
							}
						}

						foreach (AlarmConfigInfoTreeTableNode configInfoNode in selectedConfiginfos)
						{
							// When several configurations qualify, unavailable ones are skipped; a
							// lone qualifier is used even if unavailable. Example: A available and
							// B unavailable both have checks, so A is used; if only B has checks,
							// B is used.
							if ((selectedConfiginfos.Count <= 1) || (configInfoNode.Unavailable == false))
							{
								foreach (AbstractAlarmConfigInfoTreeTableNode alarmsInfoNode in configInfoNode.Children)
								{
									if (alarmsInfoNode.CheckState == CheckState.Checked)
									{
										if (alarmsInfoNode is AlarmClassTreeTableNode)
										{
											alarmClasses.Add(new Tuple<string, string>(alarmsInfoNode.Name, (alarmsInfoNode as AlarmClassTreeTableNode).MappedLocalAlarmClass));
										}
										else
										{
											alarmGroups.Add(new Tuple<string, int>(alarmsInfoNode.Name, (alarmsInfoNode as AlarmGroupTreeTableNode).CountAlarms));
										}
									}
								}
								if (alarmClasses.Count > 0 || alarmGroups.Count > 0)
								{
									models.Add(new SelectedDataSources(dataSourceModelNode.Name, configInfoNode.ConfigInfo, alarmClasses, alarmGroups));
								}
								// Only the first configuration that passes the test contributes,
								// so each data source yields at most one entry.
								break;
							}
						}
					}
				}

				return models;
			}
		}

		#endregion Properties 

		#region Methods 

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateRemoteAlarmsDialog));
			this._ttvGroupsAndClasses = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._llDeselectNotAvailableItems = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// _ttvGroupsAndClasses
			// 
			this._ttvGroupsAndClasses.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvGroupsAndClasses, "_ttvGroupsAndClasses");
			this._ttvGroupsAndClasses.AutoRestoreSelection = true;
			this._ttvGroupsAndClasses.BackColor = System.Drawing.SystemColors.Window;
			this._ttvGroupsAndClasses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvGroupsAndClasses.DoNotShrinkColumnsAutomatically = false;
			this._ttvGroupsAndClasses.ForceFocusOnClick = false;
			this._ttvGroupsAndClasses.GridLines = true;
			this._ttvGroupsAndClasses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvGroupsAndClasses.ImmediateEdit = true;
			this._ttvGroupsAndClasses.Indent = 20;
			this._ttvGroupsAndClasses.KeepColumnWidthsAdjusted = false;
			this._ttvGroupsAndClasses.Model = null;
			this._ttvGroupsAndClasses.MultiSelect = true;
			this._ttvGroupsAndClasses.Name = "_ttvGroupsAndClasses";
			this._ttvGroupsAndClasses.NoSearchStrings = false;
			this._ttvGroupsAndClasses.OnlyWhenFocused = false;
			this._ttvGroupsAndClasses.OpenEditOnDblClk = true;
			this._ttvGroupsAndClasses.ReadOnly = false;
			this._ttvGroupsAndClasses.Scrollable = true;
			this._ttvGroupsAndClasses.ShowLines = true;
			this._ttvGroupsAndClasses.ShowPlusMinus = true;
			this._ttvGroupsAndClasses.ShowRootLines = true;
			this._ttvGroupsAndClasses.SmallImageList = null;
			this._ttvGroupsAndClasses.ToggleOnDblClk = false;
			this._ttvGroupsAndClasses.SizeChanged += new System.EventHandler(this.OnTreeTableViewSizeChanged);
			this._ttvGroupsAndClasses.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
			this._ttvGroupsAndClasses.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseUp);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _llDeselectNotAvailableItems
			// 
			resources.ApplyResources(this._llDeselectNotAvailableItems, "_llDeselectNotAvailableItems");
			this._llDeselectNotAvailableItems.Name = "_llDeselectNotAvailableItems";
			this._llDeselectNotAvailableItems.TabStop = true;
			this._llDeselectNotAvailableItems.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnDeselectNotAvailableItemsLinkClicked);
			// 
			// UpdateRemoteAlarmsDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._llDeselectNotAvailableItems);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._ttvGroupsAndClasses);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateRemoteAlarmsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Hides the link, then unchecks every node flagged unavailable at data source,
		/// configuration and alarm level in a single SetCheckState call.
		/// </summary>
		private void OnDeselectNotAvailableItemsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_llDeselectNotAvailableItems.Visible = false;
			LList<AbstractUpdateRemoteAlarmsTreeTableNode> unavailableNodes = new LList<AbstractUpdateRemoteAlarmsTreeTableNode>();
			if (_model.Sentinel.ChildCount > 0)
			{
				for (int dataSourceIndex = 0; dataSourceIndex < _model.Sentinel.ChildCount; dataSourceIndex++)
				{
					// Direct children of the model's sentinel are data source nodes; the cast
					// result is not null-checked.
					DataSourceTreeTableNode dataSourceNode = _model.Sentinel.GetChild(dataSourceIndex) as DataSourceTreeTableNode;
					if (dataSourceNode.Unavailable)
					{
						unavailableNodes.Add(dataSourceNode);
					}

					foreach (AlarmConfigInfoTreeTableNode configInfoNode in dataSourceNode.Children)
					{
						if (configInfoNode.Unavailable)
						{
							unavailableNodes.Add(configInfoNode);
						}

						foreach (AbstractAlarmConfigInfoTreeTableNode alarmInfoNode in configInfoNode.Children)
						{
							if (alarmInfoNode.Unavailable)
							{
								unavailableNodes.Add(alarmInfoNode);
							}
						}
					}
				}
				try
				{
					// BeginUpdate/EndUpdate in try/finally so the view is re-enabled even if
					// SetCheckState throws.
					_ttvGroupsAndClasses.BeginUpdate();
					if (unavailableNodes.Count > 0)
					{
						_model.SetCheckState(unavailableNodes, CheckState.Unchecked);
					}
				}
				finally
				{
					_ttvGroupsAndClasses.EndUpdate();
				}
			}
		}

		private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
		{
			UpdateColumnWidths();
		}

		/// <summary>
		/// Right clicks are ignored; a left or other click toggles a checkbox only when it lands in
		/// the 20-pixel strip starting at the left of the first column's plus/minus area of the
		/// clicked row.
		/// </summary>
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			TreeTableViewNode node = _ttvGroupsAndClasses.GetNodeAt(e.X, e.Y);
			AbstractUpdateRemoteAlarmsTreeTableNode modelNode = _ttvGroupsAndClasses.GetModelNode(node) as AbstractUpdateRemoteAlarmsTreeTableNode;
			if (modelNode != null)
			{
				// detect & handle checkbox click
				Rectangle rcLabel = node.GetBounds(0, CellBoundsPortion.PlusMinus);
				Rectangle rcCheckBox = new Rectangle(rcLabel.X, rcLabel.Y, 20, rcLabel.Height);
				if (rcCheckBox.Contains(e.X, e.Y))
				{
					try
					{
						_ttvGroupsAndClasses.BeginUpdate();
						Cursor = Cursors.WaitCursor;
						// HandleCheckBoxClick yields the state to apply; the node itself is then
						// set through SetCheckState with any others.
						CheckState checkState = modelNode.HandleCheckBoxClick();
						// collect nodes that should be changed:
						LList<AbstractUpdateRemoteAlarmsTreeTableNode> nodes = new LList<AbstractUpdateRemoteAlarmsTreeTableNode>();
						// Clicking the checkbox of a selected row applies the new state to the
						// whole selection, and remembers those model nodes so
						// OnTreeTableViewMouseUp can mark them selected again after the click.
						if (node.Selected)
						{
							// if node that is clicked is selected then all selected nodes should be changed
							_nodesToBeReselectedInMouseUp = new List<ITreeTableNode>();
							foreach (TreeTableViewNode viewNode in _ttvGroupsAndClasses.SelectedNodes)
							{
								AbstractUpdateRemoteAlarmsTreeTableNode currModelNode = _ttvGroupsAndClasses.GetModelNode(viewNode) as AbstractUpdateRemoteAlarmsTreeTableNode;
								if (currModelNode != null)
								{
									nodes.Add(currModelNode);
									_nodesToBeReselectedInMouseUp.Add(currModelNode);
								}
							}
						}
						else
						{
							// otherwise only the checkbox clicked node should be changed
							nodes.Add(modelNode);
						}
						// now set check state for all selected/clicked nodes
						_model.SetCheckState(nodes, checkState);
					}
					finally
					{
						Cursor = Cursors.Default;
						_ttvGroupsAndClasses.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Runs after a checkbox click on a selected row; re-selects the remembered model nodes
		/// that still have a view node and clears the list so later mouse-ups do nothing.
		/// </summary>
		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
		{
			if (_nodesToBeReselectedInMouseUp != null)
			{
				try
				{
					_ttvGroupsAndClasses.BeginUpdate();
					foreach (ITreeTableNode modelNode in _nodesToBeReselectedInMouseUp)
					{
						TreeTableViewNode viewNode = _ttvGroupsAndClasses.GetViewNode(modelNode);
						if (viewNode != null)
						{
							viewNode.Selected = true;
						}
					}
					_nodesToBeReselectedInMouseUp = null;
				}
				finally
				{
					_ttvGroupsAndClasses.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Builds the whole tree. Checked means the item exists in the stored remote configuration;
		/// the last argument true marks nodes that come only from that stored configuration.
		/// </summary>
		private void Refill(PELTELOR.ElreVia.DataSourcesObject.IDataSourcesObject dataSources, PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms.IRemoteAlarmsObject remoteAlarms)
		{
			_llDeselectNotAvailableItems.Visible = false;
			try
			{
				_ttvGroupsAndClasses.BeginUpdate();
				// Names of data sources that received a node, used at the end to find stored
				// remote devices with no project data source.
				LList<string> dataSourcesInTree = new LList<string>();
				foreach (Guid guidDataSource in dataSources.MetaObject.SubObjectGuids)
				{
					IMetaObject dataSourceMeta = APEnvironment.ObjectMgr.GetObjectToRead(dataSources.MetaObject.ProjectHandle, guidDataSource);
					if (dataSourceMeta.Object is IDataSourceObject)
					{
						IDataSourceObject dataSource = dataSourceMeta.Object as IDataSourceObject;
						// Stored remote devices are matched to project data sources by name only.
						IRemoteDevice remoteDatasource = (remoteAlarms.RemoteDevices == null) ? null : remoteAlarms.RemoteDevices.FirstOrDefault(x => x.Name == dataSource.MetaObject.Name);
						DataSourceTreeTableNode dataSourceNode = null;
						LList<string> remoteConfigurations = new LList<string>();
						// A data source whose browse info has no alarm classes or groups gets no
						// node here.
						if (dataSource.LastAdditionalBrowseInfoResult != null)
						{
							foreach (IAdditionalBrowseInfo additionalInfo in dataSource.LastAdditionalBrowseInfoResult)
							{
								if (additionalInfo is IAlarmConfigInfo2)
								{
									IAlarmConfigInfo2 alarmInfo = (IAlarmConfigInfo2)additionalInfo;
									IAlarmClassInfo[] alarmClasses = alarmInfo.GetAlarmClasses();
									IAlarmGroupInfo[] alarmGroups = alarmInfo.GetAlarmGroups();
									if ((alarmClasses != null && alarmClasses.Length > 0)
									|| (alarmGroups != null && alarmGroups.Length > 0))
									{
										if (dataSourceNode == null)
										{
											// The data source node is created lazily, on the first
											// configuration that has classes or groups.
											dataSourceNode = _model.AddDataSourceNode(dataSource.MetaObject.Name, CheckState.Unchecked, false);
											dataSourcesInTree.Add(dataSource.MetaObject.Name);
										}
										AlarmConfigInfoTreeTableNode alarmsInfoNode = _model.AddAlarmConfigInfoNode(dataSourceNode, alarmInfo, CheckState.Unchecked, false);
										// Applications seen in browse results; a stored
										// configuration whose application is not among them is
										// added as unavailable further down.
										remoteConfigurations.Add(alarmInfo.Application);
										// add available alarm classes and groups
										LList<string> alarmClassNodesInTree = new LList<string>();
										LList<string> alarmGroupNodesInTree = new LList<string>();
										if (alarmClasses != null)
										{
											foreach (IAlarmClassInfo alarmClass in alarmClasses)
											{
												// A browsed class is pre-checked only when the
												// stored configuration has the same application and
												// a class of the same name; its mapped local alarm
												// class is then carried over.
												IRemoteAlarmClass remoteAlarmClass = (remoteDatasource != null) && (remoteDatasource.AlarmConfiguration.Application == alarmInfo.Application) && (remoteDatasource.AlarmConfiguration.AlarmClasses != null) ? remoteDatasource.AlarmConfiguration.AlarmClasses.FirstOrDefault(x => x.Name == alarmClass.Name) : null;
												if (remoteAlarmClass != null)
												{
													_model.AddAlarmClassNode(alarmsInfoNode, alarmClass.Name, remoteAlarmClass.MappedLocalAlarmClass, CheckState.Checked, false);
												}
												else
												{
													_model.AddAlarmClassNode(alarmsInfoNode, alarmClass.Name, CheckState.Unchecked, false);
												}
												alarmClassNodesInTree.Add(alarmClass.Name);
											}
										}

										// add not available alarm classes
										if (remoteDatasource != null)
										{
											// Stored classes of the same application that browsing
											// did not report are added checked and unavailable,
											// and the link to deselect them is shown.
											if ((remoteDatasource.AlarmConfiguration.Application == alarmInfo.Application) && (remoteDatasource.AlarmConfiguration.AlarmClasses != null))
											{
												foreach (IRemoteAlarmClass remoteAlarmClass in remoteDatasource.AlarmConfiguration.AlarmClasses)
												{
													if (!alarmClassNodesInTree.Contains(remoteAlarmClass.Name))
													{
														_model.AddAlarmClassNode(alarmsInfoNode, remoteAlarmClass.Name, remoteAlarmClass.MappedLocalAlarmClass, CheckState.Checked, true);
														_llDeselectNotAvailableItems.Visible = true;
													}
												}
											}
										}
										// add available alarms groups
										if (alarmGroups != null)
										{
											foreach (IAlarmGroupInfo alarmGroup in alarmGroups)
											{
												IRemoteAlarmGroup remoteAlarmGroup = (remoteDatasource != null) && (remoteDatasource.AlarmConfiguration.Application == alarmInfo.Application) && (remoteDatasource.AlarmConfiguration.AlarmGroups != null) ? remoteDatasource.AlarmConfiguration.AlarmGroups.FirstOrDefault(x => x.Name == alarmGroup.Name) : null;
												// Groups follow the class rule, but the alarm count
												// is taken from the browse info for available groups
												// and from the stored group for unavailable ones.
												_model.AddAlarmGroupNode(alarmsInfoNode, alarmGroup.Name, alarmGroup.CountAlarms, remoteAlarmGroup == null ? CheckState.Unchecked : CheckState.Checked, false);
												alarmGroupNodesInTree.Add(alarmGroup.Name);
											}
										}

										// add not available alarms groups
										if (remoteDatasource != null)
										{
											if ((remoteDatasource.AlarmConfiguration.Application == alarmInfo.Application) && (remoteDatasource.AlarmConfiguration.AlarmGroups != null))
											{
												foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDatasource.AlarmConfiguration.AlarmGroups)
												{
													if (!alarmGroupNodesInTree.Contains(remoteAlarmGroup.Name))
													{
														_model.AddAlarmGroupNode(alarmsInfoNode, remoteAlarmGroup.Name, remoteAlarmGroup.CountAlarms, CheckState.Checked, true);
														_llDeselectNotAvailableItems.Visible = true;
													}
												}
											}
										}
										// Called after all children are added, presumably so the
										// configuration node's own state reflects them.
										alarmsInfoNode.EvaluateChangedChildren();
									}
								}
							}
						}
						// add not available config info of this data source
						if ((remoteDatasource != null) && (!remoteConfigurations.Contains(remoteDatasource.AlarmConfiguration.Application)))
						{
							if (dataSourceNode == null)
							{
								dataSourceNode = _model.AddDataSourceNode(dataSource.MetaObject.Name, CheckState.Unchecked, false);
								dataSourcesInTree.Add(dataSource.MetaObject.Name);
							}

							AlarmConfigInfoTreeTableNode alarmsInfoNode = _model.AddAlarmConfigInfoNode(dataSourceNode, remoteDatasource.AlarmConfiguration, CheckState.Unchecked, true);
							// add not available alarm classes
							if (remoteDatasource.AlarmConfiguration.AlarmClasses != null)
							{
								foreach (IRemoteAlarmClass remoteAlarmClass in remoteDatasource.AlarmConfiguration.AlarmClasses)
								{
									_model.AddAlarmClassNode(alarmsInfoNode, remoteAlarmClass.Name, remoteAlarmClass.MappedLocalAlarmClass, CheckState.Checked, true);
								}
							}
							// add not available alarms groups
							if (remoteDatasource.AlarmConfiguration.AlarmGroups != null)
							{
								foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDatasource.AlarmConfiguration.AlarmGroups)
								{
									_model.AddAlarmGroupNode(alarmsInfoNode, remoteAlarmGroup.Name, remoteAlarmGroup.CountAlarms, CheckState.Checked, true);
								}
							}
							_llDeselectNotAvailableItems.Visible = true;
							alarmsInfoNode.EvaluateChangedChildren();
						}

						if (dataSourceNode != null)
						{
							dataSourceNode.EvaluateChangedChildren();
						}
					}
				}

				// add remote device which are not available in the project column
				if (remoteAlarms.RemoteDevices != null)
				{
					foreach (IRemoteDevice remoteDevice in remoteAlarms.RemoteDevices)
					{
						// Stored remote devices with no project data source of that name become
						// fully unavailable subtrees whose classes and groups are all checked.
						if (!dataSourcesInTree.Contains(remoteDevice.Name))
						{
							DataSourceTreeTableNode dataSourceNode = _model.AddDataSourceNode(remoteDevice, CheckState.Unchecked, true);
							AlarmConfigInfoTreeTableNode alarmsInfoNode = _model.AddAlarmConfigInfoNode(dataSourceNode, remoteDevice.AlarmConfiguration, CheckState.Unchecked, true);
							// add not available alarm classes
							if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
							{
								foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
								{
									_model.AddAlarmClassNode(alarmsInfoNode, remoteAlarmClass.Name, remoteAlarmClass.MappedLocalAlarmClass, CheckState.Checked, true);
								}
							}
							// add not available alarms groups
							if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
							{
								foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDevice.AlarmConfiguration.AlarmGroups)
								{
									_model.AddAlarmGroupNode(alarmsInfoNode, remoteAlarmGroup.Name, remoteAlarmGroup.CountAlarms, CheckState.Checked, true);
								}
							}
							_llDeselectNotAvailableItems.Visible = true;
							alarmsInfoNode.EvaluateChangedChildren();
							dataSourceNode.EvaluateChangedChildren();
						}
					}
				}
				// Nodes are sorted and expanded inside the update block; column widths are
				// computed after EndUpdate so they see the final content.
				_model.SortNodes();
				_ttvGroupsAndClasses.ExpandAll();
			}
			finally
			{
				_ttvGroupsAndClasses.EndUpdate();
			}
			UpdateColumnWidths();
		}

		/// <summary>
		/// Auto-sizes every column, then gives any remaining client width to the last column.
		/// Example: width 400, scroll bar 17, border 2 leaves 400-17-4 = 379; columns auto-sized to
		/// 150 and 100 leave 129, so the last grows to 229. If the columns overflow, nothing is
		/// shrunk.
		/// </summary>
		private void UpdateColumnWidths()
		{
			if (_ttvGroupsAndClasses.Columns.Count > 0)
			{
				int viewWidth = _ttvGroupsAndClasses.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width;
				for (int columnIndex = 0; columnIndex < _ttvGroupsAndClasses.Columns.Count; columnIndex++)
				{
					_ttvGroupsAndClasses.AdjustColumnWidth(columnIndex, true);
					viewWidth -= _ttvGroupsAndClasses.Columns[columnIndex].Width;
				}

				if (viewWidth > 0)
				{
					_ttvGroupsAndClasses.Columns[_ttvGroupsAndClasses.Columns.Count - 1].Width = _ttvGroupsAndClasses.Columns[_ttvGroupsAndClasses.Columns.Count - 1].Width + viewWidth;
				}
			}
		}

		#endregion Methods 

		#region Fields 

		private System.Windows.Forms.LinkLabel _llDeselectNotAvailableItems;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private TreeTableView _ttvGroupsAndClasses;
		private UpdateRemoteAlarmsModel _model;
		/// <summary>
		/// Non-null only between a checkbox click on a selected row and the following mouse-up.
		/// </summary>
		System.Collections.Generic.List<ITreeTableNode> _nodesToBeReselectedInMouseUp;
		private System.ComponentModel.IContainer components;

		#endregion Fields 
	}

	/// <summary>
	/// Immutable result for one data source: the chosen configuration's values exposed through
	/// IRemoteAlarmConfigInfo, plus the checked classes (name, mapped local class) and groups
	/// (name, alarm count).
	/// </summary>
	internal class SelectedDataSources : IRemoteAlarmConfigInfo
	{
		internal SelectedDataSources(string stDataSource, ConfigInfo configInfo, IEnumerable<Tuple<string, string>> alarmClasses, IEnumerable<Tuple<string, int>> alarmGroups)
		{
			_stDataSource = stDataSource;
			_configInfo = configInfo;
			_alarmClasses = alarmClasses;
			_alarmGroups = alarmGroups;
		}

		private string _stDataSource;
		private ConfigInfo _configInfo;
		private IEnumerable<Tuple<string, string>> _alarmClasses;
		private IEnumerable<Tuple<string, int>> _alarmGroups;

		#region Properties

		internal string Name
		{
			get { return _stDataSource; }
		}

		public string Application
		{
			// Each configuration property reads straight from the stored ConfigInfo, so values
			// reflect it when read, not when constructed.
			get { return _configInfo.stApplication; }
		}

		public int CountLatchVariables
		{
			get { return _configInfo.nCountLatchVariables; }
		}

		public int CountAlarmMessages
		{
			get { return _configInfo.nCountAlarmMessages; }
		}

		public string AlarmsTransCountVar
		{
			get { return _configInfo.stTransCountVar; }
		}

		public string AlarmsStorageCountVar
		{
			get { return _configInfo.stStorageCountVar; }
		}

		internal bool TransInfoValid
		{
			get { return _configInfo.bTransInfoValid; }
		}

		internal IEnumerable<Tuple<string, string>> AlarmClasses
		{
			get { return _alarmClasses; }
		}

		internal IEnumerable<Tuple<string, int>> AlarmGroups
		{
			get { return _alarmGroups; }
		}

		#endregion Properties
	}
}
