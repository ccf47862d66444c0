// Stand-in for the IDE platform's tag list and zoomable image list controls, which the tag tool box (243) shows and
// which no part holds (the platform's control library is not rebuilt): plain WinForms controls with the members
// the tool box calls. The tag list shows its items as a row of tags, a click toggles a tag and reports it; the image
// list asks its provider for the items at its zoom size, filters them by text and loads missing images on demand.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>The state of a tag; a checked tag is an enabled one.</summary>
   public enum TagListViewItemState { Disabled, Enabled, Checked = Enabled }

   public enum TagListViewSelectionMode { Single, Multiple }

   public class TagListViewItem
   {
      public TagListViewItem(object tag, string text) { Tag = tag; Text = text; }
      public object Tag { get; }
      public string Text { get; }
      public TagListViewItemState State { get; set; }
   }

   public class TagStateChangeEventArgs : EventArgs
   {
      public TagStateChangeEventArgs(TagListViewItem item) { Item = item; }
      public TagListViewItem Item { get; }
   }

   public interface ITagListViewItemProvider
   {
      TagListViewItem[] GetTagListViewItems();
   }

   public class TagListView : FlowLayoutPanel
   {
      private ITagListViewItemProvider _provider;
      private readonly List<TagListViewItem> _items = new List<TagListViewItem>();

      public TagListView() { AutoScroll = true; }

      public Color ActiveColor { get; set; } = Color.Lime;
      public Color BackgroundColor { get; set; } = Color.LightGray;
      public Color TagFontColor { get; set; } = Color.WhiteSmoke;
      public TagListViewSelectionMode SelectionMode { get; set; }
      public TagListViewItem SelectedItem { get; set; }
      /// <summary>The factor between the height the tags need and the control's height units.</summary>
      public double FactorHeight => 1.0;
      /// <summary>The height the tags need at the control's width.</summary>
      public int NecessaryHeight => Controls.Count == 0 ? 0 : Controls.Cast<Control>().Max(c => c.Bottom) + Padding.Bottom;
      public event EventHandler TagStateChanged;

      public void SetTagListViewItemProvider(ITagListViewItemProvider provider)
      {
         _provider = provider;
         _items.Clear();
         if (provider != null)
            _items.AddRange(provider.GetTagListViewItems());
         SuspendLayout();
         Controls.Clear();
         foreach (TagListViewItem item in _items)
         {
            var label = new Label { Text = item.Text, AutoSize = true, Tag = item, ForeColor = TagFontColor, Margin = new Padding(2) };
            label.BackColor = item.State == TagListViewItemState.Enabled ? ActiveColor : BackgroundColor;
            label.MouseDown += (s, e) => SelectedItem = item;
            label.Click += (s, e) => Toggle(item);
            Controls.Add(label);
         }
         ResumeLayout();
      }

      private void Toggle(TagListViewItem item)
      {
         item.State = item.State == TagListViewItemState.Enabled ? TagListViewItemState.Disabled : TagListViewItemState.Enabled;
         foreach (Control c in Controls)
            if (c.Tag == item)
               c.BackColor = item.State == TagListViewItemState.Enabled ? ActiveColor : BackgroundColor;
         TagStateChanged?.Invoke(this, new TagStateChangeEventArgs(item));
      }
   }

   public class ZoomableImageListViewItem
   {
      public ZoomableImageListViewItem(object tag, string text, Image image) { Tag = tag; Text = text; Image = image; }
      public object Tag { get; }
      public string Text { get; }
      public Image Image { get; set; }
   }

   public interface IZoomableImageListViewItemProvider
   {
      ZoomableImageListViewItem[] GetZoomableImageListViewItems(int iPreferedSize);
   }

   public interface IZoomableImageOnDemandProvider
   {
      void LoadImageFromItem(ZoomableImageListViewItem item, int iPreferedSize);
   }

   public class ZoomableImageListView : UserControl
   {
      private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.LargeIcon, MultiSelect = false, HideSelection = false };
      private IZoomableImageListViewItemProvider _provider;
      private ZoomableImageListViewItem[] _items = new ZoomableImageListViewItem[0];
      private string _filterText = string.Empty;
      private int _zoomValue = 100;

      public ZoomableImageListView()
      {
         Controls.Add(_list);
         _list.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
         _list.ItemDrag += (s, e) => ItemDrag?.Invoke(this, new ItemDragEventArgs(e.Button, SelectedItem));
         _list.MouseUp += (s, e) => MouseUpInView?.Invoke(this, e);
      }

      public event EventHandler SelectedIndexChanged;
      public event ItemDragEventHandler ItemDrag;
      public event MouseEventHandler MouseUpInView;

      /// <summary>The shown items are those whose text holds the filter text, case ignored.</summary>
      public string FilterText
      {
         get => _filterText;
         set { _filterText = value ?? string.Empty; Fill(); }
      }

      /// <summary>The image size in pixels; a change asks the provider again.</summary>
      public int ZoomValue
      {
         get => _zoomValue;
         set { _zoomValue = value; Reload(); }
      }

      public ZoomableImageListViewItem SelectedItem
      {
         get => _list.SelectedItems.Count > 0 ? (ZoomableImageListViewItem)_list.SelectedItems[0].Tag : null;
         set
         {
            foreach (ListViewItem lvi in _list.Items)
               lvi.Selected = value != null && lvi.Tag == value;
         }
      }

      public void SetZoomableImageListViewItemProvider(IZoomableImageListViewItemProvider provider)
      {
         _provider = provider;
         Reload();
      }

      private void Reload()
      {
         _items = _provider?.GetZoomableImageListViewItems(_zoomValue) ?? new ZoomableImageListViewItem[0];
         Fill();
      }

      private void Fill()
      {
         int size = Math.Max(16, Math.Min(256, _zoomValue));
         var images = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
         _list.BeginUpdate();
         _list.Items.Clear();
         _list.LargeImageList = images;
         foreach (ZoomableImageListViewItem item in _items)
         {
            if (_filterText.Length > 0 && (item.Text ?? string.Empty).IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) < 0)
               continue;
            if (item.Image == null)
               (_provider as IZoomableImageOnDemandProvider)?.LoadImageFromItem(item, _zoomValue);
            int index = -1;
            if (item.Image != null)
            {
               images.Images.Add(item.Image);
               index = images.Images.Count - 1;
            }
            _list.Items.Add(new ListViewItem(item.Text, index) { Tag = item });
         }
         _list.EndUpdate();
      }
   }
}
