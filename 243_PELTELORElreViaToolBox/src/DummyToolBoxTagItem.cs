/*
 * Holds only a tag item name read from saved tag configuration text. ToolBoxTagManager later
 * matches these names against real toolbox items by Name and keeps the real items.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.ToolBox
{
	internal class DummyToolBoxTagItem : IToolBoxItem
	{
		string _stName;
		public DummyToolBoxTagItem(string stName)
		{
			_stName = stName;
		}

		public IToolBoxCategory Category
		{
			get { throw new NotImplementedException(); }
		}

		public string Name
		{
			get { return _stName; }
		}

		public string Description
		{
			get { throw new NotImplementedException(); }
		}

		public Icon SmallIcon
		{
			get { throw new NotImplementedException(); }
		}

		public Icon LargeIcon
		{
			get { throw new NotImplementedException(); }
		}

		public bool Enabled
		{
			get { throw new NotImplementedException(); }
		}

		public bool Draggable
		{
			get { throw new NotImplementedException(); }
		}
	}
}
