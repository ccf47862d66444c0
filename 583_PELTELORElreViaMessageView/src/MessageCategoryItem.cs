using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Represents a 'category' sign in the category drop down list
	/// </summary>
	internal class MessageCategoryItem
	{
		#region Constructors
		/// <summary>
		/// Creates a coresponding instance.
		/// </summary>
		/// <param name="category">represented category</param>
		public MessageCategoryItem(IMessageCategory category)
		{
			// A null category is rejected because ToString, Equals and GetHashCode all read it.
			if(category == null)
				throw new ArgumentNullException("category");

			_category = category;
		}
		#endregion

		#region Properties
		/// <summary>
		/// represented category
		/// </summary>
		public IMessageCategory MessageCategory
		{
			get { return _category; }
		}

		/// <summary>
		/// the index of the selected row of the message category
		/// </summary>
		public int SelectedRow
		{
			get { return _nSelectedRow; }
			// The value is stored as given and not checked against the number of rows.
			set { _nSelectedRow = value; }
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// get the Guid of the TypeGuidAttribute of the represented category
		/// </summary>
		/// <value>The guid of category item.</value>
		private Guid MessageCategoryGuid
		{
			get
			{
				// The category type must carry a TypeGuidAttribute; otherwise atts[0] throws, and
				// so do Equals and GetHashCode.
				object [] atts = _category.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)atts[0]).Guid;
			}
		}

		/// <summary>
		/// Service method. Converts the instance into string represenatation.
		/// </summary>
		/// <returns>Retruns the text value of the category.</returns>
		public override string ToString()
		{
			return _category.Text;
		}

		/// <summary>
		/// Compares the instance with an object.
		/// </summary>
		/// <param name="obj">Object to be compared.</param>
		/// <returns><code>true</code> if the instance and the passed object are same; <code>false</code> otherwise.</returns>
		public override bool Equals(object obj)
		{
			MessageCategoryItem item = obj as MessageCategoryItem;
			// Anything that is not a MessageCategoryItem, null included, is unequal.
			return item != null ? MessageCategoryGuid == item.MessageCategoryGuid : false;
		}

		/// <summary>
		/// Calculates the hash code of the category.
		/// </summary>
		/// <returns>Hash code of the instance.</returns>
		public override int GetHashCode()
		{
			// Uses the same guid as Equals so that equal items hash alike.
			return MessageCategoryGuid.GetHashCode();
		}

		#endregion

		#region Fields

		// the represented message category
		readonly private IMessageCategory _category;

		// the row selected in the dropdown list
		private int _nSelectedRow = 0;
		#endregion
	}
}
