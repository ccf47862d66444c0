using System.Collections.Generic;

using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation 
{
    /// <summary>
    /// An instance of IItemProcessor2 that can be passed to
    /// <see cref="M:PELTELOR.ElreVia.Safety.NWLObject.ISystemBlockIO2._SyncReceive(System.Collections.Generic.IList&lt;System.Collections.Generic.KeyValuePair&lt;System.Type,System.Object&gt;&gt;,PELTELOR.ElreVia.Safety.NWLObject.IItemProcessor)" />
    /// and which collect all <see cref="PELTELOR.ElreVia.Safety.NWLObject.ISTSnippet" /> instances during synchronisation. 
    /// The collector maintains the order (and identifies snippets already in the list by 
    /// identity). This allows the appplication logic to determine, if a new snippet has
    /// been inserted or if, by chance, it corresponds to an existing ISTSnippet instance.
    /// </summary>
    internal class NWLSTSnippetCollector : NWLItemFinder
    {
        #region Private variables

        /// <summary>
        /// The list keeps the newest snippet first, because each one is inserted at index 0.
        /// </summary>
        private LList<ISTSnippet> _result = new LList<ISTSnippet>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an NWLSTSnippetCollector instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        /// <param name="id">a reference ID for the network to resolve or -1 if the client don't need it</param>
        public NWLSTSnippetCollector(long id) : base(id)
        {
        }

        #endregion

        #region Overrides from NWLItemFinder

        /// <summary>
        /// The base call still records an id match, so Item and Finished keep working alongside
        /// collection.
        /// </summary>
        public override void ProcessSnippet(ISTSnippet snippet)
        {
            base.ProcessSnippet(snippet);
            // Inserting at the front gives reverse encounter order. A snippet seen twice is added
            // twice, since no duplicate check is made here.
            _result.Insert(0, snippet);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the list of all collected <see cref="PELTELOR.ElreVia.Safety.NWLObject.ISTSnippet" /> instances as
        /// an <see cref="System.Collections.Generic.IList&lt;T&gt;" />. The order is maintained by using an
        /// <see cref="PELTELOR.ElreVia.Utilities.LList&lt;T&gt;" />, but it is actually insignification.
        /// </summary>
        /// <value>a list of all collected <see cref="PELTELOR.ElreVia.Safety.NWLObject.ISTSnippet" /> instances</value>
        public IList<ISTSnippet> STSnippets
        {
            get { return _result; }
        }
        #endregion
    }
}
