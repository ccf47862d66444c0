/*
 * Builds the child rows of a publisher row, each standing for one publication date of an
 * information model together with the repository it came from. The version text is derived once
 * from the publication date and is used for display, for vertical centering when drawing, and for
 * sorting sibling versions.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal class InformationModelVersionNode : AbstractInformationModelNode
    {
        internal InformationModelVersionNode(InformationModelTableModel model, ITreeTableNode parent, DateTime publicationDate, IOpcUaInformationModelIdentification informationModel, IRepositorySource repos)
      : base(model, parent, informationModel)
        {
            // The text is computed once in the constructor, so it does not follow later changes to
            // the identification.
            Version = DisplayNameHelper.VersionFromPublicationDate(publicationDate);
            Repository = repos;
        }

        internal string Version { get; }
        internal IRepositorySource Repository { get; }

        public override object GetValue(int nColumnIndex)
        {
            if (0 == nColumnIndex)
            {
                return Version;
            }

            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Removal goes through the parent, which also removes itself once it has no versions left;
        /// nothing happens when the parent is not a publisher node.
        /// </summary>
        public void Remove()
        {
            InformationModelPublisherNode ipn = (Parent as InformationModelPublisherNode);
            ipn?.Remove(this);
        }

        internal override Icon Icon => InformationModelBrowserTreeTableViewRenderer.ICON_VERSION;

        internal override void DrawNodeText(Graphics g, TreeTableView view, Rectangle bounds, StringFormat stringFormat)
        {
            string versionString = Version;
            int nVersionHeight = g.MeasureString(versionString, view.Font).ToSize().Height;
            int nYStartVersion = 0;
            // Centers the text vertically only when it fits; a 20-pixel cell and 14-pixel text
            // give an offset of 3, while text taller than the cell starts at its top.
            if (nVersionHeight <= bounds.Height)
            {
                nYStartVersion = (bounds.Height - nVersionHeight) / 2;
            }


            Rectangle versionBounds = new Rectangle(bounds.X, bounds.Y + nYStartVersion, bounds.Width, nVersionHeight);
            // Unlike the publisher row, no string format is passed here, so the shared format's
            // no-wrap and ellipsis settings are not applied.
            g.DrawString(versionString, view.Font, Brushes.Black, versionBounds);
        }

        #region Comparison

        internal int Compare(InformationModelVersionNode other)
        {
            string thisVersion = Version;
            string otherVersion = other.Version;
            // Ordinal comparison with case ignored: version strings are compared character by
            // character, not by date or numeric value.
            return string.Compare(thisVersion, otherVersion, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
