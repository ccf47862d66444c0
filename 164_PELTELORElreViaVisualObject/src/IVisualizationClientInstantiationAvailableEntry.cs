using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Language;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for an available client instantiationentry
    /// </summary>
    [ReleasedInterface]
	public interface IVisualizationClientInstantiationAvailableEntry : IVisualizationClientInstantiationEntryBase
	{
		/// <summary>
		/// Default behaviour for an available client behaviour
		/// </summary>
		/// <param name="client">available client</param>
		/// <returns>default behaviour</returns>
		VisualizationClientInstantiationBehaviour GetDefaultBehaviourForClient(IVisualizationClientsReference client);
	}

	/// <exclude/>
	/// <summary>
	/// Interface for an available client instantiation entry
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationClientInstantiationAvailableEntry2 : IVisualizationClientInstantiationAvailableEntry
	{
		/// <summary>
		/// Gets a value indicating whether this instantiation targets dialogs that reference any standard input dialogs.
		/// Thus this could implicitly reference resources such as motd images that are referenced in this visu, too.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [references standard input dialogs]; otherwise, <c>false</c>.
		/// </value>
		bool ReferencesStandardInputDialogs { get; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for an available client instantiation entry
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationClientInstantiationAvailableEntry3 : IVisualizationClientInstantiationAvailableEntry2
	{
		/// <summary>
		/// Gets a value indicating whether this instantiation targets dialogs that reference user mgmt dialogs.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [references user management dialogs]; otherwise, <c>false</c>.
		/// </value>
		bool ReferencesUserMgmtDialogs { get; }
	}
}
