using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Provides an editable <see cref="ITreeTableNode"/> for a string.
    /// </summary>
    internal class DownloadUrlNode : ITreeTableNode
    {
        private readonly DownloadUrlsModel _model;

        private string _stUrl;

        /// <summary>
        /// Zero based index of the url column.
        /// </summary>
        internal const int COL_URL = 0;

        /// <summary>
        /// Zero based index of the active flag column.
        /// </summary>
        internal const int COL_ACTIVE = 1;

        /// <summary>
        /// Initialize a new instance with the given initial <paramref name="stUrl"/>.
        /// </summary>
        public DownloadUrlNode(DownloadUrlsModel model, string stUrl)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (stUrl == null)
                throw new ArgumentNullException("stUrl");

            _model = model;
            // Trimmed before Activated is set below, so a url of only spaces counts as blank.
            _stUrl = stUrl.Trim();
            // A node created with a blank url starts deactivated; one with a url starts activated.
            Activated = !string.IsNullOrWhiteSpace(Url);
        }

        /// <summary>
        /// Gets or sets the node's download url.
        /// </summary>
        public string Url
        {
            get { return _stUrl.Trim(); }
            // The stored url is always trimmed; a null value throws NullReferenceException.
            set { _stUrl = value.Trim(); }
        }

        /// <summary>
        /// Gets or sets the node's activation state.
        /// </summary>
        public bool Activated { get; set; }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore this property always returns zero.</remarks>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore it throws an
        /// <see cref="ArgumentOutOfRangeException"/>.</remarks>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore this method always returns -1.</remarks>
        public int GetIndex(ITreeTableNode node)
        {
            return   -1;
        }

        /// <inheritdoc/>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COL_URL)
            {
                return Url;
            }
            else if (nColumnIndex == COL_ACTIVE)
            {
                return Activated;
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore this property always returns <c>false</c>.</remarks>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <inheritdoc/>
        /// <remarks>In case of using a secure server the URL are fix calculated.</remarks>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COL_URL)
            {
                // While any secure server provider exists, urls come from the providers, so users
                // cannot edit them.
                return !DownloadServerHelper.IsUsingSecureServer();
            }
            else if (nColumnIndex == COL_ACTIVE)
            {
                // Only a node that has a url can be switched on or off.
                return !string.IsNullOrWhiteSpace(Url);
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore this property always returns <c>null</c>.</remarks>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == COL_URL && IsEditable(nColumnIndex))
            {
                string stValue = ((string)value).Trim();
                // Compared after trimming, so an edit that only adds spaces reaches neither the
                // model nor its listeners.
                if (Url != stValue)
                {
                    // The new url goes through the model rather than the Url setter.
                    _model.SetUrl(this, stValue);
                }
            }
            else if (nColumnIndex == COL_ACTIVE)
            {
                // The passed value is ignored: each call flips the flag, and this branch does not
                // check IsEditable.
                Activated = !Activated;
                _model.RaiseCheckedChanged(this);
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <inheritdoc/>
        /// <remarks>This node does not have any children, therefore this method always throws
        /// a <see cref="ArgumentOutOfRangeException"/>.</remarks>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }
    }
}
