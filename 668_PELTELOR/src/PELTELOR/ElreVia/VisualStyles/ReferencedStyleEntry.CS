using System;

namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	internal class ReferencedStyleEntry : IReferencedStyleEntry
	{
		//-------------------------------------------------------------------------------
		#region construction/destruction
		internal ReferencedStyleEntry(string stStyleEntryName, VisualizationStyleEntryType type)
		{
			_stStyleEntryName = stStyleEntryName;
			_type = type;
		}
		#endregion
		//-------------------------------------------------------------------------------
		#region IReferencedStyleEntry Members

		public string StyleEntryName		{ get { return _stStyleEntryName; } }
		public VisualizationStyleEntryType Type { get { return _type; } }
		#endregion
		//-------------------------------------------------------------------------------
		#region members
		private string _stStyleEntryName;
		private VisualizationStyleEntryType _type;
		#endregion
		//-------------------------------------------------------------------------------

	}
}
