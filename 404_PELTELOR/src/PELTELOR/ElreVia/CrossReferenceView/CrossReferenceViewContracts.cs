using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Drawing;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// The cross-reference view as other plug-ins reach it after opening it by its factory's guid (the task
    /// configuration editor searches a variable in it).
    /// </summary>
    [ReleasedInterface]
    public interface ICrossReferenceView
    {
        void PerformSearchForSymbol(string symbol);
    }

    /// <summary>The legacy cross-reference view as a plug-in that opens it colours and names it.</summary>
    [ReleasedInterface]
    public interface ILegacyCrossReferenceView
    {
        void ActivateCustomColor(Color customcolor);

        void InitializeCustomTexts(string caption, string description);
    }

    /// <summary>A plug-in that removes cross references from the view's results.</summary>
    [ReleasedInterface]
    public interface ICrossReferenceViewFilterProvider
    {
        bool IsNodeToRemove(ICrossReferenceNode node);
    }
}
