/*
 * Declares the callbacks an axis settings view invokes on its listener. Each method passes one
 * edited value, and methods shared by several controls of the same kind take an EAxControlPosition
 * that names the control. The write-only TreeNode property hands the listener a tree node.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Axis
{
    internal interface IAxisControlViewListener
    {
        //Initialization
        void Initialize();
        //Data Changed
        void LauchInputAssistant(IWin32Window owner, EAxControlPosition variable);
        /// <summary>
        /// The EAxControlPosition argument says which variable field supplied the name, so one
        /// method serves every variable field.
        /// </summary>
        void VariableChanged(String variableName, EAxControlPosition variable);
        void SimpleStyleColorChanged(INamedStyleColor colorStyle, EAxControlPosition control);
        void SimpleStyleFontChanged(INamedFontDescription fontStyle, EAxControlPosition control);
        void AxisPositionChanged(EXYAxisPosition axisPosition);
        void AutoscaleChanged(bool status);
        void BackgroundChanged(EXYAxisBackgroundTypeDisplay backgroundType);
        void BackgroundStyleColorChanged(INamedStyleColor backgroundStyle);
        void BackgroundAlphaColorChanged(int color);
        void BackgroundGradientChanged(GradientView gradient);
        void OptionChanged(bool status, EAxControlPosition control);
        void BgImageStyleChanged(EXYBackgroundImageStyle imageStyle);
        void UseColor(bool status, EAxControlPosition control);
        void LabelRotationChanged(int value, EAxControlPosition control);
        void LvLineChanged(int value);
        /// <summary>
        /// The level-line value arrives as a string rather than a number, so any parsing is left to
        /// the listener.
        /// </summary>
        void LvLineValueChanged(String value);
        void LineStyleChanged(EPenStyle lineStyle, EAxControlPosition control);
        /// <summary>
        /// Width is a byte, so only 0 to 255 can be passed.
        /// </summary>
        void LvLineWidthChanged(byte width);
        void LvLineLabelPosChanged(EXYLvLLabelPosition position);
        void NumRotAngle(String value);
        void RotAlignedChanged(bool value);
        void FormatStrChanged(string value);
        /// <summary>
        /// Write-only, so the listener receives a node but has no getter to read it back through
        /// this interface.
        /// </summary>
        AbstractTreeTableNode TreeNode { set;}
        void TwoLineLabelsChanged(bool value);
    }
}
