using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class BitmapElementCreatorHelper : IBitmapElementCreator
	{
		#region constructor and member variables
		/// <summary>
		/// Null means no ID was assigned. Any non-null string, including an empty one, is written.
		/// </summary>
		private string _stBitmapID;
		private string _stPath;

		/// <summary>
		/// Create a new helper that stores all its values at the given path.
		/// </summary>
		internal BitmapElementCreatorHelper(string stPath)
		{
			this._stPath = stPath;
		}
		#endregion
		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// While the ID is null the element member is left as it is.
			if (this._stBitmapID != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPath, this._stBitmapID);
			}
		}
#endregion
		#region setter methods to be exposed in the API
		public string BitmapID
		{
			set
			{
				this._stBitmapID = value;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion
	}
}
