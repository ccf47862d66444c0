/*
 * Writes a stored template configuration into the template subelement that the owner holds under a
 * given key. Execute looks up that subelement, deletes its existing members and then writes back
 * only the paths found in the lookup tables. The basic table is always used; the complete table is
 * used only when complete preservation is flagged. ColumnConfigurationMerger creates these actions
 * with the previous and new column indices, and reads SourceIndex and TargetIndex in
 * ChangeSubelementKeys to move template subelements to their new keys.
 */
using System;
using System.Collections;
using VisualElemRuntime = PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
    /// <summary>
    /// Performes the write operation of the static text template.
    /// </summary>
    internal sealed class ColumnTemplateMergeAction : AbstractColumnAction
    {
        /// <summary>
        /// Settings that are written whenever this action runs, whatever the preserve flag is. Keys
        /// are template-relative paths; the null values are never read, so the table only serves as
        /// a set.
        /// </summary>
        private static readonly Hashtable BASIC_SETTINGS;
        /// <summary>
        /// Settings that are written only when _bCompletePreserve is true. In the merger this holds
        /// for matching user-defined columns, and for base-type columns only when the old and new
        /// index are equal and the types do not differ only by a pointer.
        /// </summary>
        private static readonly Hashtable COMPLETE_SETTINGS;

        /// <summary>
        /// Not used by Execute; it is kept only so that ChangeSubelementKeys can build the key the
        /// template subelement had before the move.
        /// </summary>
        private int _iSourceIndex;
        private int _iTargetIndex;
        private bool _bCompletePreserve;
        private ColumnConfiguration _columnConfiguration;
        /// <summary>
        /// Built by GetTemplateKey from the new column index, for example
        /// "Columns.Column.[2].Template". A subelement is therefore found only if one is already
        /// stored under the target key, such as after ChangeSubelementKeys has moved it there.
        /// </summary>
        private string _stTemplateKey;

        static ColumnTemplateMergeAction()
        {
            BASIC_SETTINGS = new Hashtable();
            BASIC_SETTINGS.Add("m_pStaticTextProperties..Font", null);
            BASIC_SETTINGS.Add("m_pStaticTextProperties..HorizontalAlignment", null);
            BASIC_SETTINGS.Add("m_pStaticTextProperties..VerticalAlignment", null);
            BASIC_SETTINGS.Add("m_StaticColors.AlarmColors.dwFillColor", null);
            BASIC_SETTINGS.Add("m_StaticColors.AlarmColors.dwFrameColor", null);
            BASIC_SETTINGS.Add("m_StaticColors.NormalColors.dwFillColor", null);
            BASIC_SETTINGS.Add("m_StaticColors.NormalColors.dwFrameColor", null);
            BASIC_SETTINGS.Add("m_StaticElementLook.dwFillFlags", null);
            BASIC_SETTINGS.Add("m_StaticElementLook.dwFrameFlags", null);
            BASIC_SETTINGS.Add("m_StaticElementLook.iLineWidth", null);
            BASIC_SETTINGS.Add("m_StaticTexts.pstText", null);
            BASIC_SETTINGS.Add("m_StaticTexts.pstToolTip", null);
            BASIC_SETTINGS.Add("m_StaticType", null);

            COMPLETE_SETTINGS = new Hashtable();
            COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.AlarmColors.dwFillColor", null);
            COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.AlarmColors.dwFrameColor", null);
            COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.NormalColors.dwFillColor", null);
            COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.NormalColors.dwFrameColor", null);
            COMPLETE_SETTINGS.Add("m_pColorVariables..ToggleColor", null);
            COMPLETE_SETTINGS.Add("m_pDynamicText..stTextIndex", null);
            COMPLETE_SETTINGS.Add("m_pDynamicText..stTextList", null);
            COMPLETE_SETTINGS.Add("m_pDynamicText..stTooltipIndex", null);
            COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.dwFillFlags", null);
            COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.dwFrameFlags", null);
            COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.iLineWidth", null);
            COMPLETE_SETTINGS.Add("m_pStateVariables..State.bInvisible", null);
            COMPLETE_SETTINGS.Add("m_pTextChanges..pVarText", null);
            COMPLETE_SETTINGS.Add("m_pTextChanges..pVarTooltip", null);
            COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.CharSet", null);
            COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Color", null);
            COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Flags", null);
            COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Height", null);
            COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Name", null);
        }

        internal ColumnTemplateMergeAction(int iSourceIndex, int iTargetIndex, ColumnConfiguration columnConfiguration
                                            , string stTemplateKey, bool bCompletePreserve)
        {
            _iSourceIndex = iSourceIndex;
            _iTargetIndex = iTargetIndex;
            _columnConfiguration = columnConfiguration;
            _stTemplateKey = stTemplateKey;
            _bCompletePreserve = bCompletePreserve;
        }

        #region Methods

        /// <summary>
        /// Executes the action to write the static texts.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="columnConfiguration">Contains the configuration.</param>
        /// <param name="newSubelements">Contains thenewly created subelements.</param>
        /// <returns>Gets the column configurations of all static texts children.</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration
                    ,Hashtable newSubelements)
        {
            // If owner is null, nothing is written and the call still returns null, just as it
            // does after a successful write.
            if (owner != null)
            {
                GenericVisualElem subElement = owner.GetSubelement(_stTemplateKey);

                if (subElement != null)
                {
                    // Members are cleared before writing, so the values written below are not
                    // combined with members the subelement already held.
                    subElement.DeleteVisualElemMembers();
                    // Each written path is this prefix followed by the stored relative path, for
                    // example "Columns.Column.[2].Template." plus "m_StaticType" gives
                    // "Columns.Column.[2].Template.m_StaticType".
                    string stColumnRootPath = _stTemplateKey + ".";
                    WriteColumnConfiguration(subElement, stColumnRootPath, _columnConfiguration);
                }
            }
            return null;
        }

        private bool IsTransferrableSetting(string stTruncatedPath)
        {
            // The match is on the exact path string. "m_StaticType" always passes,
            // "m_pDynamicText..stTextList" passes only with complete preservation, and any path in
            // neither table is dropped.
            bool bSuccess = BASIC_SETTINGS.ContainsKey(stTruncatedPath);
            if (!bSuccess && _bCompletePreserve)
            {
                bSuccess = COMPLETE_SETTINGS.ContainsKey(stTruncatedPath);
            }
            return bSuccess;
        }

        private void WriteColumnConfiguration(GenericVisualElem subElement, string stColumnRootPath
                                                        , ColumnConfiguration columnConfiguration)
        {
            //write new column configuration
            ICollection configPaths = columnConfiguration.GetPaths();
            object colConfigValue = null;
            string columnPath = null;
            System.Text.StringBuilder pathBuilder = null;
            IVisualElemMember configMember = null;

            foreach (object objKey in configPaths)
            {
                // Keys that are not strings are skipped, because they cannot be joined onto the
                // root path.
                if (objKey is string)
                {
                    columnPath = (string)objKey;

                    if (IsTransferrableSetting(columnPath))
                    {
                        colConfigValue = columnConfiguration.GetValue(columnPath);
                        pathBuilder = new System.Text.StringBuilder();
                        pathBuilder.Append(stColumnRootPath).Append(columnPath);

                        configMember = subElement.GetVisualElemMember(pathBuilder.ToString()
                                                        , true, colConfigValue);

                        // When no member comes back for a path, that setting is skipped, and the
                        // remaining paths are still written.
                        if (configMember != null)
                        {
                            configMember.Value = colConfigValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the source index.
        /// </summary>
        internal int SourceIndex
        {
            // ChangeSubelementKeys pairs this with TargetIndex to rekey the owner's template
            // subelements from the previous column key to the new one.
            get { return _iSourceIndex; }
        }

        /// <summary>
        /// Gets the target index.
        /// </summary>
        internal int TargetIndex
        {
            get { return _iTargetIndex; }
        }

        /// <summary>
        /// Gets a string that represents the current <see cref="ColumnTemplateMergeAction"/> object.
        /// </summary>
        /// <returns>Gets the current <see cref="ColumnTemplateMergeAction"/> object as <see cref="String"/>.</returns>
        public override string ToString()
        {
            // Only the target index is reported, so two actions with different source indices but
            // the same target produce the same text.
            return string.Format("ColumnTemplateMergeAction: Write column {0}", _iTargetIndex);
        }
        #endregion
    }
}
