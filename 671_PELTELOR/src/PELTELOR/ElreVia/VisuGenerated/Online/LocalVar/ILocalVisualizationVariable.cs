/*
 * Combines the visualization, local and online variable contracts into one internal type without
 * adding members.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    internal interface ILocalVisualizationVariable : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVariable, PELTELOR.ElreVia.Core.Online.IOnlineVariable
    {
    }
}
