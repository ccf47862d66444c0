using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <exclude/>
    public class AccessRightsHotkeyRenderer : LabelTreeTableViewRenderer
    {
        private Guid _gdObject;
        private IMetaObject _CallerMetaObj;

        /// <summary>
        /// gdObject is used to ask whether a user management exists; CallerObj decides this instead
        /// when it holds a visu manager.
        /// </summary>
        public AccessRightsHotkeyRenderer(Guid gdObject, IMetaObject CallerObj) : base(false)
        {
            this._gdObject = gdObject;
            this._CallerMetaObj = CallerObj;
        }

        /// <summary>
        /// Paints a cell belonging to the this column. This function assumes that the cell value is a list of access right hotkey infos.
        /// </summary>
        /// <param name="node">The tree table node being rendered, gotten from TreeTableView.GetModelNode.
        /// If null, an exception is thrown.
        /// The node must be associated with a view. The cell must have a list of access right hotkey infos as value.</param>
        /// <param name="nColumnIndex">Column index of the cell to draw.</param>
        /// <param name="g">Graphics context in which to draw or measure the cell.
        /// If null, an exception is thrown.</param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            bool bEmptyDefaultRowOnTopWithoutUserMgmt = false;
            // The model node must be a HotkeysNode; the as-cast gives null otherwise and IsEmpty
            // then throws.
            HotkeysNode hotkeysNode = view.GetModelNode(node) as HotkeysNode;
            if (hotkeysNode.IsEmpty)
                bEmptyDefaultRowOnTopWithoutUserMgmt = true;

            bool bGrayedDisplay = false;
            // Text is grayed when no user management is usable, checked through the visu manager's
            // own settings or else through gdObject.
            if (this._CallerMetaObj != null && this._CallerMetaObj.Object is IVisualManagerObject5)
            {
                // visumanager
                bGrayedDisplay = !VisuManagerHasUserMgmt(this._CallerMetaObj);
            }
            else if (!APEnvironment.CreateInputForAccessRightsDialog().UserMgmtExistsToUse(_gdObject))
            {
                bGrayedDisplay = true;
            }

            // Any entry means limited rights; an empty list shows the default text, or nothing on
            // an empty row.
            List<IVisuAccessRightHotkeyInfo> cellValue = (List<IVisuAccessRightHotkeyInfo>)node.CellValues[nColumnIndex];
            string accessRightsBtnText = HotkeysStrings.UserMgmt_Default;
            if (cellValue.Count > 0)
            {
                accessRightsBtnText= HotkeysStrings.UserMgmt_IsSet_LimitedRights;
            }
            else if (bEmptyDefaultRowOnTopWithoutUserMgmt && cellValue.Count == 0)
            {
                accessRightsBtnText = string.Empty;
            }
            
            if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0) && !hotkeysNode.IsEditable(nColumnIndex))
            {
                // because of dialog-dependest credential name replacing this string must be used instead of the one from editor:
                accessRightsBtnText = HotkeysStrings.UserMgmt_FromElement;
            }

            StringFormat sf = GetStringFormat(view, nColumnIndex);
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

            FontStyle fontStyle = GetFontStyle(node, nColumnIndex);
            using (Brush bkgrColorBrush = GetBackColorBrush(node, nColumnIndex))
            using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
            using (Font usedFont = new Font(view.Font, fontStyle))
            {
                g.FillRectangle(bkgrColorBrush, rect);
                if (bGrayedDisplay)
                {
                    using (Font usingFont = new Font(usedFont, FontStyle.Italic))
                    {
                        Color color = view.ForeColor;
                        // Alpha 150 of 255 fades the view's fore color.
                        color = Color.FromArgb(150, color);
                        using (Brush brush = new SolidBrush(color))
                        {
                            g.DrawString(accessRightsBtnText, usingFont, brush, rect, sf);
                        }
                    }
                }
                else
                {
                    g.DrawString(accessRightsBtnText, view.Font, foreColorBrush, rect, sf);
                }
            }
        }
        /// <summary>
        /// True when the remote settings check fails but the manager has its own VisuUserMgmt, or
        /// when the check succeeds and returns a management.
        /// </summary>
        private bool VisuManagerHasUserMgmt(IMetaObject _CallerMetaObj)
        {
            bool bVisuManagerHasOwnUserMgmt = false;
            IVisualManagerObject5 visman5 = _CallerMetaObj.Object as IVisualManagerObject5;
            IVisuUserManagement foundUsrMgmt;
            if (visman5 != null)
            {
                if (!APEnvironment.CreateUtilitiesVisuUserMgmt().CheckRemoteUserMgmtsSettings(visman5, out foundUsrMgmt))
                {
                    if (visman5.VisuUserMgmt != null)
                    {
                        bVisuManagerHasOwnUserMgmt = true;
                        return bVisuManagerHasOwnUserMgmt;
                    }
                }
                else if (foundUsrMgmt != null)
                {
                    bVisuManagerHasOwnUserMgmt = true;
                    return bVisuManagerHasOwnUserMgmt;
                }
            }
            return bVisuManagerHasOwnUserMgmt;
        }
    }
}
