using System;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Handling attributes of variables. This class intends to centralize all 
	/// code needed to handle attribute relevant stuff, therefore all code must make sure, their use
	/// is done here.
	/// At the moment, it covers hiding attributes interpreation.
	/// </summary>
	internal static class VisuParameterAttributes
	{
		#region Attribute names

		// The names of the attributes the visualization's interface nodes get or are read by.
		public const string ExpressionAllowed = "ExpressionAllowed";
		public const string Visible = "Visible";
		public const string Editable = "Editable";
		public const string Html5ControlEditorType = "Html5ControlEditorType";

		#endregion

		#region Interpret attributes

		/// <summary>
		/// Determines, whether the attribute is a hiding attribute.
		/// </summary>
		/// <param name="stAttributeKey">The key of the attribute to be interpreted.</param>
		/// <param name="stAttributeValue">The unused value of the attribute.</param>
		/// <returns>True, if key and value represent a hiding attribute; false else.</returns>
		public static bool IsHidingAttribute(string stAttributeKey, string stAttributeValue)
		{
			// For "parameter" objects only one attribute is of importance currently.
			return (string.Compare(stAttributeKey, "ParameterStringOf", StringComparison.OrdinalIgnoreCase) == 0);
		}

		/// <summary>
		/// Determines, whether the attribute should be copied to the node object or not.
		/// </summary>
		/// <param name="stAttributeKey">The key of the attribute to be interpreted.</param>
		/// <param name="stAttributeValue">The unused value of the attribute.</param>
		/// <returns>True, if key and value represent an attribute which should 
		/// be hold remembered; false else.</returns>
		public static bool CopyAttributeToNode(string stAttributeKey, string stAttributeValue)
		{
			// Also the default case: The ParameterStringOf attribute should
			// be held and saved in the visualization object.
			return (string.Compare(stAttributeKey, "ParameterStringOf", StringComparison.OrdinalIgnoreCase) == 0);
		}
		#endregion
	}
}
