/*
 * Defines the contracts of the dialog that multiplies an element over an array. The view listener
 * receives the user's edits and ends with Ok, which yields a MultiplierResult. The model listener
 * is told which editors to enable or show, which bounds and values to display and which error to
 * report. Editors are addressed by EEditorPosition, and per-dimension settings by a dimension
 * index. The enums give the starting corner or side, the fill order and the editor slots.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
    /// <summary>The values to be selected for an arrangement.</summary>
    public enum EElementArrangement
    {
        /// <summary>
        /// Undefined is the first member and so the value of an unassigned field of this type, as
        /// it is in the two enums below.
        /// </summary>
        Undefined,
        /// <summary>First element is at the top-left.</summary>
        FromTopLeft,
        FromTopRight,
        FromBottomLeft,
        FromBottomRight,
        FromLeft,
        FromRight,
        FromTop,
        FromBottom 
    }

    /// <summary>The values to be selected for an arrangement.</summary>
    public enum EElementOrientation
    {
        Undefined,
        LineByLine,
        ColumnByColumn
    }

    public enum EEditorPosition
    {
        Undefined,
        Ok,          // EDITOR_POS_DEFAULT
        ArrayAccess1Dim,     // EDITOR_POS_ARRAY_1DIM
        ArrayAccess2Dim,     // EDITOR_POS_ARRAY_2DIM
        Arrangement1DimHorizontal,    // EDITOR_POS_ARRAY_ARRANGEMENT_1DIM_HOR: horizontal editors are enabled
        Arrangement1DimVertical,    // EDITOR_POS_ARRAY_ARRANGEMENT_1DIM_VER: vertcal editors are enabled
        Arrangement2Dim,     // EDITOR_POS_ARRAY_ARRANGEMENT_2DIM
        HorizontalOffset,  // EDITOR_POS_ARRAY_SEPERATOR_HOR: next editor will be a horizontal editor
        VerticalOffset     // EDITOR_POS_ARRAY_SEPERATOR_VER: next editor will be a vertical editor
    }

    /// <summary>
    /// Holds the old and new string value of one array setting. Get and Set read and write that
    /// setting on a given element, and ICloneable lets a copy be taken.
    /// </summary>
    internal interface IArrayConfigurationEntry : ICloneable
    {
        ArrayInformation ConfiguredArray { get; }
        string GetConfigurationEntry(IVisualElem5 elem);
        void SetConfigurationEntry(IVisualElem5 elem, string stValue);
        string OldValue { get; set; }
        string NewValue { get; set; }
    }

    internal interface IMultiplyElementDialogModelListener
    {
        void SetEnabled(EEditorPosition editorPosition, bool bEnable);
        void SetVisible(EEditorPosition editorPosition, bool bVisible);
        void ShowErrorMessage(EEditorPosition eEditorPosition, string stErrorMessage);
        /// <summary>
        /// The Consider calls pass bounds for an editor, while the Show calls pass the value to
        /// display in it.
        /// </summary>
        void ConsiderMaxCountHorizontalElements(int iCount);
        void ConsiderMaxCountVerticalElements(int iCount);
        void ShowCountHorizontalElements(int iCountElements);
        void ShowCountVerticalElements(int iCountElements);
        void ShowVerticalOffset(int iOffset);
        void ShowHorizontalOffset(int iOffset);
        void ShowArrangement(EElementArrangement elementArrangement, EElementOrientation elementOrientation);
        void ShowOrientation(EElementArrangement elementArrangement, EElementOrientation elementOrientation);
        /// <summary>
        /// iForWhichDimension selects the array dimension that the bound or value applies to.
        /// </summary>
        void ConsiderMaxStartIndex(int iForWhichDimension, int iMax);
        void ConsiderMinStartIndex(int iForWhichDimension, int iMin);
        void ConsiderMaxIncrement(int iForWhichDimension, int iMax);
        void ShowStartIndex(int iForWhichDimension, int iStartIndex);
        void ShowIncrement(int iForWhichDimension, int iIncrement);
    }

    internal interface IMultiplyElementDialogViewListener
    {
        /// <summary>
        /// Receives the ArrayInformation describing the array; the later change calls each carry a
        /// single edited value.
        /// </summary>
        void Initialize(ArrayInformation arrayInformation);
        void CountHorizontalElementsChanged(int iCountElements);
        void CountVerticalElementsChanged(int iCountElements);
        void ArrangementChanged(EElementArrangement elementArrangement);
        void OrientationChanged(EElementOrientation elementOrientation);
        void VerticalOffsetChanged(int iOffset);
        void HorizontalOffsetChanged(int iOffset);
        void StartIndexChanged(int iForWhichDimension, int iStartIndex);
        void IncrementChanged(int iForWhichDimension, int iIncrement);
        void UseDefaultSettings();
        /// <summary>
        /// Returns the outcome as a MultiplierResult instead of through out parameters.
        /// </summary>
        MultiplierResult Ok();
    }
}
