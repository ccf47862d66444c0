#region Using directives
//----------------------------------------------------------------------------------------
//----------------------------------------------------------------------------------------
#endregion

namespace PELTELOR.ElreVia.Safety
{
	/// <summary>
	/// Plain data holder with public mutable fields and no behavior; each int field starts at zero
	/// until a caller assigns it, and nothing here checks or converts the values.
	/// </summary>
	public class Constant
	{
		#region Fields
		//--------------------------------------------------------------------------------
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName"), System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		public int				nId;						// unique id
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName"), System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int				nBinaryVal;					// stored means value
		/// <summary>
		/// Kept separate from nBinaryVal, so changing how a value is shown does not alter the
		/// stored number.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName"), System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		public int				nValueInfo;					// Value information (show as hex/bin etc.)
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName"), System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		public int				nLayoutInfo;				// layout information for GUI
		/// <summary>
		/// The initializer sets this to ConstantUsage.Normal, so a new instance reads as Normal
		/// even when the caller never assigns it.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName"), System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		public ConstantUsage	Usage = ConstantUsage.Normal;	// optional; used for SafeSledge PrjConstant
		//--------------------------------------------------------------------------------
		#endregion
	}
}
