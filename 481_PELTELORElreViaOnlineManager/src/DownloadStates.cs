using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Where a download step stopped when the service was full: the step's own resume data, and the node it had
    /// begun (a child of Parent at the index NodeToDelete) that is removed before the full service is sent.
    /// </summary>
    internal class DownloadState
    {
        public DownloadState()
        {
            Reset();
        }

        public object State { get; set; }

        public IComplexNodeWriter Parent { get; set; }

        public int NodeToDelete { get; set; }

        /// <summary>Forgets the step's resume data once the step is complete.</summary>
        public void Reset()
        {
            State = null;
            Parent = null;
            NodeToDelete = -1;
        }
    }

    /// <summary>
    /// The custom download tags of the vendors' tag providers, added provider by provider and tag by tag, so that
    /// adding them can stop when the service is full and go on in the next service. Where a provider asks for the
    /// download tags already sent, the services are copied into a temporary buffer that the provider is handed.
    /// </summary>
    internal class CustomDownloadTagState
    {
        private readonly List<ICustomDownloadTagProvider> _providers;

        public CustomDownloadTagState()
        {
            _providers = APEnvironment.CreateCustomDownloadTagProviders()?.ToList() ?? new List<ICustomDownloadTagProvider>();
            CurrentProviderIndex = _providers.Count > 0 ? 0 : -1;
            LastSuccessfulTagIndex = -1;
            ExistingDownloadTagsRequested = _providers.Any(provider => provider.ExistingDownloadTagsRequested);
            if (ExistingDownloadTagsRequested)
                DownloadedTags = new BinaryWriter(new MemoryStream());
        }

        public IList<ICustomDownloadTagProvider> ProviderList => _providers;

        /// <summary>The index of the provider whose tags are added; -1 once every provider is finished.</summary>
        public int CurrentProviderIndex { get; private set; }

        public ICustomDownloadTagProvider CurrentProvider => CurrentProviderIndex >= 0 ? _providers[CurrentProviderIndex] : null;

        /// <summary>The index of the last tag of the current provider that was added; -1 before its first tag.</summary>
        public int LastSuccessfulTagIndex { get; private set; }

        /// <summary>Set where a tag did not fit into the service, so that it is added again in a new node.</summary>
        public bool EndOfBufferExceptionOccurred { get; set; }

        /// <summary>Whether a provider asks for the download tags already sent.</summary>
        public bool ExistingDownloadTagsRequested { get; }

        /// <summary>The copy of the download services sent so far; null where no provider asks for it.</summary>
        public BinaryWriter DownloadedTags { get; private set; }

        /// <summary>How much of the current service is copied already.</summary>
        public int ServiceOffset { get; set; }

        public void TagFinished()
        {
            LastSuccessfulTagIndex++;
        }

        public void ProviderFinished()
        {
            LastSuccessfulTagIndex = -1;
            CurrentProviderIndex = CurrentProviderIndex + 1 < _providers.Count ? CurrentProviderIndex + 1 : -1;
        }

        /// <summary>Hands the download tags copied so far to the current provider.</summary>
        public void SetExistingDownloadTagsToCurrentProvider()
        {
            DownloadedTags?.Flush();
            CurrentProvider?.SetExistingDownloadTags(DownloadedTags);
        }

        public void Flush()
        {
            DownloadedTags?.Flush();
        }

        public void Close()
        {
            DownloadedTags?.Close();
            DownloadedTags = null;
        }
    }
}
