/*
 * Captures a hotkeys node's Id and the index the node's own GetIndex returns for itself, both read
 * once at construction and never updated afterwards.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	public class HotkeyIdentificationAndLocation 
	{
		public HotkeyIdentificationAndLocation(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			_lId = node.Id;
			_iIndex = node.GetIndex(node);
		}
		
		public long Id
		{
			get 
			{
				return _lId;
			}
		}

		public int Index
		{
			get 
			{
				return _iIndex;
			}
		}
		
		private long _lId;
		private	int 	_iIndex;
	}
}
