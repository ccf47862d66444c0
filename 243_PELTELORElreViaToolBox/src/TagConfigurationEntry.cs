/*
 * Pairs a toolbox tag with its flags and the list of items filed under it. ToolBoxTagManager keeps
 * one such entry per tag name and changes flags and items in place.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ToolBox
{
	internal class TagConfigurationEntry
	{
		IToolBoxTag _tag;
		TagConfigurationFlags _flags;
		List<IToolBoxItem> _itemList;

		#region constructor
		public TagConfigurationEntry(IToolBoxTag tag, TagConfigurationFlags flags, List<IToolBoxItem> itemList)
		{
			_tag = tag;
			_flags = flags;
			_itemList = itemList;
		}
		#endregion 

		#region properties
		public IToolBoxTag Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		public TagConfigurationFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}
		/// <summary>
		/// The list is held by reference, so entries built from the same list share every item
		/// edit.
		/// </summary>
		public List<IToolBoxItem> ItemList
		{
			get { return _itemList; }
			set { _itemList = value; }
		}
		#endregion
	}
}
