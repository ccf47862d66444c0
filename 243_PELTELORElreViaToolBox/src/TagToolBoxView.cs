/*
 * Hosts a dockable toolbox that shows tags in an upper list and the items of the chosen tags as
 * zoomable images in a lower list. A 250 ms timer follows the editor in front, collects its
 * tag-toolbox item sources, and feeds them into a ToolBoxTagManager, which holds tags, their state
 * and their items. The two list views pull their contents back through the provider callbacks, so
 * calling UpdateViews is what makes them refresh. Images that are missing when the lower list is
 * built are loaded later in small batches during Application.Idle. When the tag configuration or
 * zoom changes, the timer writes it back to the first active source.
 */
namespace PELTELOR.ElreVia.ToolBox
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Runtime;
	using System.Windows.Forms;
	using TD.SandBar;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Controls.Common;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.MessageService;
	using PELTELOR.ElreVia.OnlineUI;

	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_configure_tags_and_items.htm")]
	public class TagToolBoxView : System.Windows.Forms.UserControl, ITagToolBoxView, ITagListViewItemProvider, IZoomableImageListViewItemProvider, IZoomableImageOnDemandProvider
	{
		/// <summary>
		/// Builds the designer controls, then the SandBar toolbar; the toolbar is skipped in design
		/// mode because it loads icons through APEnvironment. The Idle subscription drives deferred
		/// image loading and is removed again in Dispose.
		/// </summary>
		public TagToolBoxView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialize our own GUI stuff here
			if (!this.DesignMode)
			{
				InitializeToolbars();
			}

			Application.Idle += new EventHandler(OnIdle);
		}

		#region 	--- IToolBoxView methods ------------------------------------------------------------------------

		/// <summary>
		/// Selection as seen by callers; the zoom list holds its own selection, which is
		/// synchronised through _htToolBoxItemToZoomItem.
		/// </summary>
		public IToolBoxItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				if(value == null)
					throw new System.ArgumentNullException();
				_selectedItem = value;
				// An item that is not shown at the current zoom or filter has no zoom entry, so
				// the list selection is cleared while _selectedItem still keeps the value.
				if(_htToolBoxItemToZoomItem.Contains(value))
				{
					_zoomableImageListView.SelectedItem = _htToolBoxItemToZoomItem[value] as ZoomableImageListViewItem;	
				}
				else
				{
					_zoomableImageListView.SelectedItem = null;
				}
			}
		}

		/// <summary>
		/// Asks for a rebuild when the item set of a source changes; the request is ignored unless
		/// the source is one of the currently active sources.
		/// </summary>
		public void InvalidateItems(IHasToolBoxItems htbi)
		{
			if(htbi == null)
				throw new System.ArgumentNullException("htbi");
			if(!(htbi is IHasTagToolBoxItems))
				throw new System.ArgumentNullException("htbi");
			IHasTagToolBoxItems item = htbi as IHasTagToolBoxItems;
			if(_activeHTBIs != null && Array.IndexOf(_activeHTBIs, item) >= 0)
			{
				// While hidden, the rebuild is postponed and OnTimer performs it once IsVisible
				// becomes true again.
				if(IsVisible)
					RebuildTagToolBox(true);
				else
					_delayInvalidate = true;
			}
		}

	
		/// <summary>
		/// Handlers are kept in _ehSelectedItemChanged and raised by OnSelectionChanged only when
		/// the zoom list has a non-null selection.
		/// </summary>
		public event System.EventHandler SelectedItemChanged
		{
			add { _ehSelectedItemChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedItemChanged, value); }
			remove { _ehSelectedItemChanged = WeakMulticastDelegate.Remove(_ehSelectedItemChanged, value); }
		}
		#endregion

		#region --- IView methods -------------------------------------------------------------------
	
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public System.Windows.Forms.Control[] Panes
		{
			// Only the split container is exposed as a pane; it holds both lists.
			get { return new Control[] { _splitContainerMain }; }
		}

		public string Caption
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TagToolBox_Name"); }
		}

		public string Description
		{
			get { return Caption; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.VisualSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Left; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Left | DockingPosition.Right; }
		}

		/// <summary>
		/// Visible only when the editor in front, or one of its panes, reports tag-toolbox items
		/// and the editor is not online. Each read also resets the tag list font and colour.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				_tagListView.Font = new System.Drawing.Font("Arial", 9, System.Drawing.FontStyle.Regular);
				_tagListView.TagFontColor = System.Drawing.Color.WhiteSmoke;
				IEditorView editorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorViewInFront != null)
				{
					// A non-empty OnlineApplication Guid means the editor is running online, and
					// the toolbox is then hidden even if it has items.
					if (editorViewInFront is IHasOnlineMode && ((IHasOnlineMode)editorViewInFront).OnlineState.OnlineApplication != Guid.Empty)
						return false;
					if (HasTagToolBoxItems(editorViewInFront as IHasTagToolBoxItems))
						return true;
					Control[] panes = ((IView)editorViewInFront).Panes;
					if (panes != null)
					{
						foreach (Control pane in panes)
							if (HasTagToolBoxItems(pane as IHasTagToolBoxItems))
								return true;
					}
				}
				return false;
			}
		}

		bool HasTagToolBoxItems(IHasTagToolBoxItems htbi)
		{
			if (htbi == null)
				return false;
			return htbi.HasTagToolBoxItems;
		}

		/// <summary>
		/// Runs every 250 ms, the timer interval set in InitializeComponent. The steps are splitter
		/// sizing, writing changed configuration back, detecting an editor switch, and performing a
		/// deferred rebuild. Their order matters: configuration is saved to the old editor's
		/// sources before the switch loads the new editor's values.
		/// </summary>
		void OnTimer(Object sender, EventArgs e)
		{
			IEditorView currentEditorView = APEnvironment.Engine.Frame.EditorViewInFront;

			if(_tagListView.NecessaryHeight > 0)
			{
				
				// The splitter is moved only after a width change (see _tagListView_SizeChanged)
				// and when the needed height has changed. For example, a needed height of 100, a
				// FactorHeight of 1 and a container height of 400 give (100 + 2) * 1 / 400 =
				// 0.255.
				if (_iLastNecessaryHeight != _tagListView.NecessaryHeight && _bTagListViewSizeChanged)
				{
					_bTagListViewSizeChanged = false;
					
					int height = _tagListView.NecessaryHeight;
					_splitContainerMain.RestoredSplitterRatio = ((height + 2)*_tagListView.FactorHeight*1.0)/_splitContainerMain.Height;
					_iLastNecessaryHeight = height;
				}
				else
				{
					// The height is recorded without moving the splitter, so a later width change
					// compares against the current height.
					if(_iLastNecessaryHeight != _tagListView.NecessaryHeight)
						_iLastNecessaryHeight = _tagListView.NecessaryHeight;
				}
			}
			if (_editorViewInFront != null)
			{
				_activeHTBIs = GetActiveHTBIs();
				// _bTagConfigurationChanged is set by UpdateViews and OnTagStateChanged. Only the
				// first active source receives the tag configuration and the zoom value.
				if (_activeHTBIs.Length > 0 && _bTagConfigurationChanged)
				{
					_bTagConfigurationChanged = false;
					_activeHTBIs[0].TagConfiguration = _toolBoxTagManager.TagConfiguration;
					_activeHTBIs[0].ZoomValue = _iZoomValue;
				}
			}

			// The editor in front changed. Its sources are collected, and the first one supplies
			// the tag configuration and zoom. The toolbox is then rebuilt using the stored tag
			// information (false).
			if (currentEditorView != _editorViewInFront) // The current Editor has changed
			{
				_activeHTBIs = GetActiveHTBIs();
				_editorViewInFront = currentEditorView;
				_activeHTBIs = GetActiveHTBIs();
				if (_activeHTBIs.Length > 0)
				{
					_toolBoxTagManager.TagConfiguration = _activeHTBIs[0].TagConfiguration;
					_iZoomValue = _activeHTBIs[0].ZoomValue;
				}
				_zoomableImageListView.ZoomValue = _iZoomValue;
				RebuildTagToolBox(false);
			}
			if (_delayInvalidate && IsVisible)
			{
				_delayInvalidate = false;
				RebuildTagToolBox(true);
			}
		}	
	
		/// <summary>
		/// Collects the editor in front and those of its panes that implement IHasTagToolBoxItems,
		/// in that order. The result is empty when there is no editor in front, and never null.
		/// </summary>
		IHasTagToolBoxItems[] GetActiveHTBIs()
		{
			ArrayList arrList = new ArrayList();
			if (_editorViewInFront != null)
			{
				if (_editorViewInFront is IHasTagToolBoxItems)
					arrList.Add(_editorViewInFront);
				Control[] controls = ((IView)_editorViewInFront).Panes;
 				if (controls != null)
					foreach (Control control in controls)
						if (control is IHasTagToolBoxItems)
							arrList.Add(control);
			}

			IHasTagToolBoxItems[] ret = new IHasTagToolBoxItems[arrList.Count];
			arrList.CopyTo(ret);
			return ret;
		}
		/// <summary>
		/// Gathers every tag of every item from all active sources into a tag-to-items map, with
		/// duplicate tags and items removed. It then merges the map into the tag manager and
		/// refreshes both lists. The flag decides whether the manager's stored tag information is
		/// ignored during the merge.
		/// </summary>
		void RebuildTagToolBox(bool bIgnoreStoredInfo)
		{
			this.Cursor = Cursors.WaitCursor;

			List<IToolBoxTag> todoToolBoxTags = new List<IToolBoxTag>();
			Hashtable htTagsToItems = new Hashtable();
			foreach (IHasTagToolBoxItems hasItems in _activeHTBIs)
			{
				// Sources are asked for items at the current zoom value, so the returned images
				// suit the size being shown.
				foreach (ITagToolBoxItem tagItem in hasItems.GetTagToolBoxItemsWithPreferedImageSize(_iZoomValue))
				{
					List<IToolBoxItem> itemsInTag = null;
					foreach (IToolBoxTag tag in tagItem.ToolBoxTags)
					{
						// The Hashtable is keyed by tag object. An item with several tags ends up
						// in several lists, and the same list is reused when another source
						// reports the same tag.
						if (htTagsToItems.Contains(tag))
							itemsInTag = htTagsToItems[tag] as List<IToolBoxItem>;
						else
						{
							itemsInTag = new List<IToolBoxItem>();
							htTagsToItems.Add(tag, itemsInTag);
						}
						
						// Add to collection of available tags
						if(!todoToolBoxTags.Contains(tag))
							todoToolBoxTags.Add(tag);
						
						// Add to collection of items in tag
						if(!itemsInTag.Contains(tagItem))
							itemsInTag.Add(tagItem);
					}
					
				}
			}
			_toolBoxTagManager.MergeTagsAndItems(todoToolBoxTags, htTagsToItems, bIgnoreStoredInfo);

			UpdateViews();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Re-assigning the providers makes both lists fetch their items again. The flag makes
		/// OnTimer save the resulting configuration to the first active source.
		/// </summary>
		void UpdateViews()
		{
			_bTagConfigurationChanged = true;
			_zoomableImageListView.SetZoomableImageListViewItemProvider(this);
			_tagListView.SetTagListViewItemProvider(this);
		}

		#endregion

		#region --- ITagListViewItemProvider methods ----------------------------------------

		/// <summary>
		/// Every visible tag is listed; tags that are not in the manager's enabled set are shown as
		/// disabled.
		/// </summary>
		public TagListViewItem[] GetTagListViewItems()
		{
			List<IToolBoxTag> tags = _toolBoxTagManager.GetVisibleTags();
			List<IToolBoxTag> enabledtags = _toolBoxTagManager.GetEnabledTags();
			List<TagListViewItem> items = new List<TagListViewItem>();
			foreach (IToolBoxTag tag in tags)
			{
				TagListViewItem item = new TagListViewItem(tag, tag.Text);
				
				item.State = TagListViewItemState.Disabled;
				if (enabledtags.Contains(tag))
					item.State = TagListViewItemState.Enabled;
				
				items.Add(item);
			}
			return items.ToArray();
		}

		#endregion

		#region --- IZoomableImageListViewItemProvider methods ------------------------------

		/// <summary>
		/// Callback from the zoom list for the given image size. Crossing a size band (see
		/// UpdateOfImagesNecessary) rebuilds the toolbox so the sources can supply images of a
		/// better size.
		/// </summary>
		public ZoomableImageListViewItem[] GetZoomableImageListViewItems(int iPreferedSize)
		{
			_iZoomValue = iPreferedSize;

			if(UpdateOfImagesNecessary(iPreferedSize))
			{
				_iLastImageSize = iPreferedSize;
				RebuildTagToolBox(true);
			}

			_iLastImageSize = iPreferedSize;
			// The item-to-zoom map and the pending image queue are rebuilt from scratch on every
			// call, so entries from an earlier call are never reused.
			_htToolBoxItemToZoomItem.Clear();
			if (_imagesToLoad == null)
				_imagesToLoad = new Dictionary<ITagToolBoxItem, ZoomableImageListViewItem>();
			_imagesToLoad.Clear();

			var items = new List<ZoomableImageListViewItem>();
			List<IToolBoxTag> tags = null;
			// With no filter text only enabled tags contribute items. With a filter, all visible
			// tags contribute, so the search also covers disabled tags.
			if (string.IsNullOrEmpty(_zoomableImageListView.FilterText))
				tags = _toolBoxTagManager.GetEnabledTags();
			else
				tags = _toolBoxTagManager.GetVisibleTags();
			foreach (IToolBoxTag tag in tags)
			{
				foreach (ITagToolBoxItem item in _toolBoxTagManager.GetItemsOfTag(tag))
				{
					ZoomableImageListViewItem zoomItem = new ZoomableImageListViewItem(item, item.Name, item.Image);
					// An item that belongs to several tags is added once. Its first zoom entry
					// wins, and the extra entries built for later tags are dropped.
					if (!_htToolBoxItemToZoomItem.ContainsKey(item))
					{
						// Items without a ready image are queued for OnIdle instead of being
						// loaded here, which keeps list building fast.
						if (zoomItem.Image == null)
						{
							_imagesToLoad.Add(item, zoomItem);
						}
						_htToolBoxItemToZoomItem.Add(item, zoomItem);
						items.Add(zoomItem);
					}
				}
			}
			return items.ToArray();
		}

		/// <summary>
		/// Loads queued images in small batches while the UI thread is idle. A batch holds at most
		/// 21 items: the check is iCounter++ &gt; 20, so the 22nd item breaks the loop. Loading
		/// also stops after 30 ms.
		/// </summary>
		void OnIdle(Object sender, EventArgs e)
		{
			long startTicks = DateTime.UtcNow.Ticks;

			if (_imagesToLoad != null && _imagesToLoad.Count > 0)
			{

				List<ITagToolBoxItem> keyList = new List<ITagToolBoxItem>();
				int iCounter = 0;
				try
				{
					// MemoryFailPoint(80) checks that about 80 MB can be allocated. If not, it
					// throws InsufficientMemoryException, and the whole queue is dropped.
					using (new MemoryFailPoint(80))
					{
						foreach (ITagToolBoxItem toolboxItem in _imagesToLoad.Keys)
						{
							if (iCounter++ > 20)
								break;
							ZoomableImageListViewItem zoomItem;
							if (_imagesToLoad.TryGetValue(toolboxItem, out zoomItem))
							{
								// Keys are collected and removed after the loop, because removing
								// entries from a Dictionary while enumerating it throws.
								keyList.Add(toolboxItem);
								if (zoomItem.Image == null)
								{
									zoomItem.Image = toolboxItem.GetImage(_iZoomValue);
								}
								// DateTime ticks are 100 ns, so 30 * 10000 ticks equals 30 ms.
								if (DateTime.UtcNow.Ticks - startTicks > 30*10000) // after 30ms: stop loading
									break;
							}
						}
						foreach (ITagToolBoxItem key in keyList)
						{
							_imagesToLoad.Remove(key);
						}
					}
				}
				catch (InsufficientMemoryException)
				{
					Trace.WriteLine("Cancelled preloading TagToolBoxView items due to memory pressure");
					_imagesToLoad.Clear();
				}
				catch (OutOfMemoryException)
				{
					Trace.WriteLine("Caught an OutOfMemoryException and thus cancelled preloading TagToolBoxView items");
					_imagesToLoad.Clear();
				}
			}
		}

		/// <summary>
		/// A larger size always needs new images. Otherwise new images are needed only when the old
		/// and new sizes fall into different bands, with band limits 32, 100, 200 and 1000. For
		/// example, going from 50 to 40 stays in band 1 and returns false, while going from 50 to
		/// 20 moves to band 0 and returns true.
		/// </summary>
		private bool UpdateOfImagesNecessary(int iPreferedSize)
		{
			if(_iLastImageSize < iPreferedSize)
				return true;

			int[] iZoomValueBounds = new int[] { 32, 100, 200, 1000 };
			int boundIndexOld = 0;
			for(int pos = 0; pos < iZoomValueBounds.Length; pos++)
			{
				if(_iLastImageSize < iZoomValueBounds[pos])
				{
					boundIndexOld = pos;
					break;
				}
			}

			int boundIndexNew = 0;
			for(int pos = 0; pos < iZoomValueBounds.Length; pos++)
			{
				if(iPreferedSize < iZoomValueBounds[pos])
				{
					boundIndexNew = pos;
					break;
				}
			}
			if(boundIndexOld != boundIndexNew)
				return true;
			return false;
		}

		#endregion

		#region --- Events ------------------------------------------------------------------------
		
		
		#region --- Public Event-Handlers
		/// <summary>
		/// Clears the filter so the lower list shows the enabled tags' items again, then lets the
		/// manager apply the state change and asks the zoom list to reload.
		/// </summary>
		public void OnTagStateChanged(object sender, System.EventArgs e)
		{
			_bTagConfigurationChanged = true;
			_zoomableImageListView.FilterText = string.Empty;
			_toolBoxTagManager.OnTagStateChanged(sender, e);
			_zoomableImageListView.SetZoomableImageListViewItemProvider(this);
		}
		#endregion

		#region --- Private Event-Handlers


		/// <summary>
		/// A cleared selection neither changes _selectedItem nor raises the event.
		/// </summary>
		void OnSelectionChanged(object sender, System.EventArgs e)
		{
			ZoomableImageListViewItem item = _zoomableImageListView.SelectedItem;
			if (item != null)
			{
				_selectedItem = item.Tag as IToolBoxItem;
				if (_ehSelectedItemChanged != null)
					_ehSelectedItemChanged.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only enabled, draggable items start a drag; the item object itself is the drag data,
		/// with Copy as the only allowed effect.
		/// </summary>
		void OnItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			IToolBoxItem itemToBeDragged = SelectedItem;
			if (itemToBeDragged != null && itemToBeDragged.Draggable && itemToBeDragged.Enabled)
				this.DoDragDrop(itemToBeDragged, System.Windows.Forms.DragDropEffects.Copy);
		}

		/// <summary>
		/// Rebuilds the tag list's context menu on every right click. The menu holds the fixed hide
		/// entry plus a toggle for the selected tag. The toggle's Name holds the localized enable
		/// or disable text, and its click handler compares against that text to decide which state
		/// to set.
		/// </summary>
		void OnMouseUpTagList(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				contextMenuStrip2.Items.Clear();
				contextMenuStrip2.Items.Add(hideTagToolStripMenuItem);

				TagListViewItem item = _tagListView.SelectedItem;
				if(item != null)
				{
					ToolStripMenuItem newItem = new ToolStripMenuItem();
					if(item.State == TagListViewItemState.Enabled)
						newItem.Name = Strings.DisableTag;
					else
						newItem.Name = Strings.EnableTag;
					newItem.Text = newItem.Name;
					newItem.Click += delegate(object s, EventArgs ea)
					{
						if ((s as ToolStripMenuItem).Name == Strings.DisableTag)
							item.State = TagListViewItemState.Disabled;
						else
							item.State = TagListViewItemState.Enabled;
						// This mirrors OnTagStateChanged, passing the clicked tag in
						// TagStateChangeEventArgs, and then UpdateViews also refreshes the tag
						// list.
						_zoomableImageListView.FilterText = string.Empty;
						TagStateChangeEventArgs args = new TagStateChangeEventArgs(item);
						_toolBoxTagManager.OnTagStateChanged(sender, args);
						_zoomableImageListView.SetZoomableImageListViewItemProvider(this);
						this.UpdateViews();
					};
					contextMenuStrip2.Items.Add(newItem);
				}
			}		
		}

		/// <summary>
		/// Rebuilds the image list's context menu on every right click. Each user-defined tag gets
		/// one direct entry: "add" if the item is not in the tag, "remove" if it is. The general
		/// add and remove dialog entries are appended only when at least one entry of that kind
		/// exists.
		/// </summary>
		void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				contextMenuStrip1.Items.Clear();
				// Add/Remove from Tag
				
				ZoomableImageListViewItem item = _zoomableImageListView.SelectedItem;
				if (item != null)
				{
					List<IToolBoxTag> tags = _toolBoxTagManager.GetAllTags();
					// selections runs parallel to tags, with one flag per tag at the same index,
					// telling whether the item is in that tag.
					List<bool> selections = _toolBoxTagManager.GetSelections(tags, item.Tag as IToolBoxItem);
					int iAddCounter = 0;
					int iRemoveCounter = 0;
					for (int iPos = 0; iPos < tags.Count; iPos++)
					{
						if (_toolBoxTagManager.IsUserDefined(tags[iPos]) == false)
							continue; // menu entry only for user defined tags

						if (selections[iPos] == false)
						{
							ToolStripMenuItem newItem = new ToolStripMenuItem();
							// The tag is identified by its text. The Name carries it to the click
							// handler, which passes it to the manager.
							newItem.Name = tags[iPos].Text;
							newItem.Text = string.Format(Strings.AddItemToTag, tags[iPos].Text);
							newItem.Click += delegate(object s, EventArgs ea)
							{
								ToolStripMenuItem menuItem = s as ToolStripMenuItem;
								_toolBoxTagManager.AddItemToTag(menuItem.Name, item.Tag as IToolBoxItem);
								this.UpdateViews();
							};
							contextMenuStrip1.Items.Add(newItem);
							iAddCounter++;
						}
						else
						{
							if (selections[iPos])
							{
								ToolStripMenuItem newItem = new ToolStripMenuItem();
								newItem.Name = tags[iPos].Text;
								newItem.Text = string.Format(Strings.RemoveItemFromTag, tags[iPos].Text);
								newItem.Click += delegate(object s, EventArgs ea)
								{
									ToolStripMenuItem menuItem = s as ToolStripMenuItem;
									_toolBoxTagManager.RemoveItemFromTag(menuItem.Name, item.Tag as IToolBoxItem);
									this.UpdateViews();
								};
								contextMenuStrip1.Items.Add(newItem);
								iRemoveCounter++;
							}
						}
					}

					if (iAddCounter > 0)
						contextMenuStrip1.Items.Add(
							addToTagToolStripMenuItem);

					if (iRemoveCounter > 0)
						contextMenuStrip1.Items.Add(
							removeFromTagToolStripMenuItem);

				}
			}
		}

		/// <summary>
		/// Builds the SandBar toolbar with single-select, multi-select and manage-tags buttons,
		/// each starting its own group. The toolbar is docked at the top of the toolbar panel above
		/// the tag list.
		/// </summary>
		private void InitializeToolbars()
		{
			this.SuspendLayout();
			// _tagSelectionTypeSingleItem
			_tagSelectionTypeSingleItem = new ButtonItem();
			_tagSelectionTypeSingleItem.BeginGroup = true;
			_tagSelectionTypeSingleItem.Enabled = true;
			_tagSelectionTypeSingleItem.Text = string.Empty;
			_tagSelectionTypeSingleItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.TagSelectionTypeSingle.ico");
			_tagSelectionTypeSingleItem.Activate +=new EventHandler(OnTagSelectionTypeSingle);
			_tagSelectionTypeSingleItem.ToolTipText = Strings.TagSelectionTypeSingle_Description;
			// _tagSelectionTypeMultipleItem
			_tagSelectionTypeMultipleItem = new ButtonItem();
			_tagSelectionTypeMultipleItem.BeginGroup = true;
			_tagSelectionTypeMultipleItem.Enabled = true;
			_tagSelectionTypeMultipleItem.Text = string.Empty;
			_tagSelectionTypeMultipleItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.TagSelectionTypeMultiple.ico");
			_tagSelectionTypeMultipleItem.Activate +=new EventHandler(OnTagSelectionTypeMultiple);
			_tagSelectionTypeMultipleItem.ToolTipText = Strings.TagSelectionTypeMultiple_Description;
			// _manageTagsItem
			_manageTagsItem = new ButtonItem();
			_manageTagsItem.BeginGroup = true;
			_manageTagsItem.Enabled = true;
			_manageTagsItem.Text = string.Empty;
			_manageTagsItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.ManageTags.ico");
			_manageTagsItem.Activate +=new EventHandler(OnManageTags);
			_manageTagsItem.ToolTipText = Strings.ManageTags_Desciption;

			_toolBar = new TD.SandBar.ToolBar();
			_toolBar.Guid = new Guid("{7D9EFAD1-8838-4467-855C-8CFE98023101}");
			_toolBar.Items.AddRange( new ToolbarItemBase[] 
				{
					this._tagSelectionTypeSingleItem,
					this._tagSelectionTypeMultipleItem,
					this._manageTagsItem
				} );
			_toolBar.Name = "_toolBar";
			_toolBar.Renderer = new WhidbeyRenderer();
			_toolBar.Dock = DockStyle.Top;
			_toolBar.Visible = true;
			_panelToolbar.Controls.Add(_toolBar);
			this.ResumeLayout();
		}

		void OnTagSelectionTypeSingle(object sender, System.EventArgs e)
		{
			_tagListView.SelectionMode = TagListViewSelectionMode.Single;
		}
		void OnTagSelectionTypeMultiple(object sender, System.EventArgs e)
		{
			_tagListView.SelectionMode = TagListViewSelectionMode.Multiple;
		}

		/// <summary>
		/// Shows the tag management dialog with its saved position. Changes are saved only on OK,
		/// but the dialog state is stored on either result. Any exception is shown through the
		/// message service instead of propagating.
		/// </summary>
		void OnManageTags(object sender, System.EventArgs e)
		{
			try
			{
				ManageTagsAndItemsDialog manageTagsToolBarItemsDialog = new ManageTagsAndItemsDialog(_toolBoxTagManager);
				Guid dialogId = new Guid("{78FAC37E-B76C-466A-B675-E03A36E24F9D}");
				DialogHelper.RestoreStateWithPosition(manageTagsToolBarItemsDialog, dialogId);

				if (manageTagsToolBarItemsDialog.ShowDialog() == DialogResult.OK)
				{
					this._toolBoxTagManager.SaveTagsAndItemsFromDialog(manageTagsToolBarItemsDialog);
					this.UpdateViews();
				}

				DialogHelper.StoreState(manageTagsToolBarItemsDialog, dialogId);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// The dialog lists all tags with the item's current membership; true is passed here and
		/// false in the remove handler. Both handlers share one dialog id, so they share the stored
		/// dialog position. The views are refreshed even when the dialog is cancelled.
		/// </summary>
		private void addToTagToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ZoomableImageListViewItem item = _zoomableImageListView.SelectedItem;
			List<IToolBoxTag> tags = _toolBoxTagManager.GetAllTags();
			List<bool> selections = _toolBoxTagManager.GetSelections(tags, item.Tag as IToolBoxItem);
			AssignItemToTagsDialog dlg = new AssignItemToTagsDialog(_toolBoxTagManager, tags, selections, true);
			Guid dialogId = new Guid("{DDDC4344-2BD6-4A39-A3F5-2A46F0E18E56}");
			DialogHelper.RestoreStateWithPosition(dlg, dialogId);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				foreach (string selectedTag in dlg.SelectedTags)
				{
					_toolBoxTagManager.AddItemToTag(selectedTag, item.Tag as IToolBoxItem);
				}
			}
			UpdateViews();
			DialogHelper.StoreState(dlg, dialogId);
		}

		private void removeFromTagToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ZoomableImageListViewItem item = _zoomableImageListView.SelectedItem;
			List<IToolBoxTag> tags = _toolBoxTagManager.GetAllTags();
			List<bool> selections = _toolBoxTagManager.GetSelections(tags, item.Tag as IToolBoxItem);
			AssignItemToTagsDialog dlg = new AssignItemToTagsDialog(_toolBoxTagManager, tags, selections, false);
			Guid dialogId = new Guid("{DDDC4344-2BD6-4A39-A3F5-2A46F0E18E56}");
			DialogHelper.RestoreStateWithPosition(dlg, dialogId);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				foreach (string selectedTag in dlg.SelectedTags)
				{
					_toolBoxTagManager.RemoveItemFromTag(selectedTag, item.Tag as IToolBoxItem);
				}
			}
			UpdateViews();
			DialogHelper.StoreState(dlg, dialogId);
		}

		/// <summary>
		/// Hides the selected tag by its text, not by object, through the tag manager, then
		/// refreshes both lists.
		/// </summary>
		private void hideTagToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(_tagListView.SelectedItem != null)
			{
				_toolBoxTagManager.ShowHideTag(_tagListView.SelectedItem.Text, false);
				this.UpdateViews();
			}
		}
		#endregion

		#endregion --- Events ---------------------------------------------------------------------

		#region --- Helper-Methods ----------------------------------------------------------------

		/// <summary>
		/// Loads a single image on request, guarded by a 4 MB MemoryFailPoint. On memory pressure
		/// the image is left unset and only a trace line is written.
		/// </summary>
		public void LoadImageFromItem(ZoomableImageListViewItem item, int iPreferedSize)
		{
			if (item.Tag is ITagToolBoxItem)
			{
				try
				{
					using (new MemoryFailPoint(4))
					{
						item.Image = (item.Tag as ITagToolBoxItem).GetImage(iPreferedSize);
					}
				}
				catch (InsufficientMemoryException)
				{
					Trace.WriteLine("Prevented loading the TagToolBoxView image for item '" + (item.Tag as ITagToolBoxItem).Name + "' due to memory pressure");
				}
				catch (OutOfMemoryException)
				{
					Trace.WriteLine("Caught and ignored an OutOfMemoryException while loading the TagToolBoxView image for item '" + (item.Tag as ITagToolBoxItem).Name + "'");
				}
			}
		}
		#endregion

		#region --- GUI Related -------------------------------------------------------------------

	
		/// <summary>
		/// Although it is wired to the tag list's SizeChanged, it compares the width of the whole
		/// view. Only width changes set the flag that lets OnTimer recompute the splitter ratio.
		/// </summary>
		private void _tagListView_SizeChanged(object sender, System.EventArgs e)
		{
			if(this.Bounds.Width != _iLastViewWidth)
			{
				_iLastViewWidth = this.Bounds.Width;
				_bTagListViewSizeChanged = true;
			}
		}
		#endregion

		#region 	--- Dispose methods ------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
            // Application.Idle is a static event, so without this unsubscription it would keep the
            // disposed view alive and keep calling OnIdle.
            Application.Idle -= new EventHandler(OnIdle);
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region 	--- Component Designer generated code ------------------------------------------------------------------------
		
		const int ESTIMATED_MEM_PER_ITEM_IN_MB = 4;

		/// <summary>
		/// The editor last seen by OnTimer; a difference from the current editor in front signals
		/// an editor switch.
		/// </summary>
		IEditorView _editorViewInFront = null;
		/// <summary>
		/// Sources of the editor in front. This field is null until the first timer tick that finds
		/// an editor in front.
		/// </summary>
		IHasTagToolBoxItems[] _activeHTBIs = null;
		ToolBoxTagManager _toolBoxTagManager = new ToolBoxTagManager();
		/// <summary>
		/// The current image size, taken from the first active source on an editor switch and
		/// updated by each provider callback.
		/// </summary>
		int _iZoomValue = 50;
		IToolBoxItem _selectedItem = null;
		/// <summary>
		/// Keyed by toolbox item; the value is the zoom entry built for it in the last
		/// GetZoomableImageListViewItems call.
		/// </summary>
		Hashtable _htToolBoxItemToZoomItem = new Hashtable(); //!< map a ZoomableImageListViewItem to an IToolBoxItem and vice versa
		/// <summary>
		/// Starts at -1 so the first positive height always counts as a change.
		/// </summary>
		int _iLastNecessaryHeight = -1;

		private TD.SandBar.ToolBar _toolBar;
		private ButtonItem _tagSelectionTypeSingleItem;
		private ButtonItem _tagSelectionTypeMultipleItem;
		private ButtonItem _manageTagsItem;

		/// <summary>
		/// Zoom entries still waiting for an image. It is filled when the list is built and drained
		/// by OnIdle.
		/// </summary>
		private Dictionary<ITagToolBoxItem, ZoomableImageListViewItem> _imagesToLoad;

		/// <summary>
		/// Image size of the last provider callback. It starts at 0, so the first callback with a
		/// positive size triggers a rebuild.
		/// </summary>
		int _iLastImageSize;

		/// <summary>
		/// When set, OnTimer copies the tag configuration and zoom to the first active source.
		/// </summary>
		bool _bTagConfigurationChanged;
		
		bool _bTagListViewSizeChanged;
		/// <summary>
		/// Width last seen in _tagListView_SizeChanged.
		/// </summary>
		int _iLastViewWidth;

		bool _delayInvalidate; //!< a call to InvalidateItems has been delayed, since the TagToolBoxView was not visibile at this time

		/// <summary>
		/// Handlers of SelectedItemChanged, combined and removed through WeakMulticastDelegate.
		/// </summary>
		WeakMulticastDelegate _ehSelectedItemChanged;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private SplitContainerEx _splitContainerMain;
		private System.Windows.Forms.Panel _panelTagListView;
		private System.Windows.Forms.Panel _panelZoomableImageListView;
		private TagListView _tagListView;
		private ZoomableImageListView _zoomableImageListView;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem addToTagToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeFromTagToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
		private System.Windows.Forms.ToolStripMenuItem hideTagToolStripMenuItem;
		private System.Windows.Forms.Panel _panelToolbar;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagToolBoxView));
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._splitContainerMain = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
			this._panelTagListView = new System.Windows.Forms.Panel();
			this._tagListView = new PELTELOR.ElreVia.Controls.Controls.TagListView();
			this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.hideTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._panelToolbar = new System.Windows.Forms.Panel();
			this._panelZoomableImageListView = new System.Windows.Forms.Panel();
			this._zoomableImageListView = new PELTELOR.ElreVia.Controls.Controls.ZoomableImageListView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addToTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeFromTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).BeginInit();
			this._splitContainerMain.Panel1.SuspendLayout();
			this._splitContainerMain.Panel2.SuspendLayout();
			this._splitContainerMain.SuspendLayout();
			this._panelTagListView.SuspendLayout();
			this.contextMenuStrip2.SuspendLayout();
			this._panelZoomableImageListView.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = 250;
			this._timer.Tick += new System.EventHandler(this.OnTimer);
			// 
			// _splitContainerMain
			// 
			resources.ApplyResources(this._splitContainerMain, "_splitContainerMain");
			this._splitContainerMain.Name = "_splitContainerMain";
			// 
			// _splitContainerMain.Panel1
			// 
			this._splitContainerMain.Panel1.Controls.Add(this._panelTagListView);
			// 
			// _splitContainerMain.Panel2
			// 
			this._splitContainerMain.Panel2.Controls.Add(this._panelZoomableImageListView);
			this._splitContainerMain.RestoredSplitterRatio = 0.49696969696969695D;
			// 
			// _panelTagListView
			// 
			this._panelTagListView.Controls.Add(this._tagListView);
			this._panelTagListView.Controls.Add(this._panelToolbar);
			resources.ApplyResources(this._panelTagListView, "_panelTagListView");
			this._panelTagListView.Name = "_panelTagListView";
			// 
			// _tagListView
			// 
			this._tagListView.ActiveColor = System.Drawing.Color.Lime;
			resources.ApplyResources(this._tagListView, "_tagListView");
			this._tagListView.BackgroundColor = System.Drawing.Color.LightGray;
			this._tagListView.ContextMenuStrip = this.contextMenuStrip2;
			this._tagListView.Name = "_tagListView";
			this._tagListView.SelectionMode = PELTELOR.ElreVia.Controls.Controls.TagListViewSelectionMode.Single;
			this._tagListView.TagFontColor = System.Drawing.Color.WhiteSmoke;
			this._tagListView.TagStateChanged += new System.EventHandler(this.OnTagStateChanged);
            this._tagListView.SizeChanged += new System.EventHandler(this._tagListView_SizeChanged);
			this._tagListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUpTagList);
			// 
			// contextMenuStrip2
			// 
			this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideTagToolStripMenuItem});
			this.contextMenuStrip2.Name = "contextMenuStrip2";
			resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
			// 
			// hideTagToolStripMenuItem
			// 
			this.hideTagToolStripMenuItem.Name = "hideTagToolStripMenuItem";
			resources.ApplyResources(this.hideTagToolStripMenuItem, "hideTagToolStripMenuItem");
			this.hideTagToolStripMenuItem.Click += new System.EventHandler(this.hideTagToolStripMenuItem_Click);
			// 
			// _panelToolbar
			// 
			resources.ApplyResources(this._panelToolbar, "_panelToolbar");
			this._panelToolbar.Name = "_panelToolbar";
			// 
			// _panelZoomableImageListView
			// 
			this._panelZoomableImageListView.Controls.Add(this._zoomableImageListView);
			resources.ApplyResources(this._panelZoomableImageListView, "_panelZoomableImageListView");
			this._panelZoomableImageListView.Name = "_panelZoomableImageListView";
			this._panelZoomableImageListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// _zoomableImageListView
			// 
			this._zoomableImageListView.ContextMenuStrip = this.contextMenuStrip1;
			resources.ApplyResources(this._zoomableImageListView, "_zoomableImageListView");
			this._zoomableImageListView.FilterText = "";
			this._zoomableImageListView.Name = "_zoomableImageListView";
			this._zoomableImageListView.SelectedItem = null;
			this._zoomableImageListView.ZoomValue = 100;
			this._zoomableImageListView.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
			this._zoomableImageListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnItemDrag);
			this._zoomableImageListView.MouseUpInView += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToTagToolStripMenuItem,
            this.removeFromTagToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// addToTagToolStripMenuItem
			// 
			this.addToTagToolStripMenuItem.Name = "addToTagToolStripMenuItem";
			resources.ApplyResources(this.addToTagToolStripMenuItem, "addToTagToolStripMenuItem");
			this.addToTagToolStripMenuItem.Click += new System.EventHandler(this.addToTagToolStripMenuItem_Click);
			// 
			// removeFromTagToolStripMenuItem
			// 
			this.removeFromTagToolStripMenuItem.Name = "removeFromTagToolStripMenuItem";
			resources.ApplyResources(this.removeFromTagToolStripMenuItem, "removeFromTagToolStripMenuItem");
			this.removeFromTagToolStripMenuItem.Click += new System.EventHandler(this.removeFromTagToolStripMenuItem_Click);
			// 
			// TagToolBoxView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._splitContainerMain);
			this.Name = "TagToolBoxView";
			this._splitContainerMain.Panel1.ResumeLayout(false);
			this._splitContainerMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).EndInit();
			this._splitContainerMain.ResumeLayout(false);
			this._panelTagListView.ResumeLayout(false);
			this.contextMenuStrip2.ResumeLayout(false);
			this._panelZoomableImageListView.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
