/*
 * Tests the tool box view and the tag tool box view, as the frame opens them from their factory
 * guids. TestEngine is the engine the component manager hands out; it is also its own frame and
 * resource manager. Setting its EditorViewInFront is what lets an opened view pick up the items of
 * TestEditor or TagEditor. The tests wait for the views by pumping Windows Forms messages until a
 * condition holds or 5000 ms pass, so the asserts see whatever state the views reached in that
 * time. One test uses ToolBoxTagManager directly, with no view or engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;
using Xunit;

namespace ToolBox.Tests
{
   public class ToolBoxViewTests
   {
      /// <summary>The tool box view opened by its factory's guid follows the editor in front.</summary>
      [Fact]
      public void OpenedToolBoxShowsTheItemsOfTheEditorInFront()
      {
         // Clears the editor in front left behind by an earlier test, because all tests share the
         // one engine.
         TestEngine.Reset();
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame;
         // TestEngine.OpenView asks the component manager for the view factory with this guid and
         // returns the view it creates. The null instance data is not used there.
         var view = (IToolBoxView3)frame.OpenView(new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}"), null);
         using (var form = new Form())
         using (var editor = new TestEditor())
         {
            // The view's control is put on a shown form, so its handles exist and the message
            // pumping below reaches it.
            form.Controls.Add(view.Control);
            form.Show();
            int nChanged = 0;
            // Counts how often the selection changes. Exactly one change is expected once the view
            // has filled.
            view.SelectedItemChanged += (s, e) => nChanged++;
            // The view fills from the editor in front; its first selection is awaited below.
            frame.EditorViewInFront = editor;
            var watch = Stopwatch.StartNew();
            // The same wait as Pump: handle messages every 10 ms until an item is selected or 5000
            // ms pass. On a timeout the asserts below fail instead of the test hanging.
            while (view.SelectedItem == null && watch.ElapsedMilliseconds < 5000)
            {
               Application.DoEvents();
               System.Threading.Thread.Sleep(10);
            }
            // The first categorised item is selected; the category is known to the view.
            Assert.Same(editor.Items[1], view.SelectedItem);
            Assert.Equal(1, nChanged);
            // The category starts collapsed; ExpandCategory changes the state that
            // IsCategoryExpanded reports.
            Assert.False(view.IsCategoryExpanded(editor.Category));
            view.ExpandCategory(editor.Category);
            Assert.True(view.IsCategoryExpanded(editor.Category));
            Assert.Equal("ToolBox", view.Caption);
         }
      }
      /// <summary>An item that is disabled when the tool box is filled is listed too, so it can be selected once it is enabled.</summary>
      [Fact]
      public void AnItemDisabledAtFirstCanBeSelectedOnceEnabled()
      {
         TestEngine.Reset();
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame;
         var view = (IToolBoxView3)frame.OpenView(new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}"), null);
         using (var form = new Form())
         using (var editor = new TestEditor())
         {
            // "Or", the second categorised item, is disabled before the view is filled from the
            // editor.
            var or = (TestItem)editor.Items[2];
            or.Enabled = false;
            form.Controls.Add(view.Control);
            form.Show();
            frame.EditorViewInFront = editor;
            // Waits until the view has filled and picked its first selection before the item is
            // enabled and selected.
            Pump(() => view.SelectedItem != null);
            or.Enabled = true;
            // The selection can reach "Or" only if the view listed it even though it was disabled
            // when the view filled.
            view.SelectedItem = or;
            Pump(() => view.SelectedItem == or);
            Assert.Same(or, view.SelectedItem);
         }
      }
      /// <summary>The tag tool box opened by its factory's guid lists the tags of the editor in front (and the user's
      /// favorites); enabling a tag shows its items, and the tag configuration goes back to the editor.</summary>
      [Fact]
      public void TagToolBoxShowsTheItemsOfAnEnabledTag()
      {
         TestEngine.Reset();
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame;
         // A different factory guid, which opens the tag tool box view.
         var view = (ITagToolBoxView)frame.OpenView(new Guid("{BB2DDB9F-7490-4702-962C-E63194E7BD94}"), null);
         using (var form = new Form())
         using (var editor = new TagEditor())
         {
            form.Controls.Add(view.Control);
            form.Show();
            frame.EditorViewInFront = editor;
            // The view only exposes its top control, so the tag list and the image list are found
            // by searching its control tree.
            var tags = Find<PELTELOR.ElreVia.Controls.Controls.TagListView>(view.Control);
            var images = Find<PELTELOR.ElreVia.Controls.Controls.ZoomableImageListView>(view.Control);
            // Three tag controls are expected: "Basic" and "Input" from the editor's items, plus
            // "Favorites".
            Pump(() => tags.Controls.Count == 3);
            Assert.Equal(new[] { "Basic", "Favorites", "Input" }, tags.Controls.Cast<Control>().Select(c => c.Text).OrderBy(s => s));
            // No tag is enabled yet, so the inner ListView of the image list is empty.
            Assert.Equal(0, ((ListView)images.Controls[0]).Items.Count);

            // A click on the tag enables it: both items of "Basic" are shown, the one of both tags once.
            Control basic = tags.Controls.Cast<Control>().Single(c => c.Text == "Basic");
            // Control.OnClick is protected, so reflection calls it on the tag control to raise
            // Click as a user's click would.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(basic, new object[] { EventArgs.Empty });
            var list = (ListView)images.Controls[0];
            // Each ListViewItem shows the item's Name. Sorting makes the check independent of the
            // order the view lists them in.
            Assert.Equal(new[] { "Button", "Lamp" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s));
            // Items[0] here is TagEditor's "Lamp". Selecting it through the view moves the image
            // list's selection to it.
            view.SelectedItem = editor.Items[0];
            Assert.Equal("Lamp", images.SelectedItem.Text);
            // The tag configuration reaches the editor only after messages are handled, so the
            // test pumps until TagConfiguration is no longer null.
            Pump(() => editor.TagConfiguration != null);
            Assert.StartsWith("V1.1", editor.TagConfiguration);
         }
      }

      /// <summary>After a reset to the defaults, the tags of the editor in front can be merged in again.</summary>
      [Fact]
      public void TagsMergeAgainAfterAResetToTheDefaults()
      {
         var manager = new ToolBoxTagManager();
         var tags = new List<IToolBoxTag> { new TestTag { Text = "Basic" } };
         // The same tag list is merged before and after SetDefault. Only the result of the second
         // merge is checked.
         manager.MergeTagsAndItems(tags, new System.Collections.Hashtable(), false);
         manager.SetDefault();
         manager.MergeTagsAndItems(tags, new System.Collections.Hashtable(), false);
         Assert.Contains("Basic", manager.GetAllTags().Select(t => t.Text));
      }

      /// <summary>
      /// Handles messages every 10 ms until done returns true or 5000 ms pass. It returns in both
      /// cases, leaving it to the caller's asserts to fail on a timeout. done is checked before
      /// each round, so a condition that already holds returns at once.
      /// </summary>
      private static void Pump(Func<bool> done)
      {
         var watch = Stopwatch.StartNew();
         while (!done() && watch.ElapsedMilliseconds < 5000)
         {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
         }
      }

      /// <summary>
      /// Depth-first search: the root first, then each child's subtree in Controls order. Returns
      /// the first control of type T, or null when there is none.
      /// </summary>
      private static T Find<T>(Control root) where T : Control
      {
         if (root is T found)
            return found;
         foreach (Control child in root.Controls)
         {
            T inner = Find<T>(child);
            if (inner != null)
               return inner;
         }
         return null;
      }
   }

   /// <summary>
   /// A tag made of text alone; Description repeats Text.
   /// </summary>
   internal class TestTag : IToolBoxTag
   {
      public string Text { get; set; }
      public string Description => Text;
   }

   /// <summary>
   /// A TestItem that also carries its tags and images. GetImage makes a new blank bitmap of the
   /// requested size on every call.
   /// </summary>
   internal class TestTagItem : TestItem, ITagToolBoxItem
   {
      public IEnumerable<IToolBoxTag> ToolBoxTags { get; set; }
      public Image Image { get; } = new Bitmap(16, 16);
      public Image GetImage(int iPreferedSize) => new Bitmap(iPreferedSize, iPreferedSize);
   }

   /// <summary>An editor with two tagged items: a lamp in one tag, a button in both.</summary>
   internal class TagEditor : TestEditor, IHasTagToolBoxItems
   {
      /// <summary>
      /// Static and shared: "Lamp" and "Button" hold the very same "Basic" object, across all
      /// TagEditor instances too.
      /// </summary>
      private static readonly TestTag Basic = new TestTag { Text = "Basic" }, Input = new TestTag { Text = "Input" };
      /// <summary>
      /// Hides TestEditor.Items. The base ToolBoxItems still returns the base array of three plain
      /// items, while code typed as TagEditor sees these two.
      /// </summary>
      public new readonly ITagToolBoxItem[] Items =
      {
         new TestTagItem { Name = "Lamp", ToolBoxTags = new[] { Basic } },
         new TestTagItem { Name = "Button", ToolBoxTags = new[] { Basic, Input } },
      };
      public bool HasTagToolBoxItems => true;
      /// <summary>
      /// Returns the same two items whatever image size is asked for.
      /// </summary>
      public IEnumerable<ITagToolBoxItem> GetTagToolBoxItemsWithPreferedImageSize(int iPreferedImageSize) => Items;
      /// <summary>
      /// Null until the tag view writes its configuration back.
      /// </summary>
      public string TagConfiguration { get; set; }
      public int ZoomValue { get; set; } = 64;
   }


   /// <summary>
   /// The single category "Logic", with no description. Each TestEditor shares one instance between
   /// its categorised items.
   /// </summary>
   internal class TestCategory : IToolBoxCategory
   {
      public string Text => "Logic";
      public string Description => null;
   }

   /// <summary>
   /// A tool box item without icons that can always be dragged. Enabled can be set so a test can
   /// disable an item before the view fills.
   /// </summary>
   internal class TestItem : IToolBoxItem
   {
      public IToolBoxCategory Category { get; set; }
      public string Name { get; set; }
      public string Description => Name;
      public Icon SmallIcon => null;
      public Icon LargeIcon => null;
      public bool Enabled { get; set; } = true;
      public bool Draggable => true;
   }

   /// <summary>An editor that offers an item without a category and two items in one category.</summary>
   internal class TestEditor : UserControl, IEditorView, IHasToolBoxItems2
   {
      /// <summary>
      /// The one category object that "And" and "Or" both refer to.
      /// </summary>
      public readonly TestCategory Category = new TestCategory();
      public readonly IToolBoxItem[] Items;

      public TestEditor()
      {
         // The order matters because the tests address items by index: 0 "Loose" has no category,
         // 1 "And" and 2 "Or" share Category.
         Items = new IToolBoxItem[] { new TestItem { Name = "Loose" }, new TestItem { Name = "And", Category = Category }, new TestItem { Name = "Or", Category = Category } };
      }

      public IToolBoxItem[] ToolBoxItems => Items;
      public bool HasToolBoxItems => true;
      /// <summary>
      /// The editor parts do nothing. There is no editor, the marking and selection methods are
      /// empty, and GetSelection always reports position 0 and length 0.
      /// </summary>
      public IEditor Editor => null;
      public void Mark(long nPosition, int nLength, object tag) { }
      public void UnmarkAll(object tag) { }
      public void Select(long nPosition, int nLength) { }
      public void GetSelection(out long nPosition, out int nLength) { nPosition = 0; nLength = 0; }
      public int ComparePositions(long nPosition1, long nPosition2) => nPosition1.CompareTo(nPosition2);
      public Control Control => this;
      public Control[] Panes => new Control[0];
      public string Caption => "Editor";
      public string Description => Caption;
      public Icon SmallIcon => null;
      public Icon LargeIcon => null;
      public bool CanExecuteStandardCommand(Guid commandGuid) => false;
      public void ExecuteStandardCommand(Guid commandGuid) { }
      public DockingPosition DefaultDockingPosition => DockingPosition.Left;
      public DockingPosition PossibleDockingPositions => DockingPosition.Left;
   }

   /// <summary>The host: an engine whose frame opens views through the factories found by their guid.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine, IResourceManager, IFrame
   {
      /// <summary>
      /// Set by every constructor call, so it holds the most recently created engine.
      /// </summary>
      private static TestEngine s_current;

      public TestEngine() { s_current = this; }

      /// <summary>
      /// The result of GetSystemInstance is discarded; the call comes first so an engine has been
      /// requested before s_current is read. If no engine has ever been constructed, s_current is
      /// null and the next line throws.
      /// </summary>
      internal static void Reset()
      {
         ComponentManager.Singleton.GetSystemInstance<IEngine>();
         s_current.EditorViewInFront = null;
      }

      public IFrame Frame => this;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// Icons, bitmaps and cursors are read from the manifest resources of the passed type's
      /// assembly. Strings and objects come from a new ResourceManager for that type; a null
      /// culture means the current UI culture.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => new Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      public string GetString(Type type, string stName) => GetString(type, stName, null);
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
      public object GetObject(Type type, string stName) => GetObject(type, stName, null);
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);
      public Bitmap GetBitmap(Type type, string stResourceName) => new Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));
      public Cursor GetCursor(Type type, string stResourceName) => new Cursor(type.Assembly.GetManifestResourceStream(stResourceName));
      /// <summary>
      /// The accessors are empty, so handlers are accepted and never called.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }

      /// <summary>
      /// Instance data is ignored and the view is not recorded, so GetViews and CloseView have
      /// nothing to work on.
      /// </summary>
      public IView OpenView(Guid factoryGuid, string stInstanceData) => ((IViewFactory)ComponentManager.Singleton.CreateInstance(factoryGuid)).Create();
      /// <summary>
      /// An ordinary auto-property: changing it raises no event on the engine.
      /// </summary>
      public IEditorView EditorViewInFront { get; set; }
      public IView ActiveView { get; set; }

      /// <summary>
      /// The remaining frame members throw NotSupportedException, so any call to them fails the
      /// test at once.
      /// </summary>
      public Form Form => throw new NotSupportedException();
      public IViewFactoryManager ViewFactoryManager => throw new NotSupportedException();
      public IEditorView OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => throw new NotSupportedException();
      public IEditorView[] GetEditorViews() => throw new NotSupportedException();
      public IEditorView[] GetEditorViews(IMetaObjectStub metaObject) => throw new NotSupportedException();
      public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      public void CloseView(IView view) => throw new NotSupportedException();
      public IView[] GetViews() => throw new NotSupportedException();
      public IView[] GetViews(Guid factoryGuid) => throw new NotSupportedException();
      public void UpdateCaption(IView view) { }
      public IProgressCallback StartLengthyOperation() => throw new NotSupportedException();
      public void DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) => throw new NotSupportedException();
      public Guid SelectEditorViewFactory(IMetaObjectStub mos) => throw new NotSupportedException();
      public bool FullScreen { get; set; }
      public Icon GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => throw new NotSupportedException();
      public Icon GetCommonIcon(string stIconName) => throw new NotSupportedException();
      public event ViewCancelEventHandler ViewOpening { add { } remove { } }
      public event ViewEventHandler ViewOpened { add { } remove { } }
      public event ViewEventHandler ViewClosed { add { } remove { } }
   }
}
