using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class ClippingElementCreatorHelper : IClippingElementCreator
	{
		#region constructor and member variables
		/// <summary>
		/// Each value has a flag, so unassigned members are left untouched in the element.
		/// </summary>
		private bool _bClipping;
		private bool _bShowFrame;
		private bool _bClippingSet;
		private bool _bShowFrameSet;
		private string _stPathClipping;
		private string _stPathShowFrame;

		/// <summary>
		/// Create a new helper that stores all its values with the given paths.
		/// </summary>
		/// <param name="stPathClipping"> The path of the clipping member. </param>
		/// <param name="stPathShowFrame"> The path of the 'show frame' member. </param>
		internal ClippingElementCreatorHelper(string stPathClipping, string stPathShowFrame)
		{
			this._stPathClipping = stPathClipping;
			this._stPathShowFrame = stPathShowFrame;
		}
		#endregion
		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bClippingSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPathClipping,
					this._bClipping);
			}
			if (_bShowFrameSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPathShowFrame,
					this._bShowFrame);
			}
		}
#endregion
		#region setter methods to be exposed in the API
		public bool Clipping
		{
			set
			{
				// The flag records that a value was assigned, so the last assigned value,
				// true or false, is written to the element member.
				this._bClipping = value;
				this._bClippingSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		public bool ShowFrame
		{
			set
			{
				// Same rule as Clipping: the last assigned value is written.
				this._bShowFrame = value;
				this._bShowFrameSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion
	}
}
