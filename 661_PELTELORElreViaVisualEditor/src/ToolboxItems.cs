using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers, the editor view (VisualEditor.12/.15), which keeps the items the visual
	// object manager offers it and finds among them the item dragged or selected in the toolbox.
	/// <summary>
	/// The toolbox items available in an editor. An item of the toolbox stands for the editor's item that equals it (the
	/// toolbox view drags and selects the items it was given, of an earlier list).
	/// </summary>
	internal class ToolboxItems : IEnumerable<IToolBoxItem>
	{
		private readonly List<IToolBoxItem> _items;

		internal ToolboxItems(IEnumerable<IToolBoxItem> items)
		{
			_items = new List<IToolBoxItem>(items);
		}

		public IToolBoxItem[] Items
		{
			get { return _items.ToArray(); }
		}

		/// <summary>The item dragged from the toolbox (the data object holds the item under its type), or null.</summary>
		public IToolBoxItem ItemFromDataObject(IDataObject dataObject)
		{
			foreach (IToolBoxItem item in _items)
			{
				if (dataObject.GetDataPresent(item.GetType()) && item.Equals(dataObject.GetData(item.GetType())))
					return item;
			}
			return null;
		}

		/// <summary>The element item selected in the toolbox view, or null (also where the pointer is selected).</summary>
		public VisualElemToolBoxItem SelectedItem(IToolBoxView toolBoxView)
		{
			IToolBoxItem selected = toolBoxView != null ? toolBoxView.SelectedItem : null;
			foreach (IToolBoxItem item in _items)
			{
				if (item is VisualElemToolBoxItem && item.Equals(selected))
					return (VisualElemToolBoxItem)item;
			}
			return null;
		}

		/// <summary>Selects in the toolbox view the pointer of the current item's category.</summary>
		public void SelectPointerTool(IToolBoxView toolBoxView, IToolBoxItem currentItem)
		{
			if (toolBoxView == null || currentItem.Category == null)
				return;
			foreach (IToolBoxItem item in _items)
			{
				if (item is VisualPointerToolBoxItem && item.Category != null && item.Category.Text == currentItem.Category.Text)
				{
					toolBoxView.SelectedItem = item;
					return;
				}
			}
		}

		public IEnumerator<IToolBoxItem> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
