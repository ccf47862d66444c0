// Written from their callers and 671's implementing class ElementCountUtilities, declared by no part: counting the
// elements a visual element takes, nested elements and referenced visualizations included.
namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Counts the elements a visual element takes.</summary>
	public interface IElementCounter
	{
		int CalculateMaximalElementCountInElement(PELTELOR.ElreVia.VisualElem.IVisualElem elem, int nSearchingProjectHandle, System.Guid gdVisuSearchApplication);
	}

	/// <summary>An element counter that finds referenced visualizations with the search algorithms and keeps the counts in a cache.</summary>
	public interface IElementCounter2 : IElementCounter
	{
		void Initialize(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2);

		void Initialize(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, IElementCountCache elementCountCache);
	}
}
