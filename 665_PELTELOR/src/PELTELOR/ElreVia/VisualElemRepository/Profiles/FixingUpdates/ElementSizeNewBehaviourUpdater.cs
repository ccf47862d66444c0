using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// Keeps state for one profile switch: the four fields below carry what SetProfiles found into
    /// IsToUpdate and Update.
    /// </summary>
    internal class ElementSizeNewBehaviourUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Versions of the VisuElemsWinControls library in the old and new profile; while either is
        /// null, IsToUpdate returns false and SetProfiles leaves the flags alone.
        /// </summary>
        Version _VersionLibOld = null;
        Version _VersionLibNew = null;
        bool _bUdate = false;
        bool _bDowngrade = false;

        /// <summary>
        /// Left empty, as is EndCheckForUpdate: this updater keeps no per-project state between
        /// checks.
        /// </summary>
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        /// <summary>
        /// Dispatches on the flags from SetProfiles; at most one of them is true, so at most one
        /// pass runs, and with neither set the object is left unchanged.
        /// </summary>
        public void Update(IVisualObject vo)
        {
            if (_bUdate)
                DoUpdate(vo);

            if (_bDowngrade)
                DoDowngrade(vo);
        }

        /// <summary>
        /// Decides from the stored versions rather than the flags and returns true at the first
        /// matching element. On an upgrade, any of the four resized element types counts; on a
        /// downgrade only ComboBoxTable counts, since DoDowngrade changes nothing else.
        /// </summary>
        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
                return false;

            // The same threshold is used in SetProfiles; the two values have to stay equal for
            // this check and Update to agree on the direction.
            Version verChange = new Version(3, 5, 5, 0);

            IVisualElemList lstAllElems = vo.VisualElemList;

            if (lstAllElems != null)
            {
                if (_VersionLibOld < verChange && _VersionLibNew >= verChange)
                {
                    foreach (IVisualElem elem in lstAllElems)
                    {
                        if (elem.ElementName.Equals("ComboBoxInteger") ||
                            elem.ElementName.Equals("ComboBoxTable") ||
                            elem.ElementName.Equals("Checkbox") ||
                            elem.ElementName.Equals("RadioButton"))
                        {
                            return true;
                        }
                    }
                }
                if (_VersionLibOld >= verChange && _VersionLibNew < verChange)
                {
                    foreach (IVisualElem elem in lstAllElems)
                    {
                        if (elem.ElementName.Equals("ComboBoxTable"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fixed value 2000, between the 1000 and 3100 returned by the other two updaters in this
        /// folder.
        /// </summary>
        public int Ordinal
        {
            get { return 2000; }
        }

        /// <summary>
        /// Takes the first library titled VisuElemsWinControls from each non-null profile; a null
        /// profile, or one without that library, leaves the matching version field as it was.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation info in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (info.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibOld = info.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation info in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (info.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibNew = info.Version;
                        break;
                    }
                }
            }
            // With either version missing, the method stops before touching the flags.
            if (_VersionLibNew == null || _VersionLibOld == null)
                return;

            _bUdate = false;
            _bDowngrade = false;

            Version verChange = new Version(3, 5, 5, 0);
            if (_VersionLibOld < verChange && _VersionLibNew >= verChange)
            {
                _bUdate = true;
                return;
            }
            if (_VersionLibOld >= verChange && _VersionLibNew < verChange)
            {
                _bDowngrade = true;
                return;
            }
        }

        /// <summary>
        /// Upgrade pass: derives the object's style, then walks each element once and rewrites in
        /// place the type nodes of the four known element names. Names are compared
        /// case-sensitively with Equals, and every other element is skipped.
        /// </summary>
        void DoUpdate(IVisualObject vo)
        {
            string stName = "";
            if (vo != null)
            {
                // The derived style supplies the measures used below; when it is null, every
                // element falls back to its hard-coded default.
                IVisualizationStyle ivs_style = APEnvironment.StyleUtilities.DeriveStyle(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, out stName);
                foreach (IVisualElem elem in vo.VisualElemList)
                {
                    if (elem.ElementName.Equals("ComboBoxInteger"))
                    {
                        // Height is 30 when the style has no ComboBoxInteger-HeightRows entry; an
                        // entry of 25 gives 26. The entry value is unboxed directly, so it has to
                        // be a boxed int.
                        int nHeightBox = 30;

                        if (ivs_style != null)
                        {
                            IVisualizationStyleEntry styleentry = null;
                            ivs_style.TryGetEntry("ComboBoxInteger-HeightRows", out styleentry);
                            if (styleentry != null)
                            {
                                nHeightBox = (int)styleentry.Value;
                                nHeightBox++;
                            }
                        }

                        // Only the top-level type nodes of the description tree are scanned, and
                        // each matching node is handled by the block for its name.
                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_StaticPosition") || node.Name.Equals("m_xUseNewLook") || node.Name.Equals("m_List"))
                            {
                                // m_StaticPosition
                                if (node.Name.Equals("m_StaticPosition"))
                                {
                                    // The first iHeight child that is a basic node gets the new
                                    // height, and the scan ends there.
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("iHeight"))
                                        {
                                            IBasicTypeNode basic = pos as IBasicTypeNode;
                                            if (basic != null)
                                            {
                                                basic.Value = nHeightBox;
                                                break;
                                            }
                                        }
                                    }
                                }

                                //Scrollbar size
                                if (node.Name.Equals("m_List"))
                                {
                                    // m_iScrollbarSize inside m_List gets the same value as the
                                    // box height.
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("m_iScrollbarSize"))
                                        {
                                            IBasicTypeNode basic = pos as IBasicTypeNode;
                                            IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                            if (cop != null)
                                            {
                                                // Before a value is written, the member is requested
                                                // through GetVisualElemMember by its CRC id; when
                                                // the element is not an IVisualElemMemberProvider,
                                                // nothing is written. The same pair of steps recurs
                                                // for each member written below.
                                                cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                                if (basic != null)
                                                {
                                                    basic.Value = nHeightBox;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // m_xUseNewLook
                                if (node.Name.Equals("m_xUseNewLook"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            // m_xUseNewLook is switched on for all four element
                                            // types in this pass.
                                            basic.Value = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // ComboBoxTable: the old iHeight is kept as the total height before the
                    // element shrinks to its box height, and the number of rows that fit in the
                    // freed space becomes m_iVisibleRows.
                    if (elem.ElementName.Equals("ComboBoxTable"))
                    {
                        // Box height is the Element-ComboArray-HeightBox entry plus one, or 30
                        // without the entry; an entry of 22 gives 23.
                        int nComboHeight = 30;

                        if (ivs_style != null)
                        {
                            IVisualizationStyleEntry styleentry = null;
                            ivs_style.TryGetEntry("Element-ComboArray-HeightBox", out styleentry);
                            if (styleentry != null)
                            {
                                nComboHeight = (int)styleentry.Value;
                                nComboHeight++;
                            }
                        }

                        int nRowHeight = 20;
                        bool bVisibleRows = false;
                        bool bheightbox = false;
                        bool bRowHeight = false;
                        // Defaults for values missing from the tree: 30 for the total height and
                        // 20 for the row height. With both defaults and a box height of 30, the
                        // visible rows become 0.
                        int nTotalHeight = 30;
                        IBasicTypeNode visibleRowsNode = null;

                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_StaticPosition") ||
                                node.Name.Equals("m_iVisibleRows") ||
                                node.Name.Equals("RowHeight") ||
                                node.Name.Equals("m_xUseNewLook"))
                            {
                                // m_StaticPosition
                                if (node.Name.Equals("m_StaticPosition"))
                                {
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("iHeight"))
                                        {
                                            IBasicTypeNode basic = pos as IBasicTypeNode;
                                            if (basic != null)
                                            {
                                                // The old full height, for example 123, is read
                                                // before it is overwritten, because the visible-row
                                                // count is computed from it.
                                                nTotalHeight = Convert.ToInt32(basic.Value);
                                                basic.Value = nComboHeight;
                                                bheightbox = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // get row height
                                if (node.Name.Equals("RowHeight"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    if (basic != null)
                                    {
                                        nRowHeight = Convert.ToInt32(basic.Value);
                                        bRowHeight = true;
                                    }
                                }

                                // get visible rows count
                                if (node.Name.Equals("m_iVisibleRows"))
                                {
                                    visibleRowsNode = node as IBasicTypeNode;
                                    if (visibleRowsNode != null)
                                    {
                                        // The inline update runs only if RowHeight and iHeight
                                        // came earlier in the node order. Otherwise bVisibleRows
                                        // stays false, and the update runs after the loop instead.
                                        if (bRowHeight)
                                        {
                                            if (bheightbox)
                                            {
                                                bVisibleRows = true;
                                                UpdateVisibleRowNode(visibleRowsNode, nRowHeight, nTotalHeight, nComboHeight);
                                            }
                                        }
                                    }
                                }

                                // m_xUseNewLook
                                if (node.Name.Equals("m_xUseNewLook"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            basic.Value = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Covers the case where m_iVisibleRows came before RowHeight or
                        // m_StaticPosition; by now the loop has seen every node, so the final
                        // values are used.
                        if (!bVisibleRows && visibleRowsNode != null)
                        {
                            UpdateVisibleRowNode(visibleRowsNode, nRowHeight, nTotalHeight, nComboHeight);
                        }
                    }
                    // Checkbox: height is the Font-Standard font size plus 12 (size 12 gives 24),
                    // or 30 when the style has no Font-type entry under that name.
                    if (elem.ElementName.Equals("Checkbox"))
                    {
                        int nHeightCheck = 30;

                        if (ivs_style != null)
                        {
                            IVisualizationStyleEntry styleentry = null;
                            ivs_style.TryGetEntry("Font-Standard", out styleentry);
                            if (styleentry != null && styleentry.Type == VisualizationStyleEntryType.Font)
                            {
                                nHeightCheck = ((IVisualizationStyleFont)styleentry.Value).Size;
                                nHeightCheck += 12;
                            }
                        }

                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_StaticPosition") || node.Name.Equals("m_xUseNewLook") || node.Name.Equals("m_iFrame"))
                            {
                                // m_StaticPosition
                                if (node.Name.Equals("m_StaticPosition"))
                                {
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("iHeight"))
                                        {
                                            IBasicTypeNode basic = pos as IBasicTypeNode;
                                            if (basic != null)
                                            {
                                                basic.Value = nHeightCheck;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // m_xUseNewLook
                                if (node.Name.Equals("m_xUseNewLook"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            basic.Value = true;
                                        }
                                    }
                                }

                                // m_iFrame
                                if (node.Name.Equals("m_iFrame"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            // m_iFrame is set to 0 for Checkbox and RadioButton
                                            // alike.
                                            basic.Value = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // RadioButton: the height grows to fit the rows of the button grid plus the
                    // summed pixel offsets, but it is never reduced.
                    if (elem.ElementName.Equals("RadioButton"))
                    {
                        // heightNode holds iHeight from m_StaticPosition, and the group height is
                        // written to it.
                        IBasicTypeNode heightNode = null;
                        // Defaults of one column and two areas apply when the tree has no
                        // m_iNumberColumns or iAreasCount node.
                        int nNoColumn = 1;
                        int nAreaCount = 2;
                        int nOffset = 0;
                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_StaticPosition") ||
                                node.Name.Equals("m_Elements") ||
                                node.Name.Equals("m_iNumberColumns") ||
                                node.Name.Equals("m_xUseNewLook") ||
                                node.Name.Equals("m_iRowheight") ||
                                node.Name.Equals("m_iFrame"))
                            {
                                // m_StaticPosition
                                if (node.Name.Equals("m_StaticPosition"))
                                {
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("iHeight"))
                                        {
                                            heightNode = pos as IBasicTypeNode;
                                            break;
                                        }
                                    }
                                }

                                // get no of col
                                if (node.Name.Equals("m_iNumberColumns"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    if (basic != null)
                                    {
                                        nNoColumn = Convert.ToInt32(basic.Value);
                                    }
                                }

                                // get offset
                                if (node.Name.Equals("m_Elements"))
                                {
                                    // Walks m_Elements, then RadioButtonArea, then Areas, and sums
                                    // the iPixelOffset of each VisuFbRadioButtonEntry; because of
                                    // the break, only the first iPixelOffset of an entry counts.
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode tnElements = node.GetChild(i);
                                        if (tnElements.Name.Equals("RadioButtonArea"))
                                        {
                                            for (int j = 0; j < tnElements.ChildCount; j++)
                                            {
                                                ITypeNode tnRadioButtonArea = tnElements.GetChild(j);
                                                if (tnRadioButtonArea.Name.Equals("Areas"))
                                                {
                                                    for (int l = 0; l < tnRadioButtonArea.ChildCount; l++)
                                                    {
                                                        ITypeNode tnRadioButtonAreaEntry = tnRadioButtonArea.GetChild(l);
                                                        if (tnRadioButtonAreaEntry.Type.Name.Equals("VisuFbRadioButtonEntry"))
                                                        {
                                                            for (int k = 0; k < tnRadioButtonAreaEntry.ChildCount; k++)
                                                            {
                                                                ITypeNode tnPixelOffset = tnRadioButtonAreaEntry.GetChild(k);
                                                                if (tnPixelOffset.Name.Equals("iPixelOffset"))
                                                                {
                                                                    IBasicTypeNode basic = tnPixelOffset as IBasicTypeNode;
                                                                    if (basic != null)
                                                                    {
                                                                        nOffset += Convert.ToInt32(basic.Value);
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // The break after iAreasCount ends the scan of this
                                                // RadioButtonArea's children, so nodes listed after
                                                // it, an Areas node included, are not visited.
                                                if (tnRadioButtonArea.Name.Equals("iAreasCount"))
                                                {
                                                    IBasicTypeNode areasCountNode = tnRadioButtonArea as IBasicTypeNode;
                                                    if (areasCountNode != null)
                                                    {
                                                        nAreaCount = Convert.ToInt32(areasCountNode.Value);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // m_xUseNewLook
                                if (node.Name.Equals("m_xUseNewLook"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            basic.Value = true;
                                        }
                                    }
                                }

                                // m_iRowheight
                                if (node.Name.Equals("m_iRowheight"))
                                {
                                    // Row height is the Font-Standard size plus 12, as for
                                    // Checkbox, with 24 as the default.
                                    int nRowHeight = 24;
                                    if (ivs_style != null)
                                    {
                                        IVisualizationStyleEntry styleentry = null;
                                        ivs_style.TryGetEntry("Font-Standard", out styleentry);
                                        if (styleentry != null && styleentry.Type == VisualizationStyleEntryType.Font)
                                        {
                                            nRowHeight = ((IVisualizationStyleFont)styleentry.Value).Size;
                                            nRowHeight += 12;
                                        }
                                    }
                                    IBasicTypeNode basicRow = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basicRow.CRCIdNumber, null, true, true);
                                        if (basicRow != null)
                                        {
                                            basicRow.Value = nRowHeight;
                                        }
                                    }
                                }

                                // m_iFrame
                                if (node.Name.Equals("m_iFrame"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                    if (cop != null)
                                    {
                                        cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                        if (basic != null)
                                        {
                                            basic.Value = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // The height is recomputed only when iHeight was found and the area count
                        // is positive; together with the column clamp, this keeps the divisor
                        // below at 1 or more.
                        if (heightNode != null && nAreaCount > 0)
                        {
                            // Columns are clamped to the range 1 to nAreaCount; for example, 4
                            // columns for 3 areas become 3, which gives one row.
                            if (nNoColumn < 1)
                            {
                                nNoColumn = 1;
                            }
                            else if (nNoColumn > nAreaCount)
                            {
                                nNoColumn = nAreaCount;
                            }
                            // The row count is the ceiling of areas divided by columns: 5 areas in
                            // 2 columns give 2.5 against 2, so 3 rows.
                            float nRaw = (float)nAreaCount / (float)nNoColumn;
                            int nChange = nAreaCount / nNoColumn;
                            if (nRaw > nChange)
                            {
                                nChange++;
                            }
                            int nCurrentHeight = Convert.ToInt32(heightNode.Value);
                            // Each row takes 30 pixels, plus the summed offsets: 3 rows with an
                            // offset of 10 give 100, which is written only if it exceeds the
                            // current height.
                            int nNewHeight = nChange * 30 + nOffset;
                            if (nCurrentHeight < nNewHeight)
                            {
                                heightNode.Value = nNewHeight;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Visible rows are the whole rows of iRowHeight that fit between the box height and the
        /// old total height: a total of 123, a box of 23 and rows of 20 give 100/20 = 5. The
        /// subtraction and division are integer operations, so Truncate receives a number that is
        /// already whole, and a total below the box height gives zero or a negative count.
        /// </summary>
        void UpdateVisibleRowNode(IBasicTypeNode visibleRowsNode, int iRowHeight, int iTotalHeight, int iheightbox)
        {
            double nNewVisibleRows = Math.Truncate((double)((iTotalHeight - iheightbox) / iRowHeight));
            if (visibleRowsNode != null)
            {
                // The count is stored as a double in Value.
                visibleRowsNode.Value = nNewVisibleRows;
            }
        }

        /// <summary>
        /// Downgrade pass: only ComboBoxTable is changed, growing it back to a box height plus five
        /// visible rows.
        /// </summary>
        void DoDowngrade(IVisualObject vo)
        {
            string stName = "";
            if (vo != null)
            {
                IVisualizationStyle ivs_style = APEnvironment.StyleUtilities.DeriveStyle(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, out stName);
                foreach (IVisualElem elem in vo.VisualElemList)
                {
                    if (elem.ElementName.Equals("ComboBoxTable"))
                    {
                        // Unlike in the upgrade pass, the style entry is used without adding one;
                        // the default is 30.
                        int nHeightBox = 30;

                        if (ivs_style != null)
                        {
                            IVisualizationStyleEntry styleentry = null;
                            ivs_style.TryGetEntry("Element-ComboArray-HeightBox", out styleentry);
                            if (styleentry != null)
                            {
                                nHeightBox = (int)styleentry.Value;
                            }
                        }

                        int nHeightComboMulti = 20;
                        int nVisibleRowsCount = 5;
                        IBasicTypeNode heightNode = null;

                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_StaticPosition") || node.Name.Equals("RowHeight"))
                            {
                                // m_StaticPosition
                                if (node.Name.Equals("m_StaticPosition"))
                                {
                                    for (int i = 0; i < node.ChildCount; i++)
                                    {
                                        ITypeNode pos = node.GetChild(i);
                                        if (pos.Name.Equals("iHeight"))
                                        {
                                            heightNode = pos as IBasicTypeNode;
                                            break;
                                        }
                                    }
                                }

                                if (node.Name.Equals("RowHeight"))
                                {
                                    IBasicTypeNode basic = node as IBasicTypeNode;
                                    if (basic != null)
                                    {
                                        nHeightComboMulti = Convert.ToInt32(basic.Value);
                                    }
                                }
                            }
                        }
                        if (heightNode != null)
                        {
                            // Height = 5 × RowHeight + box height: with RowHeight 20 and a box of
                            // 30, the element becomes 130 high. The existing m_iVisibleRows is not
                            // read; five rows are always assumed.
                            heightNode.Value = nVisibleRowsCount * nHeightComboMulti + nHeightBox;
                        }
                    }
                }
            }
        }
    }
}
