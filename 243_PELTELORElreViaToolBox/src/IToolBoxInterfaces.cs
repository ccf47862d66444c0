// The tool box contracts: editors hand their items to the tool box views through these (called
// members only, as the views of this part and the editors that fill them use them).
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ToolBox
{
	/// <summary>
	/// A group of tool box items; the view shows each category once, above its items.
	/// </summary>
	[ReleasedInterface]
	public interface IToolBoxCategory
	{
		string Text { get; }
		string Description { get; }
	}

	/// <summary>
	/// One entry of the tool box that can be dragged into an editor.
	/// </summary>
	[ReleasedInterface]
	public interface IToolBoxItem
	{
		IToolBoxCategory Category { get; }
		string Name { get; }
		string Description { get; }
		Icon SmallIcon { get; }
		Icon LargeIcon { get; }
		bool Enabled { get; }
		bool Draggable { get; }
	}

	/// <summary>
	/// An editor (or one of its panes) that offers tool box items.
	/// </summary>
	[ReleasedInterface]
	public interface IHasToolBoxItems
	{
		IToolBoxItem[] ToolBoxItems { get; }
	}

	[ReleasedInterface]
	public interface IHasToolBoxItems2 : IHasToolBoxItems
	{
		/// <summary>Tells without building the items whether there are any.</summary>
		bool HasToolBoxItems { get; }
	}

	/// <summary>
	/// The tool box view: editors select an item in it and ask it to read their items again.
	/// </summary>
	[ReleasedInterface]
	public interface IToolBoxView : IView
	{
		IToolBoxItem SelectedItem { get; set; }
		void InvalidateItems(IHasToolBoxItems htbi);
		event EventHandler SelectedItemChanged;
	}

	[ReleasedInterface]
	public interface IToolBoxView2 : IToolBoxView
	{
		event EventHandler SelectedTabChanged;
	}

	[ReleasedInterface]
	public interface IToolBoxView3 : IToolBoxView2
	{
		bool IsCategoryExpanded(IToolBoxCategory category);
		void ExpandCategory(IToolBoxCategory category);
		void CollapseCategory(IToolBoxCategory category);
		event EventHandler ContentsChanged;
	}

	/// <summary>
	/// A tag of the tag tool box; an item may carry several tags.
	/// </summary>
	[ReleasedInterface]
	public interface IToolBoxTag
	{
		string Text { get; }
		string Description { get; }
	}

	/// <summary>
	/// A tool box item of the tag tool box, shown as an image of a chosen size.
	/// </summary>
	[ReleasedInterface]
	public interface ITagToolBoxItem : IToolBoxItem
	{
		IEnumerable<IToolBoxTag> ToolBoxTags { get; }
		Image Image { get; }
		Image GetImage(int iPreferedSize);
	}

	/// <summary>
	/// An editor that offers items to the tag tool box and keeps its tag configuration and zoom.
	/// </summary>
	[ReleasedInterface]
	public interface IHasTagToolBoxItems
	{
		bool HasTagToolBoxItems { get; }
		IEnumerable<ITagToolBoxItem> GetTagToolBoxItemsWithPreferedImageSize(int iPreferedImageSize);
		string TagConfiguration { get; set; }
		int ZoomValue { get; set; }
	}

	[ReleasedInterface]
	public interface ITagToolBoxView : IToolBoxView
	{
	}
}
