/*
 * Declares the callbacks a chart background view invokes on its listener, one for each edited
 * setting. Methods shared by several controls take an EBgControlPosition that says which control
 * changed, and the write-only TreeNode property hands over a tree node.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.IECTextEditor;


namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    internal interface IBackgroundControlViewListener
    {
        //Initialization
        void Initialize();
        /// <summary>
        /// Besides the owner window, the EBgControlPosition identifies which variable field the
        /// call concerns.
        /// </summary>
        void LauchInputAssistant(IWin32Window owner, EBgControlPosition variable);
        //Changing data
        void UpdateChanged(EXYUpdateType type);
        void VariableChanged(String variableName, EBgControlPosition variable);
        void BackgroundChanged(EXYBackgroundTypeDisplay backgroundType);
        void BackgroundStyleColorChanged(INamedStyleColor backgroundStyle);
        void BackgroundAlphaColorChanged(int color);
        void BackgroundGradientChanged(GradientView gradient);
        void BgImageStyleChanged(EXYBackgroundImageStyle imageStyle);
        void UseTransp(bool status);
        void MainCursorChanged(ECursorTypes cursorType);
        void LineStyleChanged(EPenStyle lineStyle, EBgControlPosition control);
        void SimpleStyleColorChanged(INamedStyleColor colorStyle, EBgControlPosition control);
        void GridChanged(EGridTypes gridType);
        void GridBackChanged(bool status);
        void ZeroChanged(EZeroLineTypes zeroType);
        /// <summary>
        /// Zero-line width is a byte, limiting it to 0 to 255.
        /// </summary>
        void ZeroLineWidthChanged(Byte zeroWidth);
        /// <summary>
        /// There is no getter, so a listener cannot be asked for its node through this interface.
        /// </summary>
        AbstractTreeTableNode TreeNode { set;}
    }
}
