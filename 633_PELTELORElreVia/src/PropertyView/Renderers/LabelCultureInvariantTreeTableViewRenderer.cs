using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;



namespace PELTELOR.ElreVia.PropertyView.Renderers
{
	/// <summary>
	/// A renderer for values that are culture invariant
	/// </summary>
	public class LabelCultureInvariantTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		// Local members
		private static ITreeTableViewRenderer s_normalString = new LabelCultureInvariantTreeTableViewRenderer(false);

        

		// Constructors

		/// <summary>
		/// Default public constructor
		/// </summary>
		public LabelCultureInvariantTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		// Local methods

		/// <summary>
		/// Converts the given value to a string. If the value is no string
		/// the type converter of the type is used for the conversion.
		/// </summary>
		/// <param name="value">The value to convert</param>
		/// <returns>The string representation of the value</returns>
        protected override string ConvertToString(object value)
		{
			// A string is returned unchanged; any other value goes through its TypeConverter with
			// the invariant culture, so numbers look the same under every user locale.
			string stText = value as string;
			if (stText != null)
			{
				return stText;
			}
			else if (value != null)
			{
				TypeConverter conv = TypeDescriptor.GetConverter(value);
				if (conv != null && conv.CanConvertTo(typeof(string)))
				{
					return conv.ConvertToInvariantString(value);
				}
			}
			// null is returned when the value is null or cannot be converted to a string.
			return null;
		}

        /// <summary>
        /// Gets a ready to use renderer with the logic for simple text rendering
        /// </summary>
        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

    }
}
