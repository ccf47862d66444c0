/*
 * Shows a named font value as a diff node by its localized name. It can write back to an axis or a
 * level line. Equality is based on the localized name alone.
 */
using System;

using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
	internal class GenericFont : AbstractDiffGenericNodeWithSimpleValue
	{
		/// <summary>
		/// Cast once at construction. A null value leaves this null, and any other type than
		/// IXYNamedFontDescription throws InvalidCastException.
		/// </summary>
		private IXYNamedFontDescription _font;

		public GenericFont (IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{
			_font = (IXYNamedFontDescription)value;
		}

		public GenericFont (IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{
			_font = (IXYNamedFontDescription)value;
		}
		#region IDiffGenericNodeWithSimpleValue Members

		public override string GetString()
		{
			string sRet = string.Empty;
			if (_font != null)
				sRet = ((INamedFontDescription)_font).LocalizedName;
			return sRet;
		}

		/// <summary>
		/// Two fonts with the same localized name compare equal even if their other description
		/// data differs. Two missing fonts are equal, and a missing font against a present one is
		/// not.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			bool bRet = false;
			GenericFont diffNode = other as GenericFont;
			if (diffNode != null)
			{
				if (_font == null && diffNode._font == null)
					bRet = true;
				else if (_font != null && diffNode._font != null)
					bRet = ((INamedFontDescription)_font).LocalizedName.Equals(((INamedFontDescription)diffNode._font).LocalizedName);
			}
			return bRet;
		}

		#endregion
	}


}
