namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	internal class ReferencedStyleEntryWithDefaultValue : ReferencedStyleEntry, IReferencedStyleEntryWithValue
	{
		//-------------------------------------------------------------------------------
		#region constructor
		internal ReferencedStyleEntryWithDefaultValue(string styleEntryName, VisualizationStyleEntryType type, object defaultValue, string defaultString)
			: base(styleEntryName, type)
		{
			_defaultValue = defaultValue;
			_defaultString = defaultString;
		}
		#endregion
		//-------------------------------------------------------------------------------
		#region IReferencedStyleEntryWithValue Members

		public object DefaultValue	{ get { return _defaultValue; } }

		public string DefaultValueAsString	{ get { return _defaultString; } }
		#endregion
		//-------------------------------------------------------------------------------
		#region members
		private object _defaultValue;
		private string _defaultString;
		#endregion
		//-------------------------------------------------------------------------------
	}
}
