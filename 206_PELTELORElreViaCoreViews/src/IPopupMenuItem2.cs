/*
 * Adds changing the default name and getting the text for a culture, where the bResolve flag
 * selects how that text is obtained.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPopupMenuItem2 : IPopupMenuItem
	{
		void SetDefaultName (string stDefaultName);
		string GetLocalizedText (CultureInfo cultureInfo, bool bResolve);
	}
}
