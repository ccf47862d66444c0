using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.OtherControls
{
    /// <summary>
    /// Control that shows curves in list views, from which the items can be dragged
    /// </summary>
    public partial class ToolboxUserControl : UserControl
    {
        /// <summary> A list of list views </summary>
        private List<ListView> listViews;

        /// <summary> The image list with the preview images for each list view item </summary>
        private ImageList imageList;

        /// <summary> The index of the current preview image </summary>
        private int imageIndex;

        /// <summary> Event that is triggered, when an item was dragged from this control </summary>
        private EventHandler<ToolboxItemDragEventArgs> itemDraggedEventHandler;

        /// <summary> Container that holds the list views </summary>
        private ExpanderContainer tableLayoutPanel;


        /// <summary>Initializes a new instance of the <see cref="ToolboxUserControl"/> class.</summary>
        public ToolboxUserControl()
        {
            // Setup designer UI
            InitializeComponent();

            // create collections
            listViews = new List<ListView>();
            // One image list is shared by every list view, so image indices keep counting across
            // all AddCurves calls.
            imageList = new ImageList();

            // clear the container
            tableLayoutPanel.Clear();

            // clear all controls from the list of list views
            listViews.Clear();
        }


        /// <summary>Adds the curves.</summary>
        /// <param name="collection">The collection of curves to show.</param>
        public void AddCurves(IEnumerable<dynamic> collection)
        {
            // create a new list view and add it to the lists
            ListView newListView = new ListView
            {
                Name = "listView_" + imageIndex.ToString(CultureInfo.InvariantCulture),
                AllowDrop = true,
                MultiSelect = false,
                View = View.List,
            };

            // The list view is kept even when the collection is empty and never reaches the
            // container.
            listViews.Add(newListView);

            // Only the last element's description survives the loop, and it becomes the section
            // heading.
            string description = string.Empty;

            // loop through all curves
            foreach (var element in collection)
            {
                // Each element must be indexable with at least five entries: name, image file
                // name, folder, tag and description.
                var name = element[0];
                var imageName = element[1];
                var imageFolder = element[2];
                var itemTag = element[3];

                description = element[4];

                // get an image for the list
                imageList.Images.Add(Image.FromFile(string.Concat(imageFolder, imageName)));
                // Setting the same shared image list again on each pass changes nothing after the
                // first time.
                newListView.SmallImageList = imageList;

                // create a new item and add it to the list view
                ListViewItem newItem = new ListViewItem
                {
                    Name = "Item_" + imageIndex.ToString(CultureInfo.InvariantCulture),
                    Text = name,
                    ImageIndex = imageIndex,
                    Tag = itemTag,
                };

                // Item image index and the image list position match only because imageIndex is
                // raised once per added image.
                newListView.Items.Add(newItem);

                imageIndex += 1;
            }

            // don't work if no list items are present
            if (newListView.Items.Count <= 0)
            {
                // Empty groups are not shown, but images already loaded stay in the shared list.
                return;
            }

            // select first element
            newListView.Items[0].Selected = true;
            // Only non-empty list views are wired to report drags.
            newListView.ItemDrag += listBox_ItemDrag;

            // update size of the list view
            int size = newListView.GetItemRect(0).Height;
            // Height fits all items without scrolling, plus 54 pixels of extra room; e.g. 5 items
            // of 17 pixels give 139.
            newListView.Height = size * newListView.Items.Count + 54;

            // The section title comes from the description of the last curve in the collection.
            tableLayoutPanel.AddContent(newListView, description);
        }


        /// <summary>
        /// Handles the ItemDrag event of the listBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemDragEventArgs" /> instance containing the event data.</param>
        private void listBox_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // call event handler of the user (if present)
            if (itemDraggedEventHandler != null)
            {
                // and notify the item, it was dragged
                itemDraggedEventHandler(this, new ToolboxItemDragEventArgs((e.Item as ListViewItem).Tag.ToString()));
            }
        }

        /// <summary> Event that is triggered, when an item was dragged from this control </summary>
        public event EventHandler<ToolboxItemDragEventArgs> ItemDragged
        {
            add
            {
                // update event handler
                itemDraggedEventHandler += value;
            }
            remove
            {
                itemDraggedEventHandler -= value;
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // dispose all components
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
