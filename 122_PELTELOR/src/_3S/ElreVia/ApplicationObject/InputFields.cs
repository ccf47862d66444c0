using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Represents fields needed for user input. TextBox for user input, Name of the property to update
	/// </summary>
	internal class InputFields : List<Tuple<TextBox, string>>
	{
		/// <summary>
		/// Encapsulates TextBox and property name conversion
		/// </summary>
		/// <param name="tb"></param>
		/// <param name="s"></param>
		public void Add(TextBox tb, string s)
		{
			// Lets collection initializers write { textBox, "Property" }; the name must match a
			// public property of ApplicationObject.
			this.Add(new Tuple<TextBox, string>(tb, s));
		}
	}
}
