/*
 * Hosts one content diff viewer and any number of property diff viewers in a tab control, with one
 * tab per viewer. Navigation and accept commands go to the viewer on the selected tab. Counts,
 * capability flags, dirty checks, updates and finishing are spread across all viewers. The
 * constructor adds the tabs first, then works out whether the viewer is writable, selects the
 * content tab, and finally freezes the pane and viewer arrays. The derived class wraps a content
 * viewer that lacks IEmbeddedDiffViewer2 and forwards accept states and display modes to the
 * viewers that implement that interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public class DiffViewerWithPropertiesBase : UserControl, IDiffViewerWithProperties
	{
		public DiffViewerWithPropertiesBase()
		{
			_pagesByViewer = new Dictionary<IEmbeddedDiffViewer, TabPage>(IdentityComparer<IEmbeddedDiffViewer>.Instance);
			InitializeComponent();
		}

		public DiffViewerWithPropertiesBase(IEmbeddedDiffViewer contentDiffViewer, IEnumerable<IObjectPropertyDiffViewer> propertyViewers, 
			IMetaObjectStub leftMos, IMetaObjectStub rightMos) : this()
		{
			_leftMos = leftMos;
			_rightMos = rightMos;
			_contentDiffViewer = contentDiffViewer;
			// An incoming IList is kept as the same reference rather than copied, so later changes
			// to the caller's list show through ObjectPropertyDiffViewers; any other sequence is
			// copied once.
			_propertyViewers = (propertyViewers as IList<IObjectPropertyDiffViewer>) ?? propertyViewers.ToList();

			List<IEmbeddedDiffViewer> allViewers = new List<IEmbeddedDiffViewer>(1 + _propertyViewers.Count);

			// Removes the two placeholder pages created by InitializeComponent, so the content
			// viewer's tab becomes the first page.
			_tabControl.TabPages.Clear();
			List<Control> panes = new List<Control>();
			AddTabPageAndViewer(_contentDiffViewer, Properties.Resources.TabTitleContent, "DifferentContent.ico", panes, allViewers);
			foreach (IObjectPropertyDiffViewer viewer in _propertyViewers)
			{
				IEmbeddedDiffViewerWithCaption viewerWithCaption = viewer as IEmbeddedDiffViewerWithCaption;
				// A property viewer that supplies its own caption names its tab; otherwise the
				// generic property title is used.
				AddTabPageAndViewer(viewer, viewerWithCaption != null ? viewerWithCaption.Caption : Properties.Resources.TabTitleProperty, "DifferentProperties.ico", panes, allViewers);
			}

			// The composite is writable if at least one viewer is not read-only. For example, a
			// content viewer that does not implement IEmbeddedDiffViewer3 alone makes ReadOnly
			// false.
			_writeAble = !allViewers.TrueForAll(IsReadOnly);

			// Must follow every AddTabPageAndViewer call, since the selection looks up the page in
			// _pagesByViewer.
			SetCurrentDiffViewer(_contentDiffViewer);

			_panes = panes.ToArray();
			_allDiffViewers = allViewers.ToArray();
		}

		protected IEmbeddedDiffViewer CurrentDiffViewer
		{
			// Falls back to the content viewer while no tab is selected or the selected tab
			// carries no viewer in its Tag.
			get { return (_tabControl?.SelectedTab?.Tag as IEmbeddedDiffViewer) ?? _contentDiffViewer; }
		}

		public IEmbeddedDiffViewer ContentDiffViewer { get { return _contentDiffViewer; } }

		public IList<IObjectPropertyDiffViewer> ObjectPropertyDiffViewers { get { return _propertyViewers; } }

		public IEmbeddedDiffViewer ActiveDiffViewerPage { get { return CurrentDiffViewer;} }

		public bool ReadOnly { get { return !_writeAble; } }
		public Control EmbeddedControl { get { return this; } }

		public Control[] Panes { get { return _panes; } }

		public bool CanNextDiff { get { return CurrentDiffViewer.CanNextDiff; } }
		public bool CanPreviousDiff { get { return CurrentDiffViewer.CanPreviousDiff; } }

		public bool CanAcceptBlock { get { return CurrentDiffViewer.CanAcceptBlock; } }
		public bool CanAcceptSingle { get { return CurrentDiffViewer.CanAcceptSingle; } }
		public bool CanAcceptProperties { get { return CurrentDiffViewer.CanAcceptProperties; } }

		/// <summary>
		/// True as soon as any one viewer supports opposing changes.
		/// </summary>
		public bool CanOpposeChanges { get { return Array.Exists(_allDiffViewers, d => d.CanOpposeChanges); } }

		public string LeftLabel { get { return _contentDiffViewer.LeftLabel; } }
		public string RightLabel { get { return _contentDiffViewer.RightLabel; } }
		
		public bool CanHandleIgnoreWhitespace{ get { return Array.Exists(_allDiffViewers, d => d.CanHandleIgnoreWhitespace); } }
		public bool CanHandleIgnoreComments { get { return Array.Exists(_allDiffViewers, d => d.CanHandleIgnoreComments); } }
		public bool CanHandleIgnoreProperties { get { return Array.Exists(_allDiffViewers, d => d.CanHandleIgnoreProperties); } }

		/// <summary>
		/// Totals run across every tab. For example, 3 additions in the content viewer and 1 and 2
		/// in two property viewers give 6.
		/// </summary>
		public int AdditionsCount { get { return _allDiffViewers.Sum(d => d.AdditionsCount); } }
		public int DeletionsCount { get { return _allDiffViewers.Sum(d => d.DeletionsCount); } }
		public int ChangesCount { get { return _allDiffViewers.Sum(d => d.ChangesCount); } }

		/// <summary>
		/// Only viewers implementing IEmbeddedDiffViewer3 can report read-only; all others count as
		/// writable.
		/// </summary>
		private static bool IsReadOnly<TDiffViewer>(TDiffViewer viewer) where TDiffViewer : IEmbeddedDiffViewer
		{
			IEmbeddedDiffViewer3 viewer3 = viewer as IEmbeddedDiffViewer3;
			if (viewer3 != null && viewer3.ReadOnly)
				return true;

			return false;
		}

		/// <summary>
		/// The page's Tag stores the viewer so CurrentDiffViewer can recover it. The panes list
		/// receives the viewer's own panes if it exposes any, or else its whole control.
		/// </summary>
		private void AddTabPageAndViewer(IEmbeddedDiffViewer viewer, string caption, string imageKey, List<Control> panes, List<IEmbeddedDiffViewer> allDiffViewers)
		{
			Control viewerControl = viewer.EmbeddedControl;
			TabPage page = new TabPage(caption) { Tag = viewer };
			page.Controls.Add(viewerControl);
			viewerControl.Dock = DockStyle.Fill;

			_tabControl.TabPages.Add(page);
			page.ImageKey = imageKey;

			// Adding the same viewer twice would still create a second tab, but this map would
			// keep only the last page.
			_pagesByViewer[viewer] = page;

			allDiffViewers.Add(viewer);

			var viewerPanes = viewer.Panes;
			if (viewerPanes != null && viewerPanes.Length > 0)
				panes.AddRange(viewerPanes);
			else
				panes.Add(viewerControl);
		}

		private void SetCurrentDiffViewer(IEmbeddedDiffViewer viewer)
		{
			// Throws if the viewer was never added through AddTabPageAndViewer.
			_tabControl.SelectTab(_pagesByViewer[viewer]);
		}

		public void UpdateContents(bool bOpposeChanges)
		{
			// The oppose flag reaches only viewers that support it; every other viewer is
			// refreshed with false.
			foreach (var viewer in _allDiffViewers)
			{
				if (viewer.CanOpposeChanges)
					viewer.UpdateContents(bOpposeChanges);
				else
					viewer.UpdateContents(false);
			}

			// Icons reflect the counts just refreshed, with later checks overriding earlier ones:
			// changes beat additions, which beat deletions. For example, 2 deletions and 1
			// addition give the Add icon. The content tab's icon is never changed here.
			foreach (IEmbeddedDiffViewer viewer in _allDiffViewers)
			{
				if (viewer is IObjectPropertyDiffViewer)
				{
					string imageKey = "DifferentProperties.ico";
					if (viewer.DeletionsCount > 0)
						imageKey = "DifferentPropertiesRemoved.ico";
					if (viewer.AdditionsCount > 0)
						imageKey = "DifferentPropertiesAdd.ico";
					if (viewer.ChangesCount > 0)
						imageKey = "DifferentPropertiesChanged.ico";

					// ReSharper disable once PossibleNullReferenceException
					_pagesByViewer[viewer].ImageKey = imageKey;
				}
			}
		}

		public void Finish(bool bCommit)
		{
			// Only dirty viewers are finished. An exception from one is traced and swallowed, so
			// the remaining viewers still commit or discard.
			foreach (var viewer in _allDiffViewers)
			{
				try
				{
					if (viewer.IsDirty())
						viewer.Finish(bCommit);
				}
				catch(Exception ex)
				{
					Trace.WriteLine(ex);
				}
			}
		}

		public void NextDiff() { CurrentDiffViewer.NextDiff(); }
		public void PreviousDiff() { CurrentDiffViewer.PreviousDiff(); }

		public void AcceptBlock() { CurrentDiffViewer.AcceptBlock(); }
		public void AcceptSingle() { CurrentDiffViewer.AcceptSingle(); }
		public void AcceptProperties() { CurrentDiffViewer.AcceptProperties(); }

		public bool IsDirty()
		{
			return _allDiffViewers.Any(d => d.IsDirty());
		}

		/// <summary>
		/// Yields the content viewer first, then the property viewers in the order given to the
		/// constructor.
		/// </summary>
		public IEnumerator<IEmbeddedDiffViewer> GetEnumerator() { return ((IEnumerable<IEmbeddedDiffViewer>)_allDiffViewers).GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _allDiffViewers.GetEnumerator(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DiffViewerWithPropertiesBase));
			this._tabControl = new TabControl();
			this.tabPage1 = new TabPage();
			this.tabPage2 = new TabPage();
			this._imageList = new ImageList(this.components);
			this._tabControl.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this.tabPage1);
			this._tabControl.Controls.Add(this.tabPage2);
			this._tabControl.ImageList = this._imageList;
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;

			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;

			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;

			this._imageList.ImageStream = (ImageListStreamer)resources.GetObject("_imageList.ImageStream");
			this._imageList.TransparentColor = Color.Transparent;
			this._imageList.Images.SetKeyName(0, "DifferentContent.ico");
			this._imageList.Images.SetKeyName(1, "DifferentProperties.ico");
			this._imageList.Images.SetKeyName(2, "DifferentPropertiesAdd.ico");
			this._imageList.Images.SetKeyName(3, "DifferentPropertiesChanged.ico");
			this._imageList.Images.SetKeyName(4, "DifferentPropertiesRemoved.ico");

			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this._tabControl);
			this.Name = "DiffViewerWithPropertiesBase";
			this._tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		protected readonly IMetaObjectStub _leftMos;
		protected readonly IMetaObjectStub _rightMos;

		protected readonly IEmbeddedDiffViewer _contentDiffViewer;
		protected readonly IList<IObjectPropertyDiffViewer> _propertyViewers;
		protected readonly IEmbeddedDiffViewer[] _allDiffViewers;
		protected readonly Dictionary<IEmbeddedDiffViewer, TabPage> _pagesByViewer;
		protected readonly Control[] _panes;
		protected readonly bool _writeAble;

		private IContainer components;
		private TabControl _tabControl;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private ImageList _imageList;
	}

	public class DiffViewerWithProperties : DiffViewerWithPropertiesBase, IEmbeddedDiffViewer3
	{
		/// <summary>
		/// A single helper instance is shared by all instances to combine and apply display modes
		/// across viewers.
		/// </summary>
		protected static readonly MultiEmbeddedDiffViewerHelper MultiHelper = new MultiEmbeddedDiffViewerHelper();

		public DiffViewerWithProperties()
		{
			// Runs after the base constructor's own InitializeComponent and applies this type's
			// resources on top.
			InitializeComponent();
		}

		/// <summary>
		/// WrapIfNecessary runs before the base constructor, so the base only ever stores an
		/// IEmbeddedDiffViewer2.
		/// </summary>
		public DiffViewerWithProperties(IEmbeddedDiffViewer2 contentDiffViewer,
			IEnumerable<IObjectPropertyDiffViewer> propertyViewers,
			IMetaObjectStub leftMos, IMetaObjectStub rightMos) : base(WrapIfNecessary(contentDiffViewer, leftMos, rightMos),
				propertyViewers, leftMos, rightMos)
		{
			InitializeComponent();
			_contentDiffViewer2 = contentDiffViewer;

			// Confirms that the base kept the passed viewer itself rather than a wrapper.
			Trace.Assert(_contentDiffViewer == _contentDiffViewer2);
			// Only viewers implementing IEmbeddedDiffViewer2 take part in accept-state,
			// display-mode and acceptance-count operations; other property viewers are skipped.
			_allDiffViewers2 = _allDiffViewers.OfType<IEmbeddedDiffViewer2>().ToArray();
		}

		private static IEmbeddedDiffViewer2 WrapIfNecessary(IEmbeddedDiffViewer viewer, IMetaObjectStub leftMos, IMetaObjectStub rightMos)
		{
			IEmbeddedDiffViewer2 viewer2 = viewer as IEmbeddedDiffViewer2;
			// The wrapper is built from both stubs' project handles and object GUIDs.
			if (viewer2 == null)
				viewer2 = new EmbeddedDiffViewerWrapper(viewer, leftMos.ProjectHandle, leftMos.ObjectGuid, rightMos.ProjectHandle, rightMos.ObjectGuid);
			return viewer2;
		}

		private readonly IEmbeddedDiffViewer2 _contentDiffViewer2;
		private IEmbeddedDiffViewer2[] _allDiffViewers2;
		private IContainer components;

		/// <summary>
		/// Null when the selected viewer does not implement IEmbeddedDiffViewer2.
		/// </summary>
		private IEmbeddedDiffViewer2 CurrentDiffViewer2 { get { return CurrentDiffViewer as IEmbeddedDiffViewer2; } }

		public DiffDisplayMode CurrentDisplayMode { get { return MultiHelper.GetCombinedCurrentDisplayMode(_allDiffViewers2); } }
		public DiffDisplayMode SupportedDisplayModes { get { return MultiHelper.GetCombinedSupportedDisplayModes(_allDiffViewers2); } }

		/// <summary>
		/// Both states are null when the selected tab's viewer lacks IEmbeddedDiffViewer2.
		/// </summary>
		public AcceptState? CurrentAcceptState { get { return CurrentDiffViewer2?.CurrentAcceptState; } }
		public DiffState? CurrentDiffState { get { return CurrentDiffViewer2?.CurrentDiffState; } }

		public void SetAllAcceptStates(AcceptState state)
		{
			foreach (IEmbeddedDiffViewer2 viewer in _allDiffViewers2)
				viewer.SetAllAcceptStates(state);
		}

		public void SetBlockAcceptState(AcceptState state)
		{
			// Acts only on the selected tab's viewer, which must implement IEmbeddedDiffViewer2
			// because the result is used without a null check.
			CurrentDiffViewer2.SetBlockAcceptState(state);
		}

		public void SetSingleAcceptState(AcceptState state)
		{
			CurrentDiffViewer2.SetSingleAcceptState(state);
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
			MultiHelper.SetDisplayModes(mode, _allDiffViewers2);
		}

		/// <summary>
		/// LINQ's nullable Sum skips nulls and returns 0 for no viewers, so the result is never
		/// null. For example, counts 2, null and 3 give 5.
		/// </summary>
		public int? GetAcceptionCount(DiffState state = DiffState.All) { return _allDiffViewers2.Sum(d => d.GetAcceptionCount(state)); }

		/// <summary>
		/// Returns true when no viewer implements IEmbeddedDiffViewer2.
		/// </summary>
		public bool IsEverythingAccepted() { return Array.TrueForAll(_allDiffViewers2, d => d.IsEverythingAccepted()); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DiffViewerWithProperties));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.Name = "DiffViewerWithProperties3";
			this.ResumeLayout(false);
		}
	}
}
