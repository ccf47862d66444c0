/*
 * Lists the operations the tool can perform on library, device, visualization element,
 * visualization style and HTML5 element repositories, and on localization and text list export and
 * import.
 */
using System;

namespace PELTELOR.ElreVia.RepTool
{
	/// <summary>
	/// Possible actions for the RepTool.
	/// </summary>
	internal enum Action
	{
		/// <summary>
		/// None is the first member, so it has value zero and is what an unassigned Action holds;
		/// it means no operation has been selected.
		/// </summary>
		None,
		CreateLibRepos,
		RemoveLibRepos,
		DestroyLibRepos,
		MoveLibRepos,
		CheckLibRepos,
		DumpLibsAsCSV,
		InstallLib,
		InstallLibsRecurs,
		AdaptLibsRecurs,
		CompileLib,
		CompileLibsRecurs,
		CompileAndSignLib,
		CompileAndSignLibsRecurs,
		CalculateReducedListOfLibraries,
		CalculateReducedListOfDevices,
		CheckLibraryAndDeviceRepository,
        UninstallLib,
        CreateVisuElemRepos,
        ClearVisuElemRepos,
        RemoveVisuElemRepos,
        DestroyVisuElemRepos,
        MoveVisuElemRepos,
        InstallVisuElements,
        UninstallVisuElements,
        InstallDevice,
        ImportDevice,
        UninstallDevice,
        InstallDevicesRecurs,
        CheckVisualElementInterface,
        CreateVisualElementInterface,
        CheckLibAttributesSvn,
        CheckVisualElementProfile,
        CreateVisuStylesRepos,
        RemoveVisuStylesRepos,
        DestroyVisuStylesRepos,
        MoveVisuStylesRepos,
        InstallVisuStyle,
        UninstallVisuStyle,
        ExportImportElementTextLists,
        InstallVisuElementsToExtension,
        UninstallVisuElementsFromExtension,
        ExportVisuProfileLocalization,
        ExportVisuExtensionLocalization,
        ImportVisuProfileLocalization,
        ImportVisuExtensionLocalization,
        InstallHtml5Element,
        UninstallHtml5Element,
    }
}
