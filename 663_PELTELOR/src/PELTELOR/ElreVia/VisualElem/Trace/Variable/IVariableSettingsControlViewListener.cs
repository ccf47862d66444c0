using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Interface to ScopeVariableSettingsControl. Will be invoked from ScopeVariableSettingsControlModel.
    /// </summary>
    interface IVariableSettingsControlViewListener
    {
        /// <summary>
        /// Must be called first with the appearance settings the control edits.
        /// </summary>
        void Initialize(IAppearanceSettings appearanceSettings);
        
        /// <summary>
        /// Triggered, when the Radiobutton ... was checked.
        /// </summary>
        /// <param name="eSignal">PLC variable or PLC parameter</param>
        void SignalChanged(Common.ESignal eSignal);

        /// <summary>
        /// Triggered, when the text in the textbox ... was changed.
        /// </summary>
        /// <param name="stVariable">Variable</param>
        void VariableChanged(string stVariable);

        /// <summary>
        /// Is called when the programmer changes the name of the record condition for the variable.
        /// </summary>
        /// <param name="stVariable">New condition.</param>
        void RecordConditionChanged(string stVariable);

        /// <summary>
        /// Triggered, when the text in the textbox ... was changed.
        /// </summary>
        /// <param name="stVariable">Visibility Variable</param>
        void VisibilityVariableChanged(string stVariable);

        /// <summary>
        /// Triggered, when the Button ... was clicked.
        /// </summary>
        /// <param name="eForWhichVariable">Indicates which PLC variable was selected</param>
        void LauchInputAssistant(IWin32Window owner, EditorPosition eForWhichVariable);

        /// <summary>
        /// Triggered, when the ... was changed.
        /// </summary>
        /// <param name="color">Developer friendly name of the color</param>
        void GraphColorChanged(INamedStyleColor color);

        /// <summary>
        /// Triggered, when the ... was changed.
        /// </summary>
        /// <param name="color">Developer friendly name of the color</param>
        void FillColorChanged(INamedStyleColor color);

        /// <summary>
        /// Triggered, when the ... of the ComboBox was changed.
        /// </summary>
        /// <param name="eLineType">Linetype</param>
        void LineTypeChanged(ELineType eLineType);

        /// <summary>
        /// Triggered, when the ... of the ComboBox was changed.
        /// </summary>
        /// <param name="byLineWidth">Line width</param>
        void LineWidthChanged(byte byLineWidth);

        /// <summary>
        /// Triggered, when the ... of the ComboBox was changed.
        /// </summary>
        /// <param name="eLineStyle">Line style</param>
        void LineStyleChanged(EPenStyle eLineStyle);

        /// <summary>
        /// Triggered, when the ... of the ComboBox was changed.
        /// </summary>
        /// <param name="ePointType">Point type</param>
        void PointTypeChanged(EPointTypeDisplay ePointType);

        /// <summary>
        /// Triggered, when the ... on the CheckBox ... was changed.
        /// </summary>
        /// <param name="bActiveWarning">activate the warning thresholds or not</param>
        void ActivateMinWarningOptionChanged(bool bActiveWarning);

        /// <summary>
        /// Triggered, when the text in the textbox ... was changed.
        /// </summary>
        /// <param name="stValue">lower limit</param>
        void LowerLimitChanged(string stValue);

        /// <summary>
        /// Triggered, when the ... was changed.
        /// </summary>
        /// <param name="color">Developer friendly name of the color</param>
        void MinWarningColorChanged(INamedStyleColor color);

        /// <summary>
        /// Triggered, when the ... on the CheckBox ... was changed.
        /// </summary>
        /// <param name="bActiveWarning">activate the warning thresholds or not</param>
        void ActivateMaxWarningOptionChanged(bool bActiveWarning);

        /// <summary>
        /// Triggered, when the text in the textbox ... was changed.
        /// </summary>
        /// <param name="stValue">upper limit</param>
        void UpperLimitChanged(string stValue);
        /// <summary>
        /// Triggered when the color of the maximum warning area changes.
        /// </summary>
        void MaxWarningColorChanged(INamedStyleColor color);

        /// <summary>
        /// Switches whether the variable name is shown.
        /// </summary>
        void DisplayVariableNameChanged(bool bDisplayVariableName);

        /// <summary>
        /// Will be called when input focus is lost.
        /// </summary>
        /// <param name="stDescription">The description.</param>
        /// <param name="bApplyChanges">if set to <c>true</c> this change must be applied via resizeanchor.</param>
        void DescriptionChanged(string stDescription, bool bApplyChanges);

        /// <summary>
        /// The Y-axis is identified by its description text.
        /// </summary>
        void AttacedYAxisChanged(string stYAxisDescription);
        void CurveTypeChanged(ECurveType chartType);
        void FillingTypeChanged(EFillingType fillTypes);
        /// <summary>
        /// A user action changed the <c>status</c>
        /// </summary>
        /// <param name="status"><c>true</c> to use color</param>
        void UseColorChanged(bool status);
        /// <summary>
        /// A user action changed the <c>value</c>
        /// </summary>
        /// <param name="value"> To be displayed color/alpha integer value </param>
        void CurveAreaFillAlphaColorChanged(int value);
        /// <summary>
        /// Triggered when the gradient of the curve area filling changes.
        /// </summary>
        void CurveAreaFillGradientChanged(GradientView gradient);
    }
}
