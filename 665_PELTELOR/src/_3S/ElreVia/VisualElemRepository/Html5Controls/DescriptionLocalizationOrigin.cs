/*
 * Four origins with explicit values 0 to 3, so each member keeps its number if members are
 * reordered.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal enum DescriptionLocalizationOrigin
	{
		GeneralTabPage = 0,
		DescNodeDefaultValue = 1,
		DescNodeDescriptionId = 2,
		// The control's own description (Html5ControlDataModel).
		ControlDescription = 3,
	}
}
