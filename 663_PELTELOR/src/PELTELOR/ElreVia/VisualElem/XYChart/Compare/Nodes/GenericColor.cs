/*
 * Shows a color value as a diff node with a color icon and a readable name, and compares two such
 * nodes by the color's canonical name and original color. Every constructor forwards its
 * assignment delegate to the base class and then sets up the icon and color from the value. The
 * gradient constructor reads the color from one element of an object array instead.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
	internal class GenericColor : AbstractDiffGenericNodeWithSimpleValue
	{
		private INamedStyleColor _styleColor;
		public GenericColor (IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) : base(provider, value, assignDelegate)
		{
			InitColor(_value);
		}

		public GenericColor (IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{
			InitColor(_value);
		}

		public GenericColor( IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{
			InitColor(_value);
		}

		public GenericColor(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{
			InitColor(_value);
		}

		/// <summary>
		/// Here the value must be an object array with at least four elements, and the element at
		/// index 3 is the one shown and compared as the color. The whole array stays in _value and
		/// is passed to the gradient delegate.
		/// </summary>
		public GenericColor(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) : base(provider, value, index, context, assignDelegate)
		{
			object[] gradientView = (object[])_value;
			InitColor(gradientView[3]);
		}

		/// <summary>
		/// The hard cast accepts null, which leaves the icon and _styleColor unset. A value of any
		/// other type throws InvalidCastException here.
		/// </summary>
		private void InitColor(object value)
		{
			INamedStyleColor styleColor = (INamedStyleColor)value;
			if (styleColor != null)
			{
				_icon = CommonObjects.ColorIconManager.Singleton.GetIconFromColor(styleColor.OriginalColor, 16);
				_styleColor = (INamedStyleColor)value;
			}
		}

		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// A canonical name that parses as hex is shown through Color.ToString. For example,
		/// "FF0000FF" parses to -16776961 and displays as "Color [A=255, R=0, G=0, B=255]". A name
		/// that does not parse is shown as it is, and a missing color gives an empty string.
		/// </summary>
		public override string GetString()
		{
			string sRet = string.Empty;
			if (_styleColor != null)
			{
				Int32 iCanonicalName = 0;
				if (Int32.TryParse(_styleColor.CanonicalName, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out iCanonicalName))
					sRet = Color.FromArgb(iCanonicalName).ToString();
				else
					sRet = _styleColor.CanonicalName;
			}
			return sRet;
		}

		/// <summary>
		/// Both canonical names must match, and then the original colors too. Two unset colors
		/// count as equal, and an unset color against a set one does not.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			bool bRet = false;
			GenericColor diffNode = other as GenericColor;
			if (diffNode != null)
			{
				if (_styleColor == null && diffNode._styleColor == null)
					bRet = true;
				else if (_styleColor != null && diffNode._styleColor != null)
				{
					bRet = _styleColor.CanonicalName.Equals(diffNode._styleColor.CanonicalName);
					if (bRet)
						bRet = _styleColor.OriginalColor.Equals(diffNode._styleColor.OriginalColor);
				}
			}
			return bRet;
		}

		#endregion
	}
}
