/*
 * Supplies the message category for symbol configuration messages under its type GUID: Text comes
 * from the localized resources and Icon is always null.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	#region SymbolconfigurationCategory

	[TypeGuid("{87900B29-3BF1-4e32-B06A-0299EFA990A6}")]
	public sealed class SymbolconfigurationCategory: IMessageCategory
	{	
		/// <summary>
		/// <see cref="M:PELTELOR.ElreVia.Core.Messages.IMessageCategory.Text"/>
		/// </summary>
		public string Text
		{
			get
			{
				return Strings.SymbolConfigCategory_Text;
			}
		}
		/// <summary>
		/// <see cref="M:PELTELOR.ElreVia.Core.Messages.IMessageCategory.Icon"/>
		/// </summary>
		public Icon Icon
		{
			get
			{
				return null;
			}
		}
	}
	#endregion
}
