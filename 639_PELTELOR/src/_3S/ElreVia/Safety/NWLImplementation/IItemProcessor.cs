using PELTELOR.ElreVia.Safety.NWLObject;

namespace _3S.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Adapter interface for network item processing
    /// </summary>
    public interface IItemProcessor
    {
        /// <summary>
        /// Executes processing on NWL item
        /// </summary>
        /// <param name="inwlItem">processed item</param>
        void Process( INWLItem inwlItem );

        /// <summary>
        /// Flag to indicate whether user has finished processing
        /// </summary>
        bool Finished
        {
            // A processor can report true here once it needs no more items.
            get;
        }
    }

    /// <summary>
    /// Extended adapter interface for network item processing implementing the IItemProcessor interface
    /// </summary>
    public interface IItemProcessor2 : IItemProcessor
    {
        /// <summary>
        /// Method to process snippets (intended for all snippets in the network)
        /// </summary>
        /// <param name="snippet">the currently processed ST snippet</param>
        // ReSharper disable once InconsistentNaming
        void ProcessSnippet( ISTSnippet snippet );
    }
}
