/*
 * Maps selectable values to their display text. Values are added through AddValue and looked up
 * with GetText.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	class SelectList : ISelectList
	{
		readonly IDictionary<object, string> values = new Dictionary<object, string>();

		#region ISelectList Members

		/// <summary>
		/// Copies the keys into a new list on each call.
		/// </summary>
		public ReadOnlyCollection<object> Values { get { return new ReadOnlyCollection<object>(values.Keys.ToList()); } }

		public string GetText(object value)
		{
			// Unknown values give null, and a null value throws because dictionary keys cannot be
			// null.
			if (values.ContainsKey(value)) {
				return values[value];
			}
			return null;
		}
		#endregion
		#region internal

		public void AddValue(object value, string text)
		{
			// Adding an existing value replaces its text.
			values[value] = text;
		}
		#endregion
	}
}
