namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	internal class InitStyleReference : ReferencedStyleEntryWithDefaultValue, IInitializationFromStyle, IReferencedStyleEntry
	{
		//-------------------------------------------------------------------------------
		#region constructor
		internal InitStyleReference(string MemberPath, VisualizationStyleEntryType type, string StyleEntryName, object defaultValue, string defaultString)
			: base(StyleEntryName, type, defaultValue, defaultString)
		{
			_stMemberPath = MemberPath;
		}
		#endregion
		//-------------------------------------------------------------------------------
		#region IInitializationFromStyle Members

		public string MemberPath	{ get { return _stMemberPath; } }

		#endregion
		//-------------------------------------------------------------------------------
		#region members
		private string _stMemberPath;
		#endregion
		//-------------------------------------------------------------------------------
	}
}
