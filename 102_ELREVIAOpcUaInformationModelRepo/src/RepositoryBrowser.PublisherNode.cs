/*
 * Builds the top-level rows of the information model browser tree. Each row stands for one
 * information model, matched by model URI, and owns one child row per publication date. Adding a
 * version creates its child node the first time and raises an insert event on the shared table
 * model. Removing the last child removes the publisher row from the model as well. Rows are sorted
 * through the identification comparer and drawn as the model name in black followed by the
 * publisher in grey italics.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal class InformationModelPublisherNode : AbstractInformationModelNode
    {
        private readonly IOpcUaInformationModelIdentification _ident;
        /// <summary>
        /// Maps each version key to its child node so that AddVersion can reuse an existing node;
        /// it is kept alongside the inherited _childNodes list, which holds the display order.
        /// </summary>
        private readonly Dictionary<string, InformationModelVersionNode> _childVersionNodes = new Dictionary<string, InformationModelVersionNode>();

        public InformationModelPublisherNode(InformationModelTableModel model, ITreeTableNode parent, IOpcUaInformationModelIdentification ident)
      : base(model, parent, ident)
        {
            _ident = ident;
        }

        /// <summary>
        /// Label of the row: the alias when it is non-empty, otherwise the model URI text.
        /// </summary>
        internal string Name
        {
            get
            {
                return string.IsNullOrEmpty(_ident.Alias) ? _ident.ModelUri.ToString() : _ident.Alias;
            }
        }

        internal string Publisher => _ident.Publisher;

        internal InformationModelVersionNode AddVersion(IOpcUaInformationModelIdentification informationModel, IRepositorySource repos)
        {
            InformationModelVersionNode ivn;
            // The key is the publication date as text, so two identifications with the same date
            // share one version node.
            string key = informationModel.PublicationDate.ToString();
            if (!_childVersionNodes.TryGetValue(key, out ivn))
            {
                // Nodes are appended at the end, so the insert event reports index Count - 1; for
                // example, with two versions already present the new node is reported at index 2.
                ivn = new InformationModelVersionNode(_model, this, informationModel.PublicationDate, informationModel, repos);
                _childVersionNodes[key] = ivn;
                _childNodes.Add(ivn);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, ivn));
            }

            return ivn;
        }

        internal void Remove(InformationModelVersionNode lvn)
        {
            // Searches from the end and stops at the first match, so the index given to the remove
            // event is the position the node had just before it was removed.
            for (int nIndex = _childNodes.Count - 1; 0 <= nIndex; nIndex--)
            {
                if (_childNodes[nIndex] == lvn)
                {
                    _childNodes.RemoveAt(nIndex);
                    _childVersionNodes.Remove(lvn.Version);
                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, nIndex, lvn));
                    break;
                }
            }

            bool bRemove = false;
            // Once the publisher has no version children left, it removes itself from the table
            // model; this check runs even when the given node was not found.
            if (0 == _childNodes.Count)
            {
                bRemove = true;
            }

            if (bRemove)
            {
                _model.Remove(this);
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (0 == nColumnIndex)
            {
                // The single column shows "Name (Publisher)"; any other column index throws.
                return string.Format("{0} ({1})", Name, Publisher);
            }

            throw new System.ArgumentOutOfRangeException("nColumnIndex");
        }

        internal override Icon Icon => InformationModelBrowserTreeTableViewRenderer.ICON_PUBLISHER;

        /// <summary>
        /// Draws the node text. It has to respect the passed bounds.
        /// </summary>
        internal override void DrawNodeText(Graphics g, TreeTableView view, Rectangle bounds, StringFormat stringFormat)
        {
            string sKey = Name;
            string sVendor = Publisher;
            int nKeyWidth = g.MeasureString(sKey, view.Font).ToSize().Width;
            // Adds a 10-pixel gap after the name; for example, a name measured at 80 px gives a
            // name box 90 px wide, and the publisher text starts 90 px right of bounds.X and gets
            // bounds.Width - 90.
            nKeyWidth += 10;
            Rectangle rcKey = new Rectangle(bounds.X, bounds.Y, nKeyWidth, bounds.Height);
            Rectangle rcValue = new Rectangle(bounds.X + nKeyWidth, bounds.Y, bounds.Width - nKeyWidth, bounds.Height);
            g.DrawString(sKey, view.Font, Brushes.Black, rcKey, stringFormat);
            // The italic font is created for each draw and disposed when the using block ends.
            using (Font font = new Font(view.Font, FontStyle.Italic))
            {
                g.DrawString(sVendor, font, Brushes.Gray, rcValue, stringFormat);
            }
        }

        #region Comparison

        internal int Compare(InformationModelPublisherNode other)
        {
            // Ordering is delegated to the shared identification comparer on the stored
            // identifications.
            return OpcUaInformationModelIdentificationComparer.Instance.Compare(InformationModel, other.InformationModel);
        }

        #endregion

        #region AbstractInformationModelNode overrides

        internal override bool IsRelevant(IOpcUaInformationModelIdentification ident)
        {
            // Unlike the base class, which requires the whole identification to be equal, a
            // publisher row counts as relevant for any identification with the same model URI,
            // whatever its version.
            return (null != ident) && ident.ModelUri.Equals(InformationModel.ModelUri);
        }

        #endregion
    }
}
