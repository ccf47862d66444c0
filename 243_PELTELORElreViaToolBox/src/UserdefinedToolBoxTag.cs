/*
 * Plain tag objects that carry a fixed text and description. FavoriteToolboxTag takes both from
 * Strings, so every favorite tag has the same text and therefore the same key in
 * ToolBoxTagManager's maps.
 */
namespace PELTELOR.ElreVia.ToolBox
{
	internal class UserdefinedToolBoxTag : IToolBoxTag, IToolBoxCategory
	{
		string _stText = string.Empty;
		string _stDescription = string.Empty;
		public UserdefinedToolBoxTag(string stText, string stDescription) :
			base()
		{
			_stText = stText;
			_stDescription = stDescription;
		}

		#region IToolBoxTag Members

		public string Text
		{
			get { return _stText; }
		}

		public string Description
		{
			get { return _stDescription; }
		}

		#endregion
	}

	internal class FavoriteToolboxTag : UserdefinedToolBoxTag
	{
		internal FavoriteToolboxTag()
			:base(Strings.FavoriteTag_Name,Strings.FavoriteTag_Description)
		{
		}
	}
}
