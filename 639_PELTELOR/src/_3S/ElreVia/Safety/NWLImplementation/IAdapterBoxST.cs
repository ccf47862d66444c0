using PELTELOR.ElreVia.Safety.NWLObject;

namespace _3S.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Adapter used to replace LineCache
    /// </summary>
    public interface IAdapterBoxST
    {
        /// <summary>
        /// Transforms a desired item into corresponding ST snippet
        /// </summary>
        /// <param name="ibtb">the item to be transformed</param>
        /// <returns>the ST code corresponding to ibtb</returns>
        string GetSnippet(IBoxTreeBox ibtb);
    }
}
