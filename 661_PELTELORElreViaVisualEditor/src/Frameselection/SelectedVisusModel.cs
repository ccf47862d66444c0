using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    /// <summary>
    /// This class provides a model with <see cref="FrameSelVisuNodeBase"/>s as root-tree-nodes
    /// and no child nodes.
    /// </summary>
    internal class SelectedVisusModel : AbstractTreeTableModel
    {
        private readonly IVisualObjectSearchAlgorithms3 _searchAlgos;

        internal SelectedVisusModel(int projectHandle, Guid objectGuidContext, IEnumerable<IVisualFrameReference> referencedVisus, IVisualObjectSearchAlgorithms3 searchAlgos)
        {
            Debug.Assert(searchAlgos != null, "searchAlgos != null");

            _searchAlgos = searchAlgos;

            UnderlyingModel.AddColumn(Strings.SelectedVisualizations_Visu, HorizontalAlignment.Left, new VisuNodeRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SelectedVisualizations_Index, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            Fill(projectHandle, objectGuidContext, referencedVisus);
            // Index numbers are assigned only after all rows exist, so each shows its final
            // position.
            UpdateIndexNumber();
        }

        #region Methods
        /// <summary>
        /// Inserts a <see cref="FrameSelVisuNodeBase"/> at the given position.
        /// </summary>
        /// <param name="visuNode">the <see cref="FrameSelVisuNodeBase"/> to insert</param>
        /// <param name="index">the position where we want to place the visualization</param>
        internal void InsertNode(FrameSelVisuNodeBase visuNode, int index)
        {
            Debug.Assert(visuNode != null, "visuNode != null");

            UnderlyingModel.InsertRootNode(index, visuNode);
            // Every insert or removal renumbers all rows, keeping VisualIndex equal to the row
            // position, from zero.
            UpdateIndexNumber();
            RaiseColumnsChanged();
        }

        /// <summary>
        /// Removes the <see cref="FrameSelVisuNodeBase"/> from the given position.
        /// </summary>
        /// <param name="index">the position from which we want to remove the visualization</param>
        internal FrameSelVisuNodeBase RemoveNodeAt(int index)
        {
            // The node is fetched before removal so it can be returned to the caller.
            FrameSelVisuNodeBase toRemove = (FrameSelVisuNodeBase)Sentinel.GetChild(index);
            UnderlyingModel.RemoveRootNode(index);
            UpdateIndexNumber();
            RaiseColumnsChanged();
            return toRemove;
        }
        
        private void Fill(int projectHandle, Guid objectGuidContext, IEnumerable<IVisualFrameReference> referencedVisus)
        {
            Debug.Assert(referencedVisus != null, "referencedVisus != null");

            foreach (var item in referencedVisus)
            {
                string name, nameSpace;
                SplitPath(item.ReferencedVisualization, out name, out nameSpace);

                int pHandle;
                Guid guid;
                // A reference that is found but points to a dialog visu gets the same
                // not-available node as one that cannot be found.
                if (_searchAlgos.FindVisualization(item.ReferencedVisualization, projectHandle, objectGuidContext, out pHandle, out guid) && !IsDialogVisu(pHandle, guid))
                {
                    // Each referenced visu becomes one root node in the order given, so the row
                    // position matches the reference order.
                    UnderlyingModel.AddRootNode(new FrameSelVisuNodeMetaObjectStubWithParamterInfo(pHandle, guid, nameSpace, item, this));
                }
                else
                {
                    UnderlyingModel.AddRootNode(new FrameSelVisuNodeNotAvailable(name, nameSpace, this));
                }
            }
        }

        private bool IsDialogVisu(int projectHandle, Guid objectGuid)
        {
            VisuOrDialogInfo visuInfo = new VisuOrDialogInfo(projectHandle, objectGuid);
            return visuInfo.IsDialog;
        }

        /// <summary>
        /// Splits the given <paramref name="path"/> on <c>.</c> and puts the last value in
        /// <paramref name="name"/> and the rest (reconnected with <c>.</c>) in <paramref name="nameSpace"/>. <br/>
        /// e.g: <c>path = "a.b.c"</c> &#8658; <c>name = c, nameSpace = "a.b"</c> 
        /// </summary>
        /// <param name="path">the path that should be split</param>
        /// <param name="name">last token of the splitted string</param>
        /// <param name="nameSpace">all but the last token of the splitted string re-concatenated with <c>.</c></param>
        private static void SplitPath(string path, out string name, out string nameSpace)
        {
            Debug.Assert(path != null, "path != null");

            // Empty entries are dropped, so "a..b" splits into a and b and a leading or trailing
            // dot is ignored.
            var tokens = path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // A path with no name, such as "" or ".", leaves tokens empty, and the next line then
            // throws.
            Debug.Assert((tokens != null) && (tokens.Length > 0), "tokens != null && tokens.Length > 0");

            name = tokens[tokens.Length - 1];
            if (tokens.Length > 1)
            {
                var names = new string[tokens.Length - 1];
                Array.Copy(tokens, 0, names, 0, tokens.Length - 1);
                nameSpace = string.Join(".", names);
            }
            else
            {
                // A name without dots gets an empty namespace rather than null.
                nameSpace = string.Empty;
            }
        }

        private void UpdateIndexNumber()
        {
            ITreeTableNode rootContainer = UnderlyingModel.Sentinel;
            if (rootContainer != null)
            {
                int rootChildCount = rootContainer.ChildCount;

                for (int i = 0; i < rootChildCount; i++)
                {
                    // Rows that are not FrameSelVisuNodeBase are skipped but still take up an
                    // index.
                    FrameSelVisuNodeBase node = rootContainer.GetChild(i) as FrameSelVisuNodeBase;
                    if (node != null)
                    {
                        node.VisualIndex = i;
                    }
                }
            }
        }
        #endregion Methods
    }
}
