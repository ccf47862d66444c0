/*
 * Builds and maintains the rows of a tree table that lists OPC UA information models from one
 * repository source or from all of them. Refill gathers model identifications together with a
 * parallel list of their sources. It narrows them by publisher and, unless all versions are shown,
 * to the newest publication per model URI and publisher, then creates root nodes and sorts them.
 * In all-versions mode one root per URI and publisher collects version children; otherwise each
 * URI, date and publisher gets its own root row. Repository events later add, remove or re-alias
 * nodes, and SuspendUpdate/ResumeUpdate queue install events so they are applied in one batch with
 * a single sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls;

namespace ELREVIA.OpcUaInformationModelRepository
{
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    public class InformationModelTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Source of the models and of the install, uninstall and alias events handled below.
        /// </summary>
        private readonly IOpcUaInformationModelRepository _repository;
        /// <summary>
        /// Version child nodes created in all-versions mode; the uninstall handler scans them to
        /// remove matching versions.
        /// </summary>
        private readonly List<InformationModelVersionNode> _allVersionNodes = new List<InformationModelVersionNode>();
        /// <summary>
        /// Root rows created in newest-only mode; the uninstall handler scans these too.
        /// </summary>
        private readonly List<InformationModelVersionPublisherNode> _allNameCompanyVersionNodes = new List<InformationModelVersionPublisherNode>();
        /// <summary>
        /// Source the view is limited to; null means every source. Set by Refill and checked by the
        /// event handlers and by the deferred replay.
        /// </summary>
        private IRepositorySource _repositoryFilter;
        /// <summary>
        /// Chooses the layout used by AddNodesForInformationModel_Flat. Only Refill changes it, so
        /// nodes that events add later match the layout of the current fill.
        /// </summary>
        private bool _bShowAllVersions;
        /// <summary>
        /// Nesting depth of SuspendUpdate calls; while it is above zero, install events are queued
        /// instead of applied.
        /// </summary>
        private int _nSuspendUpdate;
        /// <summary>
        /// Install events received while suspended, in arrival order and not filtered by source;
        /// ResumeUpdate applies the source filter when it replays them.
        /// </summary>
        private readonly List<RepositorySourceInformationModelEventArgs> _deferredInstalledEventArgs = new List<RepositorySourceInformationModelEventArgs>();
        
        /// <summary>
        /// Publisher root nodes keyed by "ModelUri (Publisher)", so every version of one model from
        /// one publisher lands under the same root.
        /// </summary>
        private readonly Dictionary<string, InformationModelPublisherNode> _nameCompanyNodes = new Dictionary<string, InformationModelPublisherNode>();
        /// <summary>
        /// Root rows keyed by "ModelUri, PublicationDate (Publisher)"; a second model with the same
        /// key, for example from another source, adds no new row.
        /// </summary>
        private readonly Dictionary<string, InformationModelVersionPublisherNode> _nameVersionCompanyNodes = new Dictionary<string, InformationModelVersionPublisherNode>();
        
        public InformationModelTableModel(IOpcUaInformationModelRepository repository)
        {
            _repository = repository;
            // The table has a single untitled column, which is why node GetValue serves only
            // column 0.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new InformationModelBrowserTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Subscribes to the repository events. Pair each call with DetachFromEvents: adding the
        /// same handler twice makes every event run it twice, and a subscription left in place
        /// keeps the repository calling into this model.
        /// </summary>
        public void AttachToEvents()
        {
            _repository.InformationModelInstalled += this.OnInformationModelInstalled;
            _repository.InformationModelUninstalled += this.OnInformationModelUninstalled;
            _repository.AliasChanged += this.OnAliasChanged;
        }

        public void DetachFromEvents()
        {
            _repository.InformationModelInstalled -= this.OnInformationModelInstalled;
            _repository.InformationModelUninstalled -= this.OnInformationModelUninstalled;
            _repository.AliasChanged -= this.OnAliasChanged;
        }

        public void SuspendUpdate()
        {
            // Calls nest: each one needs a matching ResumeUpdate before install events are applied
            // immediately again.
            ++_nSuspendUpdate;
        }

        public void ResumeUpdate()
        {
            // Queued events are replayed on each call, not only when the counter returns to zero.
            --_nSuspendUpdate;

            // A negative count means there were more resumes than suspends.
            if (_nSuspendUpdate < 0)
            {
                throw new InvalidOperationException("Unbalanced calls to SuspendUpdate/ResumeUpdate");
            }

            foreach (var eventArgs in _deferredInstalledEventArgs)
            {
                // With a source filter active, events from other sources are dropped here; with no
                // filter, all of them are added.
                if (_repositoryFilter == null || ReferenceEquals(_repositoryFilter, eventArgs.RepositorySource))
                {
                    var model = eventArgs.InformationModel;
                    this.AddNodesForInformationModel_Flat(model.Identification, eventArgs.RepositorySource);
                }
            }

            // The queue is cleared after the loop so no event is replayed twice, and a single sort
            // then covers the whole batch instead of one sort per event.
            _deferredInstalledEventArgs.Clear();
            this.Sort(null, true, InformationModelBrowserComparer.Singleton);
        }

        /// <summary>
        /// Rebuilds the whole tree from scratch and returns the distinct publishers of the models
        /// that survived both filters, computed lazily when the caller enumerates the result. With
        /// a publisher filter, this yields only that publisher, or nothing if no model matches.
        /// </summary>
        internal IEnumerable<string> Refill(IRepositorySource repositoryFilter, string stPublisherFilter, bool bShowAllVersions)
        {
            _repositoryFilter = repositoryFilter;
            _bShowAllVersions = bShowAllVersions;
            // All node lists and key maps are emptied together with the root nodes, so no stale
            // key can reuse a node that is no longer shown.
            _allVersionNodes.Clear();
            _allNameCompanyVersionNodes.Clear();
            _nameCompanyNodes.Clear();
            _nameVersionCompanyNodes.Clear();

            this.UnderlyingModel.ClearRootNodes();

            List<IOpcUaInformationModelIdentification> informationModels;
            List<IRepositorySource> repositories;
            // Both collectors return two lists of equal length, where repositories[i] is the
            // source of informationModels[i]. Every filter below removes at the same index in both
            // lists to keep that pairing.
            if (repositoryFilter == null)
            {
                this.CollectModelsFromAllRepositories(out informationModels, out repositories);
            }
            else
            {
                this.CollectModelsFromRepository(repositoryFilter, out informationModels, out repositories);
            }

            // The newest-version key includes the publisher, so filtering by publisher first does
            // not change which dates count as newest.
            ApplyPublisherFilter(stPublisherFilter, informationModels, repositories);

            if (!_bShowAllVersions)
            {
                ApplyNewestVersionOnlyFilter(informationModels, repositories);
            }

            this.Refill_Flat(informationModels, repositories);
            // InformationModelBrowserComparer orders the rows; the same sort follows every later
            // batch of additions.
            this.Sort(null, true, InformationModelBrowserComparer.Singleton);

            var allPublishers = informationModels.Select(model => model.Publisher).Distinct();
            return allPublishers;
        }

        /// <summary>
        /// A source whose listing throws is skipped silently. Models it yielded before the
        /// exception have already been added and stay in both lists.
        /// </summary>
        private void CollectModelsFromAllRepositories(out List<IOpcUaInformationModelIdentification> informationModels, out List<IRepositorySource> repositories)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            IRepositorySourceCollection allRepositories = _repository.Sources;
            informationModels = new List<IOpcUaInformationModelIdentification>();
            repositories = new List<IRepositorySource>();
            
            foreach (IRepositorySource repos in allRepositories)
            {
                try
                {
                    foreach (IOpcUaInformationModelIdentification informationModel in _repository.GetAllInformationModels(repos))
                    {
                        informationModels.Add(informationModel);
                        repositories.Add(repos);
                    }
                }
                catch
                {
                }
            }
        }

        private void CollectModelsFromRepository(IRepositorySource repositoryFilter, out List<IOpcUaInformationModelIdentification> informationModels, out List<IRepositorySource> repositories)
        {
            try
            {
                // Unlike the all-sources path, a failure here is reported as a warning and leaves
                // both lists empty.
                informationModels = new List<IOpcUaInformationModelIdentification>(_repository.GetAllInformationModels(repositoryFilter));
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Warning(e.Message, "OpcUaInformationModelRepository_FilteredGetAllInformationModels_Warning");
                informationModels = new List<IOpcUaInformationModelIdentification>();
            }

            repositories = new List<IRepositorySource>();
            // Every model came from the one filtered source, so the source list is that source
            // repeated once per model.
            foreach (IOpcUaInformationModelIdentification informationModel in informationModels)
            {
                repositories.Add(repositoryFilter);
            }
        }

        /// <summary>
        /// Keeps, for each pair of model URI and publisher, only the entries with the latest
        /// publication date. Example: entries A at D1, A at D2 and B at D1, with D1 &lt; D2, give
        /// latest A = D2 and B = D1, so only A at D1 is removed. Entries that tie on the latest
        /// date are all kept.
        /// </summary>
        private static void ApplyNewestVersionOnlyFilter(List<IOpcUaInformationModelIdentification> informationModels, List<IRepositorySource> repositories)
        {
            var equivalenceClassLatestDates = new Dictionary<string, DateTime>();
            foreach (var informationModel in informationModels)
            {
                string equivalenceClassName = $@"{informationModel.ModelUri.ToString()};{informationModel.Publisher}";
                // The first entry seen for a key stores its date; later entries replace it only
                // when they are strictly newer.
                if (!equivalenceClassLatestDates.TryGetValue(equivalenceClassName, out DateTime latestInClass) || latestInClass < informationModel.PublicationDate)
                {
                    equivalenceClassLatestDates[equivalenceClassName] = informationModel.PublicationDate;
                }
            }

            // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
            for (int ix = informationModels.Count - 1; ix >= 0; --ix)
            {
                string equivalenceClassName = $@"{informationModels[ix].ModelUri.ToString()};{informationModels[ix].Publisher}";
                // The key is always present, because the first pass recorded every entry.
                var newestInModelEquivalenceClass = equivalenceClassLatestDates[equivalenceClassName];
                if (informationModels[ix].PublicationDate != newestInModelEquivalenceClass)
                {
                    informationModels.RemoveAt(ix);
                    repositories.RemoveAt(ix);
                }
            }
        }

        private static void ApplyPublisherFilter(string stPublisherFilter, List<IOpcUaInformationModelIdentification> informationModels, List<IRepositorySource> repositories)
        {
            // A null filter keeps every publisher; otherwise the match is exact, case-sensitive
            // string equality.
            if (stPublisherFilter != null)
            {
                for (int ix = informationModels.Count - 1; ix >= 0; --ix)
                {
                    if (stPublisherFilter != informationModels[ix].Publisher)
                    {
                        informationModels.RemoveAt(ix);
                        repositories.RemoveAt(ix);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from each top-level child of the sentinel root and visits the whole tree
        /// recursively; a null identification is ignored.
        /// </summary>
        internal void AliasChanged(IOpcUaInformationModelIdentification ident)
        {
            if (ident != null)
            {
                for (int i = 0, n = this.Sentinel.ChildCount; i < n; ++i)
                {
                    this.AliasChanged(ident, this.Sentinel.GetChild(i) as AbstractInformationModelNode);
                }
            }
        }

        private void AliasChanged(IOpcUaInformationModelIdentification ident, AbstractInformationModelNode node)
        {
            if (ident != null && node != null)
            {
                // IsRelevant decides which nodes show the changed model. Each such node takes the
                // new alias and raises a structure-change event for itself.
                if (node.IsRelevant(ident))
                {
                    node.InformationModel.Alias = ident.Alias;
                    this.RaiseStructureChanged(new TreeTableModelEventArgs(node, -1, null));
                }
                // Children are visited whether or not the parent matched.
                if (node.HasChildren)
                {
                    for (int i = 0, n = node.ChildCount; i < n; ++i)
                    {
                        this.AliasChanged(ident, node.GetChild(i) as AbstractInformationModelNode);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a root node from the table and drops its entry from whichever key map holds it,
        /// found by a linear scan for the same instance, so a later install with that key creates a
        /// fresh root. The _all lists are not touched here; the uninstall handler updates them
        /// itself.
        /// </summary>
        public void Remove(ITreeTableNode ttn)
        {
            UnderlyingModel.RemoveRootNode(ttn);

            if (ttn is InformationModelPublisherNode ippn)
            {
                string modelKey = null;
                foreach (var entry in _nameCompanyNodes)
                {
                    if (ReferenceEquals(entry.Value, ttn))
                    {
                        modelKey = entry.Key;
                        break;
                    }
                }
                if (modelKey != null)
                {
                    _nameCompanyNodes.Remove(modelKey);
                }
            }

            if (ttn is InformationModelVersionPublisherNode ivpn)
            {
                string modelKey = null;
                foreach (var entry in _nameVersionCompanyNodes)
                {
                    if (ReferenceEquals(entry.Value, ttn))
                    {
                        modelKey = entry.Key;
                        break;
                    }
                }
                if (modelKey != null)
                {
                    _nameVersionCompanyNodes.Remove(modelKey);
                }
            }
        }

        /// <summary>
        /// Adds nodes in list order; the caller sorts afterwards.
        /// </summary>
        private void Refill_Flat(List<IOpcUaInformationModelIdentification> informationModels, List<IRepositorySource> repositories)
        {
            for (int ix = 0; ix < informationModels.Count; ++ix)
            {
                AddNodesForInformationModel_Flat(informationModels[ix], repositories[ix]);
            }
        }

        private void AddNodesForInformationModel_Flat(IOpcUaInformationModelIdentification informationModel, IRepositorySource repos)
        {
            // The layout depends on the mode set by the last Refill.
            if (_bShowAllVersions)
            {
                // under publisher node add all versions of model
                string publisherNodeName = $@"{informationModel.ModelUri} ({informationModel.Publisher})";
                // Example: two versions of one URI from one publisher share this key, so the first
                // creates the root and both become version children of it.
                if (!_nameCompanyNodes.TryGetValue(publisherNodeName, out var publisherNode))
                {
                    publisherNode = new InformationModelPublisherNode(this, null, informationModel);
                    UnderlyingModel.AddRootNode(publisherNode);
                    _nameCompanyNodes[publisherNodeName] = publisherNode;
                }

                AddVersionNode(publisherNode, informationModel, repos);
            }
            else
            {
                // under node for model with publisher and date directly add versions found
                string nodeName = $@"{informationModel.ModelUri.ToString()}, {informationModel.PublicationDate} ({informationModel.Publisher})";
                // Example: the same URI, date and publisher found in two sources yields one row
                // bound to the first source; the second is ignored.
                if (!_nameVersionCompanyNodes.TryGetValue(nodeName, out var publishedVersionNode))
                {
                    publishedVersionNode = new InformationModelVersionPublisherNode(this, null, informationModel, repos);
                    UnderlyingModel.AddRootNode(publishedVersionNode);
                    _nameVersionCompanyNodes[nodeName] = publishedVersionNode;
                    _allNameCompanyVersionNodes.Add(publishedVersionNode);
                }
            }
        }

        private void AddVersionNode(InformationModelPublisherNode stcn, IOpcUaInformationModelIdentification informationModel, IRepositorySource repos)
        {
            // AddVersion on the publisher node creates the child, which is recorded here so that
            // uninstall can find it.
            _allVersionNodes.Add(stcn.AddVersion(informationModel, repos));
        }

        /// <summary>
        /// Removes every shown node whose model has the same display name as the uninstalled one,
        /// from both modes' lists. Unlike install, uninstall is not deferred by SuspendUpdate.
        /// </summary>
        private void OnInformationModelUninstalled(object sender, RepositorySourceInformationModelEventArgs e)
        {
            if (_repositoryFilter != null && e.RepositorySource != _repositoryFilter)
            {
                return; // not affecting current view
            }

            // Both loops run backwards because matching entries are removed while iterating.
            for (int ix = _allVersionNodes.Count - 1; ix >= 0; --ix)
            {
                if (_allVersionNodes[ix].InformationModel.DisplayName == e.InformationModel.Identification.DisplayName)
                {
                    _allVersionNodes[ix].Remove();
                    _allVersionNodes.RemoveAt(ix);
                }
            }
            for (int ix = _allNameCompanyVersionNodes.Count - 1; ix >= 0; --ix)
            {
                if (_allNameCompanyVersionNodes[ix].InformationModel.DisplayName == e.InformationModel.Identification.DisplayName)
                {
                    _allNameCompanyVersionNodes[ix].Remove();
                    _allNameCompanyVersionNodes.RemoveAt(ix);
                }
            }
        }

        private void OnInformationModelInstalled(object sender, RepositorySourceInformationModelEventArgs e)
        {
            // While updates are suspended, the event is queued unfiltered and ResumeUpdate handles
            // it.
            if (_nSuspendUpdate == 0)
            {
                if (_repositoryFilter != null && !ReferenceEquals(_repositoryFilter, e.RepositorySource))
                {
                    return; // not affecting current view
                }

                var model = e.InformationModel;
                this.AddNodesForInformationModel_Flat(model.Identification, e.RepositorySource);

                // sort again for the increased number of child nodes
                this.Sort(null, true, InformationModelBrowserComparer.Singleton);
            }
            else
            {
                _deferredInstalledEventArgs.Add(e);
            }
        }

        private void OnAliasChanged(object sender, RepositorySourceInformationModelIdentificationEventArgs e)
        {
            // Delegates to the public AliasChanged, which walks the tree.
            this.AliasChanged(e.Identification);
        }
    }

    /// <summary>
    /// Root row used when only the newest versions are shown: one per model URI, publication date
    /// and publisher. It is drawn as name, date and italic publisher, and is bound to the source it
    /// was found in.
    /// </summary>
    [DebuggerDisplay(@"{" + nameof(Name) + "}")]
    internal class InformationModelVersionPublisherNode : AbstractInformationModelNode
    {
        internal InformationModelVersionPublisherNode(InformationModelTableModel model, ITreeTableNode parent, IOpcUaInformationModelIdentification informationModel, IRepositorySource repos) : base(model, parent, informationModel)
        {
            this.Repository = repos;
        }
        
        /// <summary>
        /// Only column 0 exists; any other index throws.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
            case 0: return DisplayNameHelper.BuildDisplayName(InformationModel, false);
            default: throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        internal string Name
        {
            get
            {
                return DisplayNameHelper.GetModelUri(InformationModel, false);
            }
        }

        internal string PublicationDate
        {
            get
            {
                return DisplayNameHelper.VersionFromPublicationDate(InformationModel.PublicationDate);
            }
        }
        
        internal string Publisher
        {
            get
            {
                return InformationModel.Publisher;
            }
        }
        
        /// <summary>
        /// Source the model was found in, fixed at construction.
        /// </summary>
        internal IRepositorySource Repository { get; }

        /// <summary>
        /// Detaches this row from the table model and its key map; callers keep their own lists in
        /// step.
        /// </summary>
        internal void Remove()
        {
            _model.Remove(this);
        }

        internal override Icon Icon
        {
            get 
            { 
                return InformationModelBrowserTreeTableViewRenderer.ICON_VERSION;
            }
        }
        
        /// <summary>
        /// Draws three segments left to right: the first two are sized to their measured text plus
        /// 10 units of padding, and the publisher takes the rest. Example: bounds X = 0 and width
        /// 300, with the name measuring 120 and the date 60, give the name 0 to 130, the date 130
        /// to 200, and the publisher from 200 with width 100.
        /// </summary>
        internal override void DrawNodeText(Graphics g, TreeTableView view, Rectangle bounds, StringFormat stringFormat)
        {
            string name = Name;
            string publisher = Publisher;
            var date = PublicationDate;

            // The italic font is created for each draw and disposed by the using block when
            // drawing ends.
            using (var italicFont = new Font(view.Font, FontStyle.Italic))
            {
                int nameWidth = (g.MeasureString(name, view.Font).ToSize().Width) + 10;
                int dateWidth = (g.MeasureString(date, view.Font).ToSize().Width) + 10;
                var nameBounds = new Rectangle(bounds.X, bounds.Y, nameWidth, bounds.Height);
                var dateBounds = new Rectangle(bounds.X + nameWidth, bounds.Y, dateWidth, bounds.Height);
                var publisherBounds = new Rectangle(bounds.X + nameWidth + dateWidth, bounds.Y, bounds.Width - nameWidth - dateWidth, bounds.Height);

                g.DrawString(name, view.Font, Brushes.Black, nameBounds, stringFormat);
                g.DrawString(date, view.Font, Brushes.Gray, dateBounds, stringFormat);
                g.DrawString(publisher, italicFont, Brushes.Gray, publisherBounds, stringFormat);
            }
        }

        /// <summary>
        /// Orders two rows by their identifications with the shared comparer; a null other throws
        /// when its InformationModel is read.
        /// </summary>
        internal int Compare(InformationModelVersionPublisherNode other)
        {
            return OpcUaInformationModelIdentificationComparer.Instance.Compare(this.InformationModel, other.InformationModel);
        }
    }
}
