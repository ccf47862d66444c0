namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Diagnostics;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// Base for nodes that must know their content provider. The provider is set once in the
    /// constructor and cannot be changed afterwards.
    /// </summary>
    internal abstract class AlarmConfigDiffNodeBaseWithProvider : AlarmConfigDiffNodeBase, IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Creates an empty diff node via provider.
        /// </summary>
        /// <param name="provider">The content provider to which this node belongs.</param>
        protected AlarmConfigDiffNodeBaseWithProvider(IDiffGenericContentProviderBase provider)
        {
            // A null provider is caught only in debug builds. Release builds store it as given.
            Debug.Assert(provider != null, "provider != null");
            this._provider = provider;
        }

        #region IDiffGenericNodeWithProvider Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithProvider.Provider"/>
        /// </summary>
        public IDiffGenericContentProviderBase Provider
        {
            get { return this._provider; }
        }

        #endregion

        /// <summary>
        /// The diff provider.
        /// </summary>
        private readonly IDiffGenericContentProviderBase _provider;
    }
}
