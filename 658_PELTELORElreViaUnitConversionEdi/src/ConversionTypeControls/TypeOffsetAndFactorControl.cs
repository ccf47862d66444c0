using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.UnitConversionEditor.Common;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls {
	/// <summary>
	/// User control for the conversion type "FactorAndOffset".
	/// </summary>
    public class TypeOffsetAndFactorControl : System.Windows.Forms.UserControl {
		#region member variables
		IConversionTypeControlHost _Hosteditor;
		bool _bDuringLoad;
		#endregion
		#region ctor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Hosteditor">The conversion types control host which allows own invokations.</param>
		public TypeOffsetAndFactorControl(IConversionTypeControlHost Hosteditor) {
			// InitializeComponent runs first so the editors exist. The text-change handlers are
			// attached only later, in InitializeIntellisense.
			InitializeComponent();
			this._Hosteditor = Hosteditor;
		}
		#endregion
		#region IConversionTypeControl
		/// <summary>
		/// Initialize the editors for intellisense and set its options.
		/// </summary>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <param name="applObjectGuid">The appl object guid.</param>
		internal void InitializeIntellisense(int iProjectHandle , Guid applObjectGuid) {
			// Both fields get the numeric-limit expression input assistant and IntelliSense.
			this._factorVar.InitializeIntellisense(iProjectHandle, applObjectGuid,
			                                       InputAssistantHelper.NumericLimitExpressionInputAssistant,
			                                       InputAssistantHelper.NumericLimitExpressionIntelliSense,
			                                       true, string.Empty);
			this._OffsetVal.InitializeIntellisense(iProjectHandle, applObjectGuid,
			                                       InputAssistantHelper.NumericLimitExpressionInputAssistant,
			                                       InputAssistantHelper.NumericLimitExpressionIntelliSense,
			                                       true, string.Empty);
			this._factorVar.AttachEventHandler(new EventHandler(_factorVar_TextChanged));
			this._OffsetVal.AttachEventHandler(new EventHandler(_OffsetVal_TextChanged));
		}

		/// <summary>
		/// Set the control container focus to Factor.
		/// </summary>
		internal void SetFocusToFactor() {
			this._factorVar.Focus();
		}
		/// <summary>
		/// Set the control container focus to Offset.
		/// </summary>
		internal void SetFocusToOffset() {
			this._OffsetVal.Focus();
		}
		
		/// <summary>
		/// Select the member in factor at offset iPos and with the specific length.
		/// </summary>
		/// <param name="nPositionOffset">The offset</param>
		/// <param name="nLength">The length</param>
		internal void SelectFactor(int nPositionOffset, int nLength) {
			this._factorVar.Select(nPositionOffset, nLength);
		}

		/// <summary>
		/// Select the member in Offset at offset iPos and with the specific length.
		/// </summary>
		/// <param name="nPositionOffset">The offset</param>
		/// <param name="nLength">The length</param>
		internal void SelectOffset(int nPositionOffset, int nLength) {
			this._OffsetVal.Select(nPositionOffset, nLength);
		}

		internal int GetSelection() {
			if(this._factorVar.Focused) {
				// Returns the object's position ids, so these must stay in step with
				// TypeOffsetAndFactorObject. Gives -1 when neither field has focus.
				return TypeOffsetAndFactorObject._FactorPos;
			} else if(this._OffsetVal.Focused) {
				return TypeOffsetAndFactorObject._OffsetPos;
			} else {
				return -1;
			}
		}

		public void GetFactorPositionOffset(out int nLength, out int nOffset) {
			nLength = this._factorVar.SelectionLength;
			nOffset = this._factorVar.SelectionStart;
		}

		public void GetOffsetPositionOffset(out int nLength, out int nOffset) {
			nLength = this._OffsetVal.SelectionLength;
			nOffset = this._OffsetVal.SelectionStart;
		}
		#endregion
		#region event handler
		/// <summary>
		/// Event handler if the text inside the text box is changed
		/// </summary>
		private void _OffsetVal_TextChanged(object sender, EventArgs e) {
			HandleTextChanged();
		}
		private void _factorVar_TextChanged(object sender, EventArgs e) {
			HandleTextChanged();
		}
		#endregion

		#region private methods
		private void HandleTextChanged() {
			// Text set while the flag is on, by Load or the ExpressionChanged methods, creates no
			// undo step.
			if (!_bDuringLoad) {
				global::PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode node = null;
				UnitConversionEditor editor = _Hosteditor as UnitConversionEditor;
				global::PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode[] nodes = editor.SelectedNodes;
				if(nodes != null && nodes.Length != 0){
					// Only the first selected node is used. Its conversion type is cast to
					// TypeOffsetAndFactorObject, so a node of another type throws
					// InvalidCastException.
					node = nodes[0];
					if(node != null){
						TypeOffsetAndFactorObject prevObject = 
							(TypeOffsetAndFactorObject)node.Conversion.ConversionType;
						TypeOffsetAndFactorObject currObject = 
							(TypeOffsetAndFactorObject)prevObject.Clone();
						// Both values are read from the fields, so one undo step holds the whole
						// factor-and-offset state even when only one field changed.
						currObject.Factor = this._factorVar.Text;
						currObject.Offset = this._OffsetVal.Text;
						IUnitConversionObject convObject = editor.GetConversionObject(false);
						if(convObject != null){
							if(convObject.GetConversion(node.Conversion.ConversionName) != null){
								IUndoableAction action = new TypeControlUndoAction(node, 
							                                                   prevObject, currObject, 
							                                                   _Hosteditor);
								_Hosteditor.ExecuteUndoAction(action);
							}
							else{
								// When the conversion is not found by name, both fields are put
								// back to the previous values and no undo step is recorded.
								this.FactorValExpressionChanged(prevObject.Factor);
								this.OffsetValExpressionChanged(prevObject.Offset);
							}
						}
					}
				}
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets or sets for Factor.
		/// </summary>
		public string Factor {
			get {
				// Gives null when the editor doesn't exist. The setter maps null to an empty
				// string.
				return this._factorVar == null ? null : this._factorVar.Text;
			}
			set {
				string stValue = value == null ? string.Empty : value;
				if(_factorVar != null){
					this._factorVar.Text = stValue;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets for Offset.
		/// </summary>
		public string Offset {
			get {
				return this._OffsetVal == null ? null : this._OffsetVal.Text;
			}
			set {
				string stValue = value == null ? string.Empty : value;
				if(_OffsetVal != null){
					this._OffsetVal.Text = stValue;
				}
			}
		}

		/// <summary>
		/// While during load no event are not fired.
		/// </summary>
		public bool DuringLoad {
			set {
				this._bDuringLoad = value;
			}
		}
		#endregion
		#region public methods
		/// <summary>
		/// Change the editor text for source code (Factor)
		/// </summary>
		/// <param name="stExpression">The new expression</param>
		internal void FactorValExpressionChanged(string stExpression){
			// The flag is cleared in finally even if setting the text throws. It always ends
			// false, even when the caller had set it.
			this._bDuringLoad = true;
			try{
				this._factorVar.Text = stExpression;
			}
			finally{
				this._bDuringLoad = false;
			}
		}
		/// <summary>
		/// Change the editor text for source code (Offset)
		/// </summary>
		/// <param name="stExpression">The new expression</param>
		internal void OffsetValExpressionChanged(string stExpression){
			this._bDuringLoad = true;
			try{
				this._OffsetVal.Text = stExpression;
			}
			finally{
				this._bDuringLoad = false;
			}
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private SingleLineIECTextEditorControl _factorVar;
        private System.Windows.Forms.Label label1;
        private SingleLineIECTextEditorControl _OffsetVal;
        private System.Windows.Forms.Label label2;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeOffsetAndFactorControl));
            this._factorVar = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this.label1 = new System.Windows.Forms.Label();
            this._OffsetVal = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _factorVar
            // 
            resources.ApplyResources(this._factorVar, "_factorVar");
            this._factorVar.Name = "_factorVar";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _OffsetVal
            // 
            resources.ApplyResources(this._OffsetVal, "_OffsetVal");
            this._OffsetVal.Name = "_OffsetVal";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // TypeOffsetAndFactorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._OffsetVal);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._factorVar);
            this.Controls.Add(this.label1);
            this.Name = "TypeOffsetAndFactorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
