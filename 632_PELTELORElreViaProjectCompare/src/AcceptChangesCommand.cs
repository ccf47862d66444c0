using PELTELOR.ElreVia.Core.Commands;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Command to accept changes
    /// </summary>
    [TypeGuid("{11D3F774-3ADC-40FF-AA18-B08C3E43D6CC}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
    public class AcceptChangesCommand
        : IStandardCommand
    {
        #region IHasBatchCommand Members

        private static readonly string[] BATCH_COMMAND = { "project", "commit_accepted_changes" };

        /// <summary>
        /// Get the batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion

        #region IStandardCommand Members

        /// <summary>
        /// Command category.
        /// </summary>
        public Guid Category { get { return Common.GUID_FILECOMMANDCATEGORY; } }

        /// <summary>
        /// Name of the command.
        /// </summary>
        public string Name { get { return Resources.ProjectCompareCommitAcceptedChangesName; } }

        /// <summary>
        /// Description of the command.
        /// </summary>
        public string Description { get { return Resources.ProjectCompareCommitAcceptedChangesDescription; } }

        /// <summary>
        /// Is the command enabled?
        /// </summary>
        public bool Enabled
        {
            get
            {
                // The command is enabled only while the editable diff view has unsaved accepted
                // changes.
                var dv = DiffViewManager.Instance.ModifiableDiffView;
                return (dv != null) && (dv.CurrentEmbeddedDiffViewer != null) && dv.CurrentEmbeddedDiffViewer.IsDirty();
            }

        }

        /// <summary>
        /// Is the command visible?
        /// </summary>
        /// <param name="bContextMenu">Menu</param>
        /// <returns></returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;

        }

        /// <summary>
        /// Large 24x24 icon.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        /// <summary>
        /// Small 16x16 icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ProjectCompare.Resources.Ico_Commit.ico");
            }
        }

        /// <summary>
        /// Command tooltip
        /// </summary>
        public string ToolTipText { get { return this.Name; } }

        /// <summary>
        /// If the command was added to the UI.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// If the command was removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion

        public string[] CreateBatchArguments()
        {
            // Committing needs no parameters, so batch mode sends none, and ExecuteBatch ignores
            // its arguments.
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            var dv = DiffViewManager.Instance.ModifiableDiffView;
            if (dv != null)
            {
                // The accepted changes are applied first, and then every open diff view is
                // refreshed so it shows the new state.
                dv.ApplyAcceptionsSilently();
                // The project level view may be absent, for example during a two object
                // comparison, so it is checked with the null conditional operator.
                var topDV = DiffViewManager.Instance.ProjectDiffView;
                if (topDV?.CurrentEmbeddedDiffViewer != null)
                    topDV.CurrentEmbeddedDiffViewer.UpdateContents(false);

                foreach (var objectDiffView in DiffViewManager.Instance.GetObjectDiffViews())
                {
                    if (objectDiffView.CurrentEmbeddedDiffViewer != null)
                        objectDiffView.CurrentEmbeddedDiffViewer.UpdateContents(false);
                }
            }
        }
    }
}
