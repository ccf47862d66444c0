using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>
	/// Defines the options for the Visualizing Elements
	/// </summary>
	[TypeGuid("{4101BCD2-F433-4DDB-9AC0-0E918150AA12}")]
	[StorageVersion("3.5.12.0")]
	public class VisualManagerFontSettings : GenericObject2, PELTELOR.ElreVia.VisualObject.FontSettings.IVisualManagerFontSettings
	{
		/// <summary>
		/// Initializes a new instance of the VisualManagerFontSettings class.
		/// </summary>
		public VisualManagerFontSettings()
			: base()
		{
		}
		#region Properties
		/// <summary>
		/// Gets or sets the is a value which determines whether the font size should be reduced so that big visualizations fit more screens
		/// </summary>
		public bool AutoFontSizeReduction
		{
			get
			{
				return _bAutoFontSizeReduction;
			}
			set
			{
				_bAutoFontSizeReduction = value;
			}
		}
		#endregion
		#region Data Members
		/// <summary>
		/// Older stored objects without this member load as false, so text is not shrunk unless
		/// set.
		/// </summary>
		[DefaultSerialization("AutoFontSizeReduction")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(false)]
		bool _bAutoFontSizeReduction;
		#endregion
	}
}
