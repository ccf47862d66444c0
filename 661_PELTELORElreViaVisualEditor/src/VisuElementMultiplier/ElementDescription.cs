using System;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// Describes a single element of a visual element.
	/// </summary>
	internal sealed class ElementDescription
	{
		/// <summary>
		/// Name of the element, i.e. node05 or something
		/// </summary>
		private string _stElementName;

		/// <summary>
		/// The name of the type.
		/// </summary>
		private string _stTypeName;

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="stElementName">The name of the element.</param>
		/// <param name="stTypeName">The name of the type.</param>
		internal ElementDescription(string stElementName, string stTypeName)
		{
			// Either name may be null; ToString shows null as "(null)".
			_stElementName = stElementName;
			_stTypeName = stTypeName;
		}

		/// <summary>
		/// Comparison operator override.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>true: if everything is identically; otherwise: false.</returns>
		public override bool Equals(object obj)
		{
			// Equality compares the text form "name/type", so a null name and the literal name
			// "(null)" count as equal.
			if (obj is ElementDescription)
			{
				ElementDescription other = (ElementDescription)obj;
				return ToString().Equals(other.ToString());
			}
			return false;
		}

		/// <summary>
		/// Hashcode retrieving override.
		/// </summary>
		/// <returns>The hashcode.</returns>
		public override int GetHashCode()
		{
			// Taken from the same string as Equals, so equal objects always get equal hash codes.
			return ToString().GetHashCode();
		}
		
		/// <summary>
		/// To string converter override.
		/// </summary>
		/// <returns>The string representation of this type.</returns>
		public override string ToString()
		{
			// Example: element "node05" with type "INT" gives "node05/INT".
			StringBuilder sb = new StringBuilder();
			AppendString(sb, _stElementName);
			AppendString(sb, "/");
			AppendString(sb, _stTypeName);
			return sb.ToString();
		}

		/// <summary>
		/// To simplify the toString method.
		/// </summary>
		/// <param name="sb">The StringBuilder to restore the strings in.</param>
		/// <param name="stString">The string to restore.</param>
		private void AppendString(StringBuilder sb, string stString)
		{
			if (stString == null)
			{
				sb.Append("(null)");
				return;
			}
			sb.Append(stString);
		}
	}
}
