/*
 * A WinForms user control for editing static analysis settings: an auto-perform checkbox, plus
 * rules, naming conventions and metrics shown in three tree-table views. It can also show extra
 * tabs supplied by participators. The constructor copies the collections from Common.SAM into
 * lists and binds each to a model that fills its view. Save clears the stored options, writes each
 * model under its own key, refreshes visible metric views and saves the extra pages. Two buttons
 * export or import an XML file; import first resets every rule, convention and metric, then
 * ImportXML applies the file and refills all three models. When the handle is destroyed,
 * Common.SAM is reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	#region Types

	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/core_staticanalysis_projectsettings_home.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_stat_analysis_light.htm")]
	public class OptionControlProfessionalLE4_2_4_0 : System.Windows.Forms.UserControl
	{
		#region Members

		private RuleModel _ruleModel;
		/// <summary>
		/// Sorted list of the values of _htRules. It is what the rule tree is filled from and what
		/// the load handler resets before an import.
		/// </summary>
		private List<IStaticAnalysisRule> _alRules;
		/// <summary>
		/// Rules keyed by numeric id, taken from Common.SAM.Rules. ReadRule looks rules up here by
		/// the Id attribute of a leaf Rule element.
		/// </summary>
		private Dictionary<uint, IStaticAnalysisRule> _htRules;

		private NamingModel _namingModel;
		private List<INamingConvention> _alNamingConventions;
		private Dictionary<uint, INamingConvention> _htNamingConventions;
		/// <summary>
		/// Pages contributed by participators. Each one is saved, printed, exported and imported
		/// alongside the three built-in sections.
		/// </summary>
		private List<IStaticAnalysisPage> _additionalPages = new List<IStaticAnalysisPage>();

		private MetricsConfigModel _metricsModel;
		private List<IStandardMetric> _alMetrics;

		/// <summary>
		/// The one root object for the naming tree. The constructor and ImportXML both build their
		/// root NamingNode around this same instance.
		/// </summary>
		private NamingConventionRoot _ncRoot = new NamingConventionRoot();
		#endregion

		#region Constructor

		public OptionControlProfessionalLE4_2_4_0()
		{
			InitializeComponent();

			this._checkBoxPerformStaticAnalysis.Checked = Common.SAM.PerformStaticAnalysis;

			this._alRules = new List<IStaticAnalysisRule>();
			this._htRules = Common.SAM.Rules;
			foreach (IStaticAnalysisRule IStaticAnalysisRule in this._htRules.Values)
				this._alRules.Add(IStaticAnalysisRule);

			// The rule tree shows rules in RuleComparer order. Naming conventions are not sorted
			// and keep their dictionary enumeration order.
			this._alRules.Sort(new RuleComparer());

			this._ruleModel = new RuleModel(this._ttvRules);
			this._ttvRules.Model = this._ruleModel;
			// The root RuleNode wraps SAP.s_sarRoot. ImportXML rebuilds it the same way after an
			// import.
			this._ruleModel.Refill(this._alRules, new RuleNode(this._ruleModel, SAP.s_sarRoot, null));
		
			// Both handlers let the user open the editor of the selected rule, by right-click menu
			// or by double-click.
			this._ttvRules.MouseDown += new MouseEventHandler(OnMouseDown);
			this._ttvRules.DoubleClick += new EventHandler(OnDoubleClick);

			this._alNamingConventions = new List<INamingConvention>();			
			this._htNamingConventions = Common.SAM.NamingConventions;
			foreach (INamingConvention INamingConvention in this._htNamingConventions.Values)
				this._alNamingConventions.Add(INamingConvention);			

			this._namingModel = new NamingModel(this._ttvNamings);
			this._ttvNamings.Model = this._namingModel;
			this._namingModel.Refill(this._alNamingConventions, new NamingNode(this._namingModel, this._ncRoot, null));
		
			// Metrics are used as the list from Common.SAM.Metrics itself, so the load handler and
			// ReadMetric change the same objects the model shows.
			this._metricsModel = new MetricsConfigModel(this._ttvMetrics);
			this._ttvMetrics.Model = this._metricsModel;
			this._alMetrics = Common.SAM.Metrics;
			this._metricsModel.Refill(this._alMetrics);

			// Runs only after all three views have their models, so the column widths are set on
			// populated views.
			AdjustColumnWith();

			// Only participators that implement IStaticAnalysisParticipator2 can add pages; a null
			// or empty array adds nothing. Each page gets its own tab with 16-pixel padding, its
			// control docked to fill, and is then refilled.
			foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
			{
				if (participator is IStaticAnalysisParticipator2)
				{
					IStaticAnalysisPage[] pages = (participator as IStaticAnalysisParticipator2).GetConfigurationPages();
					if (pages != null && pages.Length > 0)
					{
						_additionalPages.AddRange(pages);
						foreach (IStaticAnalysisPage page in pages)
						{
							TabPage tabPageAdditions = new TabPage();
							tabPageAdditions.Text = page.Caption;
							tabPageAdditions.Padding = new Padding(16, 16, 16, 16);
							page.Control.Dock = DockStyle.Fill;
							tabPageAdditions.Controls.Add(page.Control);
							_tabControl.TabPages.Add(tabPageAdditions);
							page.Refill();
						}
					}
				}
			}
		}

		#endregion

		#region OnHandleDestroyed

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Common.SAM.Reset runs after the base handler every time the handle is destroyed,
			// whether or not Save was called.
			base.OnHandleDestroyed(e);
			// all configurations must be alread saved
			Common.SAM.Reset();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Check whether any rule has changed.
		/// </summary>
		/// <returns>True, if any rule has changed, otherwise false.</returns>
		public bool Changed()
		{
			// Only the rule model is consulted. Changes to the checkbox, naming conventions,
			// metrics or extra pages do not make this return true.
			return this._ruleModel.StateChanged();
		}

		/// <summary>
		/// Save the static analysis rules (OptionObject). Always returns true.
		/// </summary>
		/// <param name="stMessage">Always empty</param>
		/// <param name="failedControl">Always null</param>
		/// <returns>True</returns>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			// Both ref parameters are left exactly as passed in.
			return this.Save();
		}

		/// <summary>
		/// Save the static analysis rules (OptionObject). Always returns true.
		/// </summary>
		/// <returns>True</returns>
		public bool Save()
		{
			// complete remove all options
			OptionsHelper.ClearAll();

			// ClearAll has just removed every stored option, so each section below is rewritten
			// from scratch.
			Common.SAM.PerformStaticAnalysis = this._checkBoxPerformStaticAnalysis.Checked;

			// Each model writes its objects under its own options key.
			this._ruleModel.Save(OptionsHelper.RulesKey);

			this._namingModel.Save(OptionsHelper.NamingConventionsKey);

			this._metricsModel.Save(OptionsHelper.MetricsKey);

			// Refill the opened StandardMetricView
			foreach (IView view in APEnvironment.Engine.Frame.GetViews())
			{
				// Only metric views that are currently visible are refilled; hidden ones are not
				// updated.
				if (view is StandardMetricsView)
				{
					StandardMetricsView metricsView = view as StandardMetricsView;
					if (metricsView.Visible)
					{
						metricsView.Refill();
					}
				}
			}

			// Extra pages are saved after the built-in sections. An exception from any step
			// propagates out, because nothing in Save catches it.
			foreach (IStaticAnalysisPage page in _additionalPages)
			{
				page.Save();
			}

			return true;
		}

		/// <summary>
		/// Print the current static analysis configuration.
		/// </summary>
		/// <param name="stlLines">The configuration to print</param>
		public void Print(List<string> stlLines)
		{
			string stBoolean = (this._checkBoxPerformStaticAnalysis.Checked) ? "TRUE":"FALSE";
			string stLabel = this._checkBoxPerformStaticAnalysis.Text;
			string stRefineLabel = string.Empty;

			// Removes every ampersand, including both characters of a doubled one. A label
			// "&Check" yields the line "Check: TRUE" when the box is ticked.
			foreach (char ch in stLabel)
				if (ch != '&')
					stRefineLabel += ch;

			stlLines.Add(stRefineLabel + ": " + stBoolean);

			// Each model appends its own lines after the checkbox line, in the order rules, naming
			// conventions, metrics, then extra pages.
			this._ruleModel.Print(stlLines);

			this._namingModel.Print(stlLines);

			this._metricsModel.Print(stlLines);

			foreach (IStaticAnalysisPage page in _additionalPages)
			{
				page.Print(stlLines);
			}
		}
		#endregion

		#region Properties

		private RuleNode SelectedRule
		{
			get
			{
				// The rule view has MultiSelect off, so at most one node is selected. The result
				// is null when nothing is selected or the model node is not a RuleNode.
				if (this._ttvRules.SelectedNodes.Count > 0)
				{
					PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node = this._ttvRules.SelectedNodes[0];
					return this._ttvRules.GetModelNode(node) as RuleNode;
				}
				return null;
			}
		}

		#endregion

		#region Event Handling

		private void OnDoubleClick(object sender, EventArgs e)
		{
			RuleNode node = this.SelectedRule;
			if (node == null)
				return;

			IStaticAnalysisRule rule = node.GetRule();
			// Only editable rules open an editor. The changed flag is raised only when Edit
			// returns true.
			if (rule.CanEdit)
			{
				if (rule.Edit(this))
					// set changed flag
					node.RaiseChanged();
			}
		}

		/// <summary>
		/// Mouse down event for right menu.
		/// </summary>
		/// <param name="sender">Default parameter. Not used</param>
		/// <param name="e">Default parameter. In this case Mouseposition</param>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Only a right click on an editable, selected rule shows the menu.
			if (e.Button == MouseButtons.Right)
			{
				RuleNode node = this.SelectedRule;
				if (node == null)
					return;

				IStaticAnalysisRule rule = node.GetRule();
				if (rule.CanEdit)
				{
					MenuCommand miSettings = new MenuCommand(Strings.Settings);					
					PopupMenu popupMenu = new PopupMenu();
					popupMenu.MenuCommands.Add(miSettings);
					Point pos = this.PointToScreen(new Point(e.X, e.Y));

					// The menu holds a single Settings item, so any non-null result means Settings
					// was chosen.
					MenuCommand miSelected = popupMenu.TrackPopup(pos);
					if (miSelected != null)
					{
						if (rule.Edit(this))
							// set changed flag
							node.RaiseChanged();
					}
				}
			}
		}

		void AdjustColumnWith()
		{
			this._ttvRules.SuspendLayout();
			try
			{
				// 25 pixels are held back, and the rest is split three quarters to the first
				// column and one quarter to the second. Example: width 410 gives 385, and 385 / 4
				// = 96, so the columns get 288 and 96; the remainder is lost to integer division.
				int columnWidth = this._ttvRules.Width - 25;
				this._ttvRules.Columns[0].Width = columnWidth / 4 * 3;
				this._ttvRules.Columns[1].Width = columnWidth / 4;

				columnWidth = this._ttvNamings.Width - 25;
				this._ttvNamings.Columns[0].Width = columnWidth / 4 * 3;
				this._ttvNamings.Columns[1].Width = columnWidth / 4;
			}
			finally
			{
				this._ttvRules.ResumeLayout();
				this._ttvNamings.ResumeLayout();
			}
		}

		#endregion

		#region Xml

		void OnStoreButtonClick(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = "csa";
			saveFileDialog.Filter = Strings.StaticAnalysisFileFilter;
			saveFileDialog.Title = Strings.StaticAnalysisFileSave_Title;
			// Both the save dialog and the load dialog use this same key when they restore their
			// state.
			Guid filterStorageKey = new Guid("{07AD5423-A16F-4C1C-BD5B-46D564F61D9B}");
			FileDialogHelper.RestoreState(saveFileDialog, filterStorageKey);
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				AuthFileStream fileStream = null;
				try
				{
					// The file is opened through AuthFile rather than a plain FileStream.
					fileStream = AuthFile.OpenWrite(saveFileDialog.FileName);
					Encoding encoder = Encoding.GetEncoding("UTF-8");
					XmlTextWriter writer = new XmlTextWriter(fileStream, encoder);
					writer.Formatting = Formatting.Indented;
					// The layout is a root element holding Settings (with AutoPerform), Rules,
					// NamingConventions and Metrics, followed by whatever elements the extra pages
					// write. ImportXML reads these same names back.
					writer.WriteStartElement("ElreViaStaticAnalysisTool");
					writer.WriteStartElement("Settings");
					writer.WriteAttributeString("AutoPerform", (this._checkBoxPerformStaticAnalysis.Checked) ? "TRUE":"FALSE" );
					writer.WriteEndElement();
					writer.WriteStartElement("Rules");
					this._ruleModel.WriteXml(writer);
					writer.WriteEndElement();
					writer.WriteStartElement("NamingConventions");
					this._namingModel.WriteXml(writer);
					writer.WriteEndElement();
					writer.WriteStartElement("Metrics");
					this._metricsModel.WriteXml(writer);
					writer.WriteEndElement();
					foreach (IStaticAnalysisPage page in _additionalPages)
					{
						page.WriteXml(writer);
					}
					writer.WriteEndElement();
					// The writer is flushed first so its buffered output reaches the stream before
					// the stream is flushed and closed.
					writer.Flush();
					fileStream.Flush();
				}
				catch (Exception ex)
				{
					// A failure is reported through the message service; the stream is still
					// closed in the finally block.
					APEnvironment.MessageService.Error(ex.Message, Common.STATIC_ANALYSIS_MESSAGE_KEY);
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Close();
					}
				}
			}
		}

		void OnLoadButtonClick(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.DefaultExt = "csa";
			openFileDialog.Filter = Strings.StaticAnalysisFileFilter;
			openFileDialog.Title = Strings.StaticAnalysisFileLoad_Title;
			Guid filterStorageKey = new Guid("{07AD5423-A16F-4C1C-BD5B-46D564F61D9B}");
			FileDialogHelper.RestoreState(openFileDialog, filterStorageKey);
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					// Everything is reset before the file is read, so any rule, convention or
					// metric the file leaves out ends up inactive, with an empty prefix or empty
					// limits. This happens before the file is opened, so a read or parse error
					// leaves the objects in this reset state.
					foreach (IStaticAnalysisRule rule in this._alRules)
					{
						rule.Reset();
						rule.Active = false;
					}

					foreach (INamingConvention nc in this._alNamingConventions)
					{
						nc.Prefix = string.Empty;
					}

					foreach (IStandardMetric standardMetric in this._alMetrics)
					{
						standardMetric.Active = false;
						standardMetric.SetUpperLimit(string.Empty);
						standardMetric.SetLowerLimit(string.Empty);
					}

					XmlDocument xmlDoc = new XmlDocument();
					using (AuthFileStream fileStream = AuthFile.OpenRead(openFileDialog.FileName))
					{
						XmlTextReader reader = new XmlTextReader(fileStream);
						// With no resolver on either the reader or the document, no external
						// resources referenced by the file are fetched.
						reader.XmlResolver = null;
						xmlDoc.XmlResolver = null;
						xmlDoc.Load(reader);
					}
					// ImportXML returns false on a wrong root element or any exception; the user
					// then sees the invalid-file message.
					if (!this.ImportXML(xmlDoc))
					{
						APEnvironment.MessageService.Error(Strings.InvalidStaticAnalysisFile, Common.STATIC_ANALYSIS_MESSAGE_KEY);
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, Common.STATIC_ANALYSIS_MESSAGE_KEY);
				}
			}
		}

		public bool ImportXML(XmlDocument xmlDoc)
		{
			try
			{
				XmlElement root = xmlDoc.DocumentElement;
				// Returns false when the root has any other name. Any exception, such as a missing
				// required attribute, is caught below and also gives false; changes already
				// applied stay in place.
				if (root.Name == "ElreViaStaticAnalysisTool")
				{
					foreach (XmlNode nodeChild in root.ChildNodes)
					{
						if (nodeChild.NodeType == XmlNodeType.Element)
						{
							if (nodeChild.Name == "Settings")
							{
								string sAutoPerform = nodeChild.Attributes["AutoPerform"].Value;
								// The comparison ignores case. Any value other than TRUE or FALSE
								// leaves the checkbox unchanged.
								if (sAutoPerform.ToUpper() == "TRUE")
								{
									this._checkBoxPerformStaticAnalysis.Checked = true;
								}
								else if (sAutoPerform.ToUpper() == "FALSE")
								{
									this._checkBoxPerformStaticAnalysis.Checked = false;
								}
							}
							else if (nodeChild.Name == "Rules")
							{
								foreach (XmlNode nodeRule in nodeChild.ChildNodes)
								{
									if (nodeRule.NodeType == XmlNodeType.Element && nodeRule.Name == "Rule")
									{
										this.ReadRule(nodeRule);
									}
								}
							}
							else if (nodeChild.Name == "NamingConventions")
							{
								foreach (XmlNode nodeNamingConvention in nodeChild.ChildNodes)
								{
									if (nodeNamingConvention.NodeType == XmlNodeType.Element && nodeNamingConvention.Name == "NamingConvention")
									{
										this.ReadNamingConvention(nodeNamingConvention);
									}
								}
							}
							else if (nodeChild.Name == "Metrics")
							{
								// Among Metric elements whose Guid is
								// 0ADE9A3B-311C-4293-BC26-BCF994CDBBDC, every second one is
								// renamed to C20D083B-41EA-4867-B762-015491579932 before it is
								// read. Example: the first is read unchanged and sets the flag;
								// the second is renamed and clears the flag; the third is again
								// read unchanged.
								bool oldIDChanged = false;
								foreach (XmlNode nodeMetric in nodeChild.ChildNodes)
								{
									if (nodeMetric.NodeType == XmlNodeType.Element && nodeMetric.Name == "Metric")
									{
										if (nodeMetric.Attributes["Guid"].Value.ToUpperInvariant() == "0ADE9A3B-311C-4293-BC26-BCF994CDBBDC")
										{
											if (oldIDChanged)
											{
												nodeMetric.Attributes["Guid"].Value = "C20D083B-41EA-4867-B762-015491579932";
												oldIDChanged = false;
											}
											else
											{
												oldIDChanged = true;
											}
										}

										this.ReadMetric(nodeMetric);
									}
								}
							}
							else
							{
								// Every element under the root with an unrecognised name is passed
								// to every extra page, and each page decides whether it applies.
								foreach (IStaticAnalysisPage page in _additionalPages)
								{
									page.ReadXml(nodeChild);
								}
							}
						}
					}

					// The views are rebuilt only after all elements have been applied, so they
					// show the imported values.
					this._ruleModel.Refill(this._alRules, new RuleNode(this._ruleModel, SAP.s_sarRoot, null));
					this._namingModel.Refill(this._alNamingConventions, new NamingNode(this._namingModel, this._ncRoot, null));
					this._metricsModel.Refill(this._alMetrics);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		private void ReadRule(XmlNode xmlNodeRule)
		{
			// An element with nested Rule children counts as a group and is only walked into. Only
			// leaf Rule elements apply settings.
			bool recursive = false;
			foreach (XmlNode nodeRule in xmlNodeRule.ChildNodes)
			{
				if (nodeRule.NodeType == XmlNodeType.Element && nodeRule.Name == "Rule")
				{
					recursive = true;
					this.ReadRule(nodeRule);
				}
			}

			if (!recursive)
			{
				// Leading whitespace is allowed, but trailing whitespace or a non-numeric Id
				// throws, which makes ImportXML return false. Ids not found in _htRules are
				// ignored.
				uint usID = uint.Parse(xmlNodeRule.Attributes["Id"].Value, System.Globalization.NumberStyles.AllowLeadingWhite);
				if (this._htRules.ContainsKey(usID))
				{
					IStaticAnalysisRule IStaticAnalysisRule = this._htRules[usID];
					if (IStaticAnalysisRule != null)
					{
						// Activated and Warning are optional and compared case-insensitively.
						// Other values leave the flag unchanged before the rule reads its own
						// data.
						if (xmlNodeRule.Attributes["Activated"] != null)
						{
							string sActivated = xmlNodeRule.Attributes["Activated"].Value;
							if (sActivated.ToUpper() == "TRUE")
							{
								IStaticAnalysisRule.Active = true;
							}
							else if (sActivated.ToUpper() == "FALSE")
							{
								IStaticAnalysisRule.Active = false;
							}
						}

						if (xmlNodeRule.Attributes["Warning"] != null)
						{
							string sActivated = xmlNodeRule.Attributes["Warning"].Value;
							if (sActivated.ToUpper() == "TRUE")
							{
								IStaticAnalysisRule.Warning = true;
							}
							else if (sActivated.ToUpper() == "FALSE")
							{
								IStaticAnalysisRule.Warning = false;
							}
						}

						IStaticAnalysisRule.ReadXml(xmlNodeRule);
					}
				}
			}
		}

		private void ReadNamingConvention(XmlNode xmlNodeNameConvention)
		{
			// Uses the same leaf-only walk as ReadRule, applied to nested NamingConvention
			// elements.
			bool recursive = false;
			foreach (XmlNode nodeNamingConvention in xmlNodeNameConvention.ChildNodes)
			{
				if (nodeNamingConvention.NodeType == XmlNodeType.Element && nodeNamingConvention.Name == "NamingConvention")
				{
					recursive = true;
					this.ReadNamingConvention(nodeNamingConvention);
				}
			}

			if (!recursive)
			{
				uint usID = uint.Parse(xmlNodeNameConvention.Attributes["Id"].Value, System.Globalization.NumberStyles.AllowLeadingWhite);
				if (this._htNamingConventions.ContainsKey(usID))
				{					
					INamingConvention iNamingConvention = this._htNamingConventions[usID];
					if (iNamingConvention != null)
					{
						// Unlike the optional rule attributes, Prefix is required. If it is
						// missing, an exception is thrown and ImportXML returns false.
						string sPrefix = xmlNodeNameConvention.Attributes["Prefix"].Value;
						iNamingConvention.Prefix = sPrefix;
						iNamingConvention.ReadXml(xmlNodeNameConvention);
					}
				}
			}
		}

		private void ReadMetric(XmlNode xmlNodeMetric)
		{
			string sMetricGuid = xmlNodeMetric.Attributes["Guid"].Value;
			IStandardMetric standardMetric = null;
			foreach (IStandardMetric sMetric in this._alMetrics)
			{
				// Guid.ToString gives the form without braces, so the Guid attribute must also be
				// written without braces to match. Case is ignored.
				if (sMetric.MetricGuid.ToString().ToUpperInvariant() == sMetricGuid.ToUpperInvariant())
				{
					standardMetric = sMetric;
					break;
				}
			}

			if (standardMetric != null)
			{
				// Activated, LowerLimit and UpperLimit are all required attributes. The limits are
				// passed through as strings for the metric to interpret.
				string sActivated = xmlNodeMetric.Attributes["Activated"].Value;
				if (sActivated.ToUpper() == "TRUE")
				{
					standardMetric.Active = true;
				}
				else if (sActivated.ToUpper() == "FALSE")
				{
					standardMetric.Active = false;
				}

				string sLowerLimit = xmlNodeMetric.Attributes["LowerLimit"].Value;
				standardMetric.SetLowerLimit(sLowerLimit);

				string sUpperLimit = xmlNodeMetric.Attributes["UpperLimit"].Value;
				standardMetric.SetUpperLimit(sUpperLimit);
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && this.components != null )
				this.components.Dispose();
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControlProfessionalLE4_2_4_0));
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabSetting = new System.Windows.Forms.TabPage();
			this._btSave = new System.Windows.Forms.Button();
			this._btLoad = new System.Windows.Forms.Button();
			this._checkBoxPerformStaticAnalysis = new System.Windows.Forms.CheckBox();
			this._tabRules = new System.Windows.Forms.TabPage();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this._ttvRules = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tabPageNameConventions = new System.Windows.Forms.TabPage();
			this._ttvNamings = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tabPageMetrics = new System.Windows.Forms.TabPage();
			this._ttvMetrics = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tabControl.SuspendLayout();
			this._tabSetting.SuspendLayout();
			this._tabRules.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this._tabPageNameConventions.SuspendLayout();
			this._tabPageMetrics.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._tabSetting);
			this._tabControl.Controls.Add(this._tabRules);
			this._tabControl.Controls.Add(this._tabPageNameConventions);
			this._tabControl.Controls.Add(this._tabPageMetrics);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabSetting
			// 
			this._tabSetting.Controls.Add(this._btSave);
			this._tabSetting.Controls.Add(this._btLoad);
			this._tabSetting.Controls.Add(this._checkBoxPerformStaticAnalysis);
			resources.ApplyResources(this._tabSetting, "_tabSetting");
			this._tabSetting.Name = "_tabSetting";
			this._tabSetting.UseVisualStyleBackColor = true;
			// 
			// _btSave
			// 
			resources.ApplyResources(this._btSave, "_btSave");
			this._btSave.Name = "_btSave";
			this._btSave.UseVisualStyleBackColor = true;
			this._btSave.Click += new System.EventHandler(this.OnStoreButtonClick);
			// 
			// _btLoad
			// 
			resources.ApplyResources(this._btLoad, "_btLoad");
			this._btLoad.Name = "_btLoad";
			this._btLoad.UseVisualStyleBackColor = true;
			this._btLoad.Click += new System.EventHandler(this.OnLoadButtonClick);
			// 
			// _checkBoxPerformStaticAnalysis
			// 
			resources.ApplyResources(this._checkBoxPerformStaticAnalysis, "_checkBoxPerformStaticAnalysis");
			this._checkBoxPerformStaticAnalysis.ForeColor = System.Drawing.SystemColors.ControlText;
			this._checkBoxPerformStaticAnalysis.Name = "_checkBoxPerformStaticAnalysis";
			this._checkBoxPerformStaticAnalysis.UseVisualStyleBackColor = true;
			// 
			// _tabRules
			// 
			this._tabRules.Controls.Add(this.label2);
			this._tabRules.Controls.Add(this.pictureBox2);
			this._tabRules.Controls.Add(this.label1);
			this._tabRules.Controls.Add(this.pictureBox1);
			this._tabRules.Controls.Add(this._ttvRules);
			resources.ApplyResources(this._tabRules, "_tabRules");
			this._tabRules.Name = "_tabRules";
			this._tabRules.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// _ttvRules
			// 
			this._ttvRules.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvRules, "_ttvRules");
			this._ttvRules.AutoRestoreSelection = false;
			this._ttvRules.BackColor = System.Drawing.SystemColors.Window;
			this._ttvRules.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvRules.DoNotShrinkColumnsAutomatically = false;
			this._ttvRules.ForceFocusOnClick = false;
			this._ttvRules.GridLines = true;
			this._ttvRules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvRules.HideSelection = false;
			this._ttvRules.ImmediateEdit = false;
			this._ttvRules.Indent = 20;
			this._ttvRules.KeepColumnWidthsAdjusted = false;
			this._ttvRules.Model = null;
			this._ttvRules.MultiSelect = false;
			this._ttvRules.Name = "_ttvRules";
			this._ttvRules.NoSearchStrings = false;
			this._ttvRules.OnlyWhenFocused = false;
			this._ttvRules.OpenEditOnDblClk = false;
			this._ttvRules.ReadOnly = false;
			this._ttvRules.Scrollable = true;
			this._ttvRules.ShowLines = true;
			this._ttvRules.ShowPlusMinus = true;
			this._ttvRules.ShowRootLines = true;
			this._ttvRules.ToggleOnDblClk = false;
			// 
			// _tabPageNameConventions
			// 
			this._tabPageNameConventions.Controls.Add(this._ttvNamings);
			resources.ApplyResources(this._tabPageNameConventions, "_tabPageNameConventions");
			this._tabPageNameConventions.Name = "_tabPageNameConventions";
			this._tabPageNameConventions.UseVisualStyleBackColor = true;
			// 
			// _ttvNamings
			// 
			this._ttvNamings.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvNamings, "_ttvNamings");
			this._ttvNamings.AutoRestoreSelection = false;
			this._ttvNamings.BackColor = System.Drawing.SystemColors.Window;
			this._ttvNamings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttvNamings.DoNotShrinkColumnsAutomatically = false;
			this._ttvNamings.ForceFocusOnClick = true;
			this._ttvNamings.GridLines = true;
			this._ttvNamings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvNamings.HideSelection = false;
			this._ttvNamings.ImmediateEdit = true;
			this._ttvNamings.Indent = 20;
			this._ttvNamings.KeepColumnWidthsAdjusted = false;
			this._ttvNamings.Model = null;
			this._ttvNamings.MultiSelect = false;
			this._ttvNamings.Name = "_ttvNamings";
			this._ttvNamings.NoSearchStrings = false;
			this._ttvNamings.OnlyWhenFocused = false;
			this._ttvNamings.OpenEditOnDblClk = true;
			this._ttvNamings.ReadOnly = false;
			this._ttvNamings.Scrollable = true;
			this._ttvNamings.ShowLines = true;
			this._ttvNamings.ShowPlusMinus = true;
			this._ttvNamings.ShowRootLines = true;
			this._ttvNamings.ToggleOnDblClk = false;
			// 
			// _tabPageMetrics
			// 
			this._tabPageMetrics.Controls.Add(this._ttvMetrics);
			resources.ApplyResources(this._tabPageMetrics, "_tabPageMetrics");
			this._tabPageMetrics.Name = "_tabPageMetrics";
			this._tabPageMetrics.UseVisualStyleBackColor = true;
			// 
			// _ttvMetrics
			// 
			this._ttvMetrics.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvMetrics, "_ttvMetrics");
			this._ttvMetrics.AutoRestoreSelection = false;
			this._ttvMetrics.BackColor = System.Drawing.SystemColors.Window;
			this._ttvMetrics.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttvMetrics.DoNotShrinkColumnsAutomatically = false;
			this._ttvMetrics.ForceFocusOnClick = true;
			this._ttvMetrics.GridLines = true;
			this._ttvMetrics.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvMetrics.HideSelection = false;
			this._ttvMetrics.ImmediateEdit = true;
			this._ttvMetrics.Indent = 20;
			this._ttvMetrics.KeepColumnWidthsAdjusted = false;
			this._ttvMetrics.Model = null;
			this._ttvMetrics.MultiSelect = false;
			this._ttvMetrics.Name = "_ttvMetrics";
			this._ttvMetrics.NoSearchStrings = false;
			this._ttvMetrics.OnlyWhenFocused = false;
			this._ttvMetrics.OpenEditOnDblClk = true;
			this._ttvMetrics.ReadOnly = false;
			this._ttvMetrics.Scrollable = true;
			this._ttvMetrics.ShowLines = true;
			this._ttvMetrics.ShowPlusMinus = true;
			this._ttvMetrics.ShowRootLines = false;
			this._ttvMetrics.ToggleOnDblClk = false;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Name = "OptionControl";
			this._tabControl.ResumeLayout(false);
			this._tabSetting.ResumeLayout(false);
			this._tabSetting.PerformLayout();
			this._tabRules.ResumeLayout(false);
			this._tabRules.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this._tabPageNameConventions.ResumeLayout(false);
			this._tabPageNameConventions.PerformLayout();
			this._tabPageMetrics.ResumeLayout(false);
			this._tabPageMetrics.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tabSetting;
		private System.Windows.Forms.TabPage _tabRules;
		private System.Windows.Forms.CheckBox _checkBoxPerformStaticAnalysis;
		private TreeTableView _ttvRules;
		private System.Windows.Forms.Button _btLoad;
		private System.Windows.Forms.Button _btSave;
		private System.Windows.Forms.TabPage _tabPageNameConventions;
		private TreeTableView _ttvNamings;
		private System.Windows.Forms.TabPage _tabPageMetrics;
		private TreeTableView _ttvMetrics;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label1;
		#endregion
	}
	#endregion
}
