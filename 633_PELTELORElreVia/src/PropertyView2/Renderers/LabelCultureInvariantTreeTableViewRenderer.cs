using System.ComponentModel;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers
{
	/// <summary>
	/// Label renderer that formats values with the invariant culture, so numbers and dates look the
	/// same under any UI culture.
	/// </summary>
	public class LabelCultureInvariantTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static ITreeTableViewRenderer NormalString { get; } = new LabelCultureInvariantTreeTableViewRenderer(false);

		public LabelCultureInvariantTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{

		}

		/// <summary>
		/// Strings are returned unchanged. Other values go through their TypeDescriptor converter's
		/// ConvertToInvariantString. Null, or a value whose converter cannot produce a string,
		/// yields null.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			string stVal = value as string;
			if(stVal != null)
				return stVal;
			if(value != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if(converter != null && converter.CanConvertTo(typeof(string)))
					return converter.ConvertToInvariantString(value);
			}
			return null;
		}
	}
}
