using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class ScalingElementCreatorHelper : IScalingElementCreator2, ICreatorFillingFromElement
	{
		#region constructor and member variables
		private string _stPath;
		private List<VisuEnumIsotropicType> _lstAllowedScaleTypes;
		/// <summary>
		/// -1 is outside the enum's defined values and means "not chosen". SetVisualElementMembers
		/// writes only non-negative values.
		/// </summary>
		private VisuEnumIsotropicType _scaleType = (VisuEnumIsotropicType)(-1);
		private VisuEnumIsotropicTypeExtended _scaleTypeExtended = (VisuEnumIsotropicTypeExtended)(-1);

		/// <summary>
		/// Create a helper that works with the member with the specified path. The path can take different values
		/// of <see cref="VisuEnumIsotropicType"/>. These are specified in the second parameter.
		/// </summary>
		/// <param name="stPath"> The path to the member that should be set. </param>
		/// <param name="allowedScaleTypes"> The values that the member can take. </param>
		internal ScalingElementCreatorHelper(string stPath,
			ICollection<VisuEnumIsotropicType> allowedScaleTypes)
		{
			this._stPath = stPath;
			// The allowed types are copied into a list of this helper's own, so later changes to
			// the caller's collection do not affect validation.
			this._lstAllowedScaleTypes = new List<VisuEnumIsotropicType>();
			this._lstAllowedScaleTypes.AddRange(allowedScaleTypes);
		}

		/// <summary>
		/// A helper whose member can take every value of <see cref="VisuEnumIsotropicType"/> (the frame's form).
		/// </summary>
		internal ScalingElementCreatorHelper(string stPath)
			: this(stPath, (VisuEnumIsotropicType[])Enum.GetValues(typeof(VisuEnumIsotropicType)))
		{
		}
		#endregion
		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// The enum name is written as a string. For example, INDEX_X is stored as "INDEX_X",
			// not as its number.
			if (0 <= (int)this._scaleTypeExtended)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPath,
					this._scaleTypeExtended.ToString());
			}
			else if (0 <= (int)this._scaleType)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPath,
					this._scaleType.ToString());
			}
		}
#endregion
		#region internal constants
		/// <summary>
		/// These are the scale types accepted for image elements, for use as the constructor's
		/// allowed set.
		/// </summary>
		internal static readonly VisuEnumIsotropicType[] IMAGE_SCALING_TYPES =
			new VisuEnumIsotropicType[]
			{
				VisuEnumIsotropicType.ISOTROPIC,
				VisuEnumIsotropicType.ANISOTROPIC,
				VisuEnumIsotropicType.FIXED
			};
#endregion
		#region setter methods to be exposed in the API
		public VisuEnumIsotropicType ScaleType
		{
			set
			{
				// Only values passed to the constructor are accepted. Any other value throws, and
				// the previous value is kept.
				if (!this._lstAllowedScaleTypes.Contains(value))
				{
					throw new ArgumentException(string.Format(Strings.InvalidScaleType_Error, value));
				}
				this._scaleType = value;
			}
			get
			{
				return this._scaleType;
			}
		}
		public VisuEnumIsotropicTypeExtended ScaleTypeExtended
		{
			set
			{
				this._scaleTypeExtended = value;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion
		#region method for filling the object from a visual element
		/// <summary>
		/// Reads the scale type back from the element so that a later write keeps it. Fill does not
		/// check the value against the allowed list.
		/// </summary>
		public void Fill(GenericVisualElem elem)
		{
			bool bMemberExists;
			string stValue = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, this._stPath,
				out bMemberExists);
			if (bMemberExists)
			{
				// If the member is missing or its text does not parse as an enum value, _scaleType
				// keeps its previous value, and the parse exception is swallowed.
				try
				{
					this._scaleType = (VisuEnumIsotropicType)Enum.Parse(typeof(VisuEnumIsotropicType), stValue);
					return;
				}
				catch (Exception)
				{
				}
			}
		}
#endregion
	}
}
