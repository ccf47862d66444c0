namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Interface to help NWL Manager generate snippets for BoxST
    /// </summary>
    public interface IAdapterBoxST
    {
        /// <summary>
        /// Gets the snippet.
        /// </summary>
        /// <param name="ibtb">IBoxTreeBox wrapping the assignment.</param>
        /// <returns></returns>
        string GetSnippet(IBoxTreeBox ibtb);
    }
}
