using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.DeviceCommunicationEditor.LoggerTexts;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class LoggerModelOptimized : AbstractTreeTableModel
	{
		#region Construction And Initializing

		public LoggerModelOptimized(DeviceCommunicationEditor comEditor, TreeTableView view, ILoggerPageFilter loggerFilterInstance)
		{
			// initialize internal members
			this.ComEditor = comEditor;
			this.Device = comEditor.GetDeviceObject(false) as IDeviceObject4;
			this.View = view;
			this.LoggerFilterInstance = loggerFilterInstance;
			if (LoggerModelHelper.IsRedundancyObject(this.Device))
			{
				this.LoggerTextTranslator = new LoggerTextTranslator(LoggerModelHelper.GetRedundancyObjectMeta(this.Device));
			}
			else
			{
				this.LoggerTextTranslator = new LoggerTextTranslator(((IObject)this.Device).MetaObject);
			}

			if (this.ComEditor.SimpleComPage != null)
			{
				this.ComEditor.SimpleComPage.HandleDestroyed += new EventHandler(this.OnCommunicationPageHandleDestroyed);
			}
			else if (this.ComEditor.ClassicComPage != null)
			{
				this.ComEditor.ClassicComPage.HandleDestroyed += new EventHandler(this.OnCommunicationPageHandleDestroyed);
			}

			// Define Columns
			this.UnderlyingModel.AddColumn(Strings.LoggerColumn_Severity, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.LoggerColumn_Timestamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.LoggerColumn_Description, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.LoggerColumn_Component, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			for (int index = 0; index < this.ShowSeverity.Length; index++)
			{
				if (index < 4)
				{
					this.ShowSeverity[index] = true;
				}
				else
				{
					this.ShowSeverity[index] = false;
				}
			}
		}

		#endregion

		#region Properties

		private IDeviceObject4 Device { get; set; }
		private ILoggerPageFilter LoggerFilterInstance { get; set; }
		private ILoggerTextTranslator LoggerTextTranslator { get; set; }
		private DeviceCommunicationEditor ComEditor { get; set; }
		private LoggerInfo CurrentLoggerInfo { get; set; }
		private bool[] ShowSeverity { get; set; } = new bool[Enum.GetValues(typeof(LogSeverity)).Length];
		private int[] SeverityCounter { get; set; } = new int[Enum.GetValues(typeof(LogSeverity)).Length];

		public bool UseUTCTime { get; private set; }
		public TreeTableView View { get; set; }
		internal SortOrder SortOrder { get; set; }
		internal int SortColumn { get; set; }
		internal IList<ILoggerEntryInternal> LastEntries { get; set; }
		#endregion

		#region Internal Methods

		public void SwitchTimeFormat(bool useUtc)
		{
			if (useUtc != this.UseUTCTime)
			{
				this.UseUTCTime = useUtc;
				if (this.UnderlyingModel.Sentinel.HasChildren)
				{
					try
					{
						View.BeginUpdate();
						for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
						{
							ITreeTableNode child = this.UnderlyingModel.Sentinel.GetChild(i);
							int iIndex = child.Parent != null ?
								child.Parent.GetIndex(child)
								: this.UnderlyingModel.Sentinel.GetIndex(child);
							this.RaiseChanged(new TreeTableModelEventArgs(null, iIndex, child));
						}
					}
					finally
					{
						View.EndUpdate();
					}

				}
			}
		}

		internal void ReportError(LoggerError error, string msg)
		{
			UnderlyingModel.AddRootNode(new LoggerErrorNode(error, msg));
		}

		internal void Sort(int column, SortOrder order)
		{
			this.SortColumn = column;
			this.SortOrder = order;

			if (SortOrder != SortOrder.None)
				UnderlyingModel.Sort(null, false, new LoggerComparer(SortColumn, SortOrder));
			else
				UnderlyingModel.Sort(null, false, new LoggerComparer(1, SortOrder.Descending));
		}

		public LoggerEntries GetLoggerEntries()
		{
			return LoggerModelHelper.GetLoggerEntries(base.UnderlyingModel.Sentinel, this.CurrentLoggerInfo.VisibleName);
		}

		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();

			// Reset counters
			for (int i = 0; i < this.SeverityCounter.Length; i++)
			{
				this.SeverityCounter[i] = 0;
			}
		}

		public int GetMessageCount(LogSeverity severity)
		{
			return this.SeverityCounter[(int)severity];
		}

		public void SetVisibility(LogSeverity severity, bool bVisible)
		{
			this.ShowSeverity[(int)severity] = bVisible;
		}

		#endregion

		#region Private Methods

		private void OnCommunicationPageHandleDestroyed(object sender, EventArgs e)
		{
			if (this.ComEditor.SimpleComPage != null)
			{
				this.ComEditor.SimpleComPage.HandleDestroyed -= new EventHandler(this.OnCommunicationPageHandleDestroyed);
			}
			else if (this.ComEditor.ClassicComPage != null)
			{
				this.ComEditor.ClassicComPage.HandleDestroyed -= new EventHandler(this.OnCommunicationPageHandleDestroyed);
			}

			this.LoggerTextTranslator.Dispose();
			this.LoggerTextTranslator = null;
		}


		private void CheckTreeNodeForAdding(ILoggerEntryInternal entry, bool bInsertOnTop, IDictionary<uint, ComponentInfo> components)
		{
			int severity = (int)entry.GetSeverity();
			if (severity == -1 && entry.ErrorID == (uint)LoggerError.OVERFLOW)
			{
				if (bInsertOnTop)
				{
					UnderlyingModel.InsertRootNode(0, new LoggerErrorNode(LoggerError.OVERFLOW));
				}
				else
				{
					UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.OVERFLOW));
				}
			}
			else
			{
				if (severity >= this.ShowSeverity.Length)
				{
					return;
				}
				this.SeverityCounter[severity]++;

				if (this.ShowSeverity[severity])
				{
					// FilterLoggerEntry
					this.AddTreeNodeFiltered(entry, bInsertOnTop, components);
				}
			}
		}

		private void AddTreeNodeFiltered(ILoggerEntryInternal entry, bool insertOnTop, IDictionary<uint, ComponentInfo> components)
		{
			ComponentInfo componentInfo;
			string translatedLogText = LoggerModelHelper.GetLogText(entry, components, LoggerTextTranslator, out componentInfo);

			if (componentInfo == null)
			{
				componentInfo = new ComponentInfo(entry.CmpID);
				components[entry.CmpID] = componentInfo;
			}

			string[] splitLines = translatedLogText.Split('\n');
			LoggerOnlineDataNode sentinelNode = new LoggerOnlineDataNode(this, null, entry, componentInfo, splitLines[0], LoggerTextTranslator);

			if (insertOnTop)
			{
				this.UnderlyingModel.InsertRootNode(0, sentinelNode);
			}
			else
			{
				this.UnderlyingModel.AddRootNode(sentinelNode);
			}

			if (splitLines.Length > 1)
			{
				bool bAnyChildren = false;
				for (int index = 1; index < splitLines.Length; index++)
				{
					if (!string.IsNullOrEmpty(splitLines[index]))
					{
						bAnyChildren = true;

						LoggerOnlineDataNode node = new LoggerOnlineDataNode(this, sentinelNode, entry, componentInfo, splitLines[index], LoggerTextTranslator);
						this.RaiseInserted(new TreeTableModelEventArgs(sentinelNode, sentinelNode.GetIndex(node), node));
					}
				}

				if (bAnyChildren)
				{
					this.View.ShowLines = false;
					this.View.ShowPlusMinus = true;
				}
			}
		}

		#endregion

		#region Entry Handling

		public void FilterEntries(IDictionary<uint, ComponentInfo> components, IList<uint> componentFilter)
		{
			if (this.LastEntries == null || components == null || componentFilter == null)
			{
				return;
			}

			try
			{
				this.View.BeginUpdate();

				this.UnderlyingModel.ClearRootNodes();

				// Reset counters
				for (int i = 0; i < this.SeverityCounter.Length; i++)
				{
					this.SeverityCounter[i] = 0;
				}

				foreach (var entry in this.LastEntries)
				{
					if (this.LoggerFilterInstance != null &&
						!this.LoggerFilterInstance.ShowLoggerEntry(entry))
					{
						continue;
					}

					if (componentFilter.Contains(uint.MaxValue) || componentFilter.Contains(entry.CmpID))
					{
						this.CheckTreeNodeForAdding(entry, true, components);
					}
				}
				Sort(this.SortColumn, this.SortOrder);

			}
			finally
			{
				this.View.EndUpdate();
			}
		}

		public void UpdateEntries(IList<ILoggerEntryInternal> entries, IDictionary<uint, ComponentInfo> components, IList<uint> componentFilter)
		{
			if (entries == null)
			{
				return;
			}

			try
			{
				View.BeginUpdate();
				UnderlyingModel.ClearRootNodes();

				// Reset counters
				for (int i = 0; i < this.SeverityCounter.Length; i++)
				{
					this.SeverityCounter[i] = 0;
				}

				foreach (var entry in entries)
				{
					if (this.LoggerFilterInstance != null &&
						!this.LoggerFilterInstance.ShowLoggerEntry(entry))
					{
						continue;
					}

					if (componentFilter.Contains(uint.MaxValue) || componentFilter.Contains(entry.CmpID))
					{
						this.CheckTreeNodeForAdding(entry, true, components);
					}
				}
				// Sort content
				this.Sort(this.SortColumn, this.SortOrder);

				// update known information
				this.LastEntries = entries;
			}
			finally
			{
				View.EndUpdate();
			}
		}

		public void SetLogger(LoggerInfo loggerInfo)
		{
			this.Clear();
			this.CurrentLoggerInfo = loggerInfo;
		}

		#endregion
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class LoggerEntriesLoggerEntry
	{

		private string severityField;

		private string componentField;

		private string userField;

		private string timestampField;

		private string valueField;

		private string infoIdField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string severity
		{
			get
			{
				return this.severityField;
			}
			set
			{
				this.severityField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string component
		{
			get
			{
				return this.componentField;
			}
			set
			{
				this.componentField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string user
		{
			get
			{
				return this.userField;
			}
			set
			{
				this.userField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string timestamp
		{
			get
			{
				return this.timestampField;
			}
			set
			{
				this.timestampField = value;
			}
		}

		[System.Xml.Serialization.XmlTextAttribute()]
		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string infoId
		{
			get
			{
				return this.infoIdField;
			}
			set
			{
				this.infoIdField = value;
			}
		}
	}

	#region Treenodes and treenode helpers

	internal sealed class HighlightableLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		internal HighlightableLabelTreeTableViewRenderer()
			: base(false)
		{

		}

		internal string Filter { get; set; }

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException(nameof(node));
			}

			if (g == null)
			{
				throw new ArgumentNullException(nameof(g));
			}

			TreeTableView view = node.View;

			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextContentBounds);
			string text = this.ConvertToString(node.CellValues[nColumnIndex]);

			using (Brush brush = this.GetBackColorBrush(node, nColumnIndex))
			{
				g.FillRectangle(brush, bounds);
			}

			bounds.X += 2;

			FormattedString formattedString = null;
			if (nColumnIndex == 2)
			{
				formattedString = FormattedString.CreateInstance(node.CellValues[nColumnIndex].ToString());
			}

			const TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
			using (Brush brush = this.GetForeColorBrush(node, nColumnIndex))
			{
				Font font = null;
				try
				{
					font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex));

					int iIndex = -1;
					if (string.IsNullOrEmpty(Filter) == false)
					{
						iIndex = text.IndexOf(Filter, StringComparison.InvariantCultureIgnoreCase);
					}

					if (iIndex >= 0)
					{
						int iWidth1 = 0;
						int iWidth2 = 0;
						if (formattedString == null)
						{
							string stString = text.Substring(0, iIndex);
							string stFilter = text.Substring(iIndex, Filter.Length);
							iWidth1 = TextRenderer.MeasureText("<" + stString + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
							iWidth2 = TextRenderer.MeasureText("<" + stFilter + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
						}
						else
						{
							formattedString.MeasureSubstrings(font, iIndex, Filter.Length, out iWidth1, out iWidth2);
						}
						Rectangle r = new Rectangle(bounds.X + iWidth1, bounds.Y, iWidth2, bounds.Height);
						r = Rectangle.Intersect(new Rectangle(bounds.X, bounds.Y, bounds.Width - 2, bounds.Height), r);
						g.FillRectangle(Brushes.Yellow, r);
					}
					Color color = Color.Black;
					SolidBrush brush2 = brush as SolidBrush;
					if (brush2 != null)
					{
						color = brush2.Color;
					}
					if (formattedString == null)
					{
						TextRenderer.DrawText(g, text, font, bounds, color, flags);
					}
					else
					{
						formattedString.DrawText(g, ref bounds, ref font, ref color, flags);
					}
				}
				finally
				{
					font?.Dispose();
				}
			}
		}
	}

	internal sealed class FormattedString
	{
		internal const FontStyle HIGHLIGHTNING_FONTSTYLE = FontStyle.Bold;
		internal const FontStyle NO_MATCH_FONTSTYLE = FontStyle.Regular;
		internal static readonly Color HIGHLIGHTNING_COLOR = Color.Black;
		internal static readonly Color NO_MATCH_COLOR = Color.FromArgb(64, 64, 64);

		private readonly ICollection<IFormattedStringToken> _tokens;

		internal FormattedString(ICollection<IFormattedStringToken> tokens)
		{
			_tokens = tokens;
		}

		internal static FormattedString CreateInstance(string stText)
		{
			return new FormattedString(new List<IFormattedStringToken>
				{
					new FontStyleToken(NO_MATCH_FONTSTYLE),
					new ColorToken(NO_MATCH_COLOR),
					new StringToken(stText)
				});
		}

		internal string PlainString
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				foreach (var token in this._tokens)
				{
					if (token.HasStringRepresentation)
					{
						builder.Append(token.ToString());
					}
				}

				return builder.ToString();
			}
		}

		internal IEnumerable<IFormattedStringToken> DecoratedString => _tokens;

		internal void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
		{
			foreach (var token in this._tokens)
			{
				token.DrawText(g, ref bounds, ref font, ref foreColor, flags);
			}
		}

		internal void MeasureSubstrings(Font font, int iIndex, int iLength, out int iWidth1, out int iWidth2)
		{
			iWidth1 = 0;
			iWidth2 = 0;
			List<int> widths = new List<int>();
			font = new Font(font, font.Style);

			foreach (var token in this._tokens)
			{
				int[] iLengths = token.MeasureString(ref font);
				if (iLengths.Length == 0)
				{
					continue;
				}

				widths.AddRange(iLengths);
			}
			font.Dispose();

			int i = 0;

			for (; i < iIndex; i++)
			{
				iWidth1 += widths[i];
			}

			int j = Math.Min(iIndex + iLength, widths.Count);

			for (; i < j; i++)
			{
				iWidth2 += widths[i];
			}
		}
	}

	internal interface IFormattedStringToken
	{
		bool HasStringRepresentation { get; }

		void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags);
		int[] MeasureString(ref Font font);
	}

	internal sealed class ColorToken : IFormattedStringToken
	{
		private readonly Color _color;

		internal ColorToken(Color color)
		{
			_color = color;
		}

		public bool HasStringRepresentation => false;

		public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
		{
			foreColor = _color;
		}

		public int[] MeasureString(ref Font font)
		{
			return new int[0];
		}
	}

	internal sealed class FontStyleToken : IFormattedStringToken
	{
		private readonly FontStyle _eFontStyle;

		internal FontStyleToken(FontStyle eFontStyle)
		{
			_eFontStyle = eFontStyle;
		}

		public bool HasStringRepresentation => false;

		public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
		{
			var fontToSet = new Font(font, _eFontStyle);
			font.Dispose();
			font = fontToSet;
		}

		public int[] MeasureString(ref Font font)
		{
			var fontToSet = new Font(font, _eFontStyle);
			font.Dispose();
			font = fontToSet;
			return new int[0];
		}
	}

	internal sealed class StringToken : IFormattedStringToken
	{
		private readonly string _stString;
		internal StringToken(string stString)
		{
			_stString = stString;
		}

		private int MeasureString(Font font, string stString)
		{
			return TextRenderer.MeasureText("<" + stString + ">", font).Width -
						TextRenderer.MeasureText("<>", font).Width;
		}


		public bool HasStringRepresentation => true;

		public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
		{

			int iLength = MeasureString(font, _stString);

			TextRenderer.DrawText(g, _stString, font, bounds, foreColor, flags);
			bounds = new Rectangle(bounds.X + iLength, bounds.Y, bounds.Width - iLength, bounds.Height);
		}

		public int[] MeasureString(ref Font font)
		{
			if (string.IsNullOrEmpty(_stString))
			{
				return new int[0];
			}

			int iLength = _stString.Length;
			int[] iLengths = new int[iLength];
			for (int i = 0; i < iLength; i++)
			{
				string stCharacter = _stString.Substring(i, 1);
				iLengths[i] = MeasureString(font, stCharacter);
			}
			return iLengths;
		}

		public override string ToString()
		{
			return _stString;
		}
	}

	#endregion

	internal static class LoggerModelHelper
	{
		#region Internal Stuff

		internal static LoggerEntriesLoggerEntry CreateEntry(ITreeTableNode node)
		{
			LoggerOnlineDataNode dataNode = node as LoggerOnlineDataNode;
			if (dataNode != null)
			{
				return CreateDataEntry(dataNode);
			}

			LoggerErrorNode errorNode = node as LoggerErrorNode;
			if (errorNode != null)
			{
				return CreateErrorEntry(errorNode);
			}

			return null;
		}

		internal static LoggerEntriesLoggerEntry CreateDataEntry(LoggerOnlineDataNode node)
		{
			LoggerEntriesLoggerEntry entry = new LoggerEntriesLoggerEntry();
			entry.severity = node.Severity;
			entry.component = node.component.Name;
			entry.timestamp = node.TimeStamp.ToString();
			entry.user = "nobody";

			StringBuilder sb = new StringBuilder();

			if (string.IsNullOrEmpty(node.Description) == false)
			{
				sb.Append(node.Description);
			}
			else if (node.LoggerEntry != null && string.IsNullOrEmpty(node.LoggerEntry.Info) == false)
			{
				sb.Append(node.LoggerEntry.Info);
			}

			if (node.HasChildren)
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					ITreeTableNode child = node.GetChild(i);
					if (child is LoggerOnlineDataNode)
					{
						sb.Append('\n');
						sb.Append((child as LoggerOnlineDataNode).Description);
					}
				}
			}

			entry.Value = sb.ToString();
			entry.infoId = node.InfoID.ToString();

			return entry;
		}

		internal static LoggerEntriesLoggerEntry CreateErrorEntry(LoggerErrorNode node)
		{
			LoggerEntriesLoggerEntry entry = new LoggerEntriesLoggerEntry();
			entry.severity = ((node.ErrorType == LoggerError.NO_ERROR) ? "information" : string.Empty);
			entry.component = string.Empty;
			entry.timestamp = string.Empty;
			entry.user = "nobody";
			entry.Value = node.Description;

			return entry;
		}

		internal static bool IsRedundancyObject(IDeviceObject device)
		{
			bool isRedundancyObject = false;
			if (device is IHiddenObject && device.MetaObject.Name.StartsWith("RedundancyDevice_", StringComparison.InvariantCultureIgnoreCase))
			{
				isRedundancyObject = true;
			}
			return isRedundancyObject;
		}

		internal static IMetaObject GetRedundancyObjectMeta(IDeviceObject device)
		{
			IMetaObject meta = null;
			if (IsRedundancyObject(device))
			{
				string[] splitObjName = device.MetaObject.Name.Split(new char[] { '_' });
				Guid tempMetaGuid;
				if ((splitObjName.Length == 2) && Guid.TryParse(splitObjName[1], out tempMetaGuid))
				{
					meta = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, tempMetaGuid);
				}
			}
			return meta;
		}

		internal static Guid GetDeviceForCommunication(IDeviceObject device)
		{
			if (device == null)
				return Guid.Empty;

			Guid deviceGuid = device.MetaObject.ObjectGuid;
			if (device.AllowsDirectCommunication == false)
			{
				IMetaObject parentDeviceMeta;
				try
				{
					parentDeviceMeta = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
					while (true)
					{
						if (!(parentDeviceMeta.Object is IExplicitConnector))
						{
							IDeviceObject parentDevice = parentDeviceMeta.Object as IDeviceObject;
							if (parentDevice == null || parentDevice.AllowsDirectCommunication || parentDeviceMeta.ParentObjectGuid == Guid.Empty)
							{
								break;
							}
						}

						// get parent_parent_meta
						parentDeviceMeta = APEnvironment.ObjectMgr.GetObjectToRead(parentDeviceMeta.ProjectHandle, parentDeviceMeta.ParentObjectGuid);
					}

					if (parentDeviceMeta.Object is IDeviceObject)
						deviceGuid = parentDeviceMeta.ObjectGuid;
				}
				catch
				{ }
			}
			return deviceGuid;
		}


		internal static LoggerEntries GetLoggerEntries(ITreeTableNode sentinel, string name)
		{
			int count = sentinel.ChildCount;

			LoggerEntries entries = new LoggerEntries();
			LoggerEntriesLogger logger = new LoggerEntriesLogger();
			logger.name = name;

			List<LoggerEntriesLoggerEntry> tmpEntries = new List<LoggerEntriesLoggerEntry>();

			for (int index = 0; index < count; index++)
			{
				ITreeTableNode node = sentinel.GetChild(index);
				if (node == null)
					continue;

				LoggerEntriesLoggerEntry entry = LoggerModelHelper.CreateEntry(node);
				if (entry != null)
				{
					tmpEntries.Add(entry);
				}
			}

			logger.Entry = new LoggerEntriesLoggerEntry[tmpEntries.Count];
			tmpEntries.CopyTo(logger.Entry);
			entries.Logger = logger;
			return entries;
		}

		internal static string GetTranslatedString(LoggerOnlineDataNode LoggerOnlineNode, ILoggerTextTranslator translator)
		{
			try
			{
				StringBuilder sb = new StringBuilder();

				sb.Append(LoggerOnlineNode.Description);
				if (LoggerOnlineNode.HasChildren)
				{
					for (int i = 0; i < LoggerOnlineNode.ChildCount; i++)
					{
						ITreeTableNode child = LoggerOnlineNode.GetChild(i);
						if (child is LoggerOnlineDataNode)
						{
							sb.Append('\n');
							sb.Append((child as LoggerOnlineDataNode).Description);
						}
					}
				}

				string toTranslate = sb.ToString();

				if (translator is ILoggerTextTranslator2)
				{
					return (translator as ILoggerTextTranslator2).GetTranslatedLoggerText(LoggerOnlineNode.component.Name, LoggerOnlineNode.InfoID, toTranslate, "en-en");
				}
				else
				{
					return translator.GetTranslatedLoggerText(LoggerOnlineNode.component.Name, LoggerOnlineNode.InfoID, toTranslate);
				}
			}
			catch
			{
				return string.Empty;
			}
		}

		internal static string GetLogText(ILoggerEntries entry, IDictionary<uint, ComponentInfo> components, ILoggerTextTranslator translator, out ComponentInfo componentToUse)
		{
			string translatedLogText = entry.Info;

			if (components.TryGetValue(entry.CmpID, out componentToUse) && componentToUse.IsNameValid)
			{
				try
				{
					if (translator is ILoggerTextTranslator2)
					{
						translatedLogText = (translator as ILoggerTextTranslator2).GetTranslatedLoggerText(componentToUse.Name, entry.InfoID, entry.Info, "en-en");
					}
					else
					{
						translatedLogText = translator.GetTranslatedLoggerText(componentToUse.Name, entry.InfoID, entry.Info);
					}
				}
				catch
				{
				}
			}

			return translatedLogText;
		}

		#endregion



	}
}
