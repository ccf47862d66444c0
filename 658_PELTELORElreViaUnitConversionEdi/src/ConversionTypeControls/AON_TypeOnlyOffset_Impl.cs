namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.UnitConversionObject;
	using PELTELOR.ElreVia.UnitConversionEditor.Common;
	using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
		
	/// <summary>
	/// Editing control for the offset-only conversion. Changes to its text become undo actions on
	/// the first selected table node.
	/// </summary>
	public class TypeOnlyOffsetControl : System.Windows.Forms.UserControl
	{
		#region Members

		private IConversionTypeControlHost _Hosteditor;
		private bool _bDuringLoad;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private SingleLineIECTextEditorControl _OffsetVal;

		#endregion
		#region Construction
		
		public TypeOnlyOffsetControl(IConversionTypeControlHost Hosteditor)
		{			
			InitializeComponent();			
			_Hosteditor = Hosteditor;			
		}
		#endregion
		#region Methods
		
		internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid)
		{
			this._OffsetVal.InitializeIntellisense(iProjectHandle, applObjectGuid, 
													InputAssistantHelper.NumericLimitExpressionInputAssistant, 
													InputAssistantHelper.NumericLimitExpressionIntelliSense,
													true, string.Empty);
			// The handler is attached after the input help has been set up.
			this._OffsetVal.AttachEventHandler(new EventHandler(this._OffsetVal_TextChanged));				
		}		
		internal void SetFocusToPosition(int iPos)
		{			
			_OffsetVal.Focus();			
		}
		internal void SelectOffset(int nPositionOffset, int nLength)
		{			
			_OffsetVal.Select(nPositionOffset, nLength);
		}
		internal int GetSelection()
		{			
			// Returns 1 while the offset field has focus, and -1 otherwise.
			if (_OffsetVal.Focused==true)
				return 1;
			return -1;			
		}
		
		public void GetOffsetPositionOffset(out int nLength,out int nOffset)
		{
			nLength = _OffsetVal.SelectionLength;
			nOffset = _OffsetVal.SelectionStart;						
		}
		/// <summary>
		/// Edits made while _bDuringLoad is set are ignored, so text set by Load, Update or
		/// OffsetValExpressionChanged never becomes an undo action. The old type is cloned, so the
		/// undo action holds the old offset and the new one as separate objects.
		/// </summary>
		private void _OffsetVal_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringLoad == false)
			{				
				ConversionTableNode tableNode = null;
				UnitConversionEditor editor = this._Hosteditor as UnitConversionEditor;
				ConversionTableNode[] aTableNodes = editor.SelectedNodes;
				
				if ((aTableNodes != null) && (aTableNodes.Length > 0))
				{
					tableNode = aTableNodes[0];
					if (tableNode != null)
					{
						TypeOnlyOffsetObject oldTypeObject = (TypeOnlyOffsetObject)tableNode.Conversion.ConversionType;
						TypeOnlyOffsetObject type = (TypeOnlyOffsetObject)oldTypeObject.Clone();
						type.Offset = _OffsetVal.Text;
						IUnitConversionObject conversionObject = editor.GetConversionObject(false);
						///Object is in table no undo is possible If not, not finished....
						if (conversionObject != null)
						{
							// An undo action is recorded only when the conversion can be found by
							// name in the conversion object. Otherwise the field is set back to
							// the stored offset, and the edit is dropped.
							if (conversionObject.GetConversion(tableNode.Conversion.ConversionName) != null)
							{
								IUndoableAction action =  new TypeControlUndoAction(tableNode, oldTypeObject, type, _Hosteditor);													
								_Hosteditor.ExecuteUndoAction(action);
							}
							else
							{
								/// Set the corresponding values of the type in the control 
								this.OffsetValExpressionChanged(oldTypeObject.Offset);
							}
							
						}
					}
				}
			}
		}

		#endregion
		#region Properties
		/// <summary>		
		/// Offset value
		/// </summary>
		public string Offset				
		{
			get
			{
				if (this._OffsetVal != null)
				{								
					return this._OffsetVal.Text;	
				}
				// Null only when the field has not been created.
				return null;
			}
			set
			{										
				// Null is shown as an empty field.
				string stExpression = (value == null) ? string.Empty : value;
				if (this._OffsetVal != null)
				{
					this._OffsetVal.Text = stExpression;								
				}
			}				
		}

		/// <summary>
		/// Used to set a flag that tells the control whether a load operation is in progress, or not
		/// e.g. to stop triggering any event during loading
		/// </summary>
		public bool DuringLoad
		{
			set { _bDuringLoad = value; }
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Sets the text of the offset field without triggering the change handling.
		/// </summary>		
		internal void OffsetValExpressionChanged(string stExpression)		
		{
			// The flag stops the Text change from re-entering _OffsetVal_TextChanged and recording
			// another action. The finally block clears the flag even if setting the text throws.
			this._bDuringLoad = true;
			try
			{
				this._OffsetVal.Text = stExpression;
			}
			finally
			{
				this._bDuringLoad = false;
			}
		}

		#endregion
		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeOnlyOffsetControl));
			this.label1 = new System.Windows.Forms.Label();
			this._OffsetVal = new SingleLineIECTextEditorControl();
			this.SuspendLayout();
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
			// TypeOnlyOffsetControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._OffsetVal);
			this.Controls.Add(this.label1);
			this.Name = "TypeOnlyOffsetControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
	/// <summary>
	/// Offset-only conversion type. A new object starts with offset "0". It generates code that
	/// adds the offset and code that subtracts it to revert.
	/// </summary>
	[TypeGuid("{4C19FAC7-CFF7-481B-89FF-895D9CF85E05}")]
	[StorageVersion("3.5.4.0")]
	public class TypeOnlyOffsetObject
		: GenericObject2, IConversionType, ICloneable, IConversionTypeGeneratesSTCode, IConversionTypeUsesErrorPosition2, IConversionTypeReplacer
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the TypeOnlyOffset class
		/// </summary>
		public TypeOnlyOffsetObject()			
		{
		}
		#endregion
		#region Members

		/// <summary>
		/// Store the data to serialize and restore. 
		/// </summary>
		[DefaultSerialization("Offset")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.ApplyValue)]
		string _offset = "0";

		/// <summary>
		/// Position of the OffsetVal field.
		/// </summary>
		private static readonly int _OffsetPos = 1;

		/// <summary>
		/// For code geneartion classical conversion: Position of the offset revert.
		/// </summary>
		private static readonly int _OffsetRevertPos = 2;

		#endregion	
		#region Properties

		/// <summary>
		/// Offset value
		/// </summary>
		public string Offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		#endregion
		#region IConversionType Member
		/// <summary>
		/// Creates the control.
		/// </summary>
		public Control CreateControl(IConversionTypeControlHost Hosteditor)
		{
			return new TypeOnlyOffsetControl(Hosteditor);			
		}

		public string TypeSettingsInfo()
		{
			string stSettings = string.Empty;
			if (string.IsNullOrEmpty(_offset) == false)
			{
				// Example: offset "10" gives "+ 10". An empty or null offset gives an empty
				// string.
				stSettings = string.Format("+ {0}", _offset);
			}
			return stSettings;
		}

		public String Name
		{
			get { return Strings.OnlyOffset; }
		}

		/// <summary>
		/// The Small icon that is used in conversion browser list.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.Shifting.ico"); }
		}

		/// <summary>
		/// Loads the control, e.g. setting the content of the controls
		/// </summary>
		/// <param name="control">Control of this type</param>
		/// <param name="conversion">The conversion whose settings are loaded</param>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IUnitConversionBase conversion)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}
			TypeOnlyOffsetControl editControl = (TypeOnlyOffsetControl)control;			
			editControl.InitializeIntellisense(nProjectHandle, gdOwningObject);

			// The flag brackets the text assignment, so loading records no undo action.
			editControl.DuringLoad = true;

			// If it is me, copy my members
			if (conversion.ConversionType is TypeOnlyOffsetObject )
			{
				TypeOnlyOffsetObject shiftingConversion = conversion.ConversionType as TypeOnlyOffsetObject;
				this._offset = shiftingConversion._offset;			
			}
			editControl.Offset = this._offset;

			editControl.DuringLoad = false;
		}

		/// <summary>
		/// Saves the control to the corresponding conversion
		/// </summary>
		/// <param name="control">Control of this type</param>
		public void Save(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}
			TypeOnlyOffsetControl editControl = (TypeOnlyOffsetControl)control;
			this._offset = editControl.Offset;						
		}

		/// <summary>
		/// Update the user interface with the changed settings from the type menu editor
		/// </summary>
		public void Update(Control control, IConversionType typeValues)
		{			
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}										
			
			TypeOnlyOffsetControl fcontrol = (TypeOnlyOffsetControl)control;
			fcontrol.DuringLoad = true;
			// If it is me, copy my members
			if (typeValues is TypeOnlyOffsetObject )
			{
				TypeOnlyOffsetObject shiftingConversion = typeValues as TypeOnlyOffsetObject;
				this._offset = shiftingConversion._offset;			
			}
			fcontrol.Offset = this._offset;
			
			fcontrol.DuringLoad = false;
		}

		#endregion	

		#region IConversionTypeGeneratesSTCode Members

		/// <summary>
		/// Gets the code representation of the conversion. (Value Conversion)
		/// </summary>
		/// <param name="stVariable">Name of the variable to be converted.</param>
		/// <param name="conversion">Data about the conversion</param>
		/// <param name="nProjectHandle">ProjectHandle. For generating errors and warnings in error list</param>
		/// <param name="ObjGuid">Guid of the parent project object. Generating errors and warnings in error list</param>
		/// <returns>Textual code in ElreVia IL.</returns>
		public string GetConversionExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message, out List<string> lstVariableForAssignment)
		{												
			message = null;
			lstVariableForAssignment = null;

			IUnitConversionSourcePosition conversionPosition = APEnvironment.CreateUnitConversionPosition();
			conversionPosition.SetConversionTypePos( conversion.ConversionId, TypeOnlyOffsetObject._OffsetPos );
			
			if (string.IsNullOrEmpty(this._offset) == false)
			{
				lstVariableForAssignment =  new List<string>();
				lstVariableForAssignment.Add(this._offset);

				// Example: variable "x", position 5 and offset "10" give "x + {p 5}(10)". The
				// parentheses keep the offset expression as one operand. The marker ties errors
				// back to the offset field.
				return stVariable + " + {p " + conversionPosition.Position.ToString() + "}(" + this._offset.ToString() + ")";
			}
			else//kind of Error or warning
			{
				// An empty or null offset gives an error and returns the variable unchanged.
				message = new UnitConversionMessage(Strings.message_offset, Severity.Error, ObjGuid, nProjectHandle, conversionPosition.Position);
				return stVariable;
			}			
		}

		/// <summary>
		/// Gets the code representation of the conversion. (Revert Conversion)		
		/// </summary>		
		/// <param name="stVariable">Name of the variable to be converted.</param>
		/// <param name="conversion">Data about the conversion</param>
		/// <param name="nProjectHandle">ProjectHandle. For generating errors and warnings in error list</param>
		/// <param name="ObjGuid">Guid of the parent project object. Generating errors and warnings in error list</param>
		/// <returns>Textual code in ElreVia IL.</returns>
        public string GetRevertExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message)		
		{			
			message = null;			
			if (string.IsNullOrEmpty(this._offset) == false)
			{
				IUnitConversionSourcePosition conversionPosition = APEnvironment.CreateUnitConversionPosition();
				// The revert code uses its own position, 2, so errors in it can be told apart from
				// errors in the forward expression at position 1.
				conversionPosition.SetConversionTypePos( conversion.ConversionId, TypeOnlyOffsetObject._OffsetRevertPos );
																
				// Example: "x" with position 7 and offset "10" gives "x - {p 7}(10)" (with GE_V35_13,
				// as the other types; ReplaceInGenCode follows the same condition). When the
				// offset is empty, the variable is returned without a message.
				if (CompilerVersions.GE_V35_13)
				{
					return stVariable + " - {p " + conversionPosition.Position.ToString() + "}(" + this._offset.ToString() + ")";
				}
				return stVariable + " - {p " + conversionPosition.Position.ToString() + "}" + this._offset.ToString();				
			}
			else
			{			
				return stVariable;
			}			
		}

		/// <summary>
		/// Gets the settings of this type as a list of strings.
		/// </summary>
		public List<string> GetTypeSetting()
		{
			return new List<string>() { this._offset };
		}

		/// <summary>
		/// Takes over the settings of this type from a list of strings.
		/// </summary>
		public void UpdateTypeSetting(List<string> lstUpdatedValues)
		{
			// Only a list with exactly one entry is applied, matching the single entry from
			// GetTypeSetting. Any other count leaves the offset unchanged.
			if (lstUpdatedValues.Count == 1)
			{
				this._offset = lstUpdatedValues[0];
			}
		}
		#endregion

        #region IConversionTypeReplacer

        /// <summary>
        /// Replaces parts of the conversion type and returns the a new conversion type
        /// </summary>
        /// <param name="iPosition">Position id.</param>
        /// <param name="nPositionOffset">Offset from iPosition.</param>
        /// <param name="nLength">Lentgh of replacement area.</param>
        /// <param name="stReplacement">String for replacement at iPosition</param>
        /// <returns>A clone of this type with the replaced expression or the right value.</returns>
        public IConversionType Replace(int iPosition, short nPositionOffset, int nLength, string stReplacement)
        {
            // Returns an edited clone. This object keeps its offset.
            TypeOnlyOffsetObject clon = (TypeOnlyOffsetObject)this.Clone();
            clon.Offset = Utilities.Replace(this.Offset, iPosition, nPositionOffset, nLength, stReplacement);
            return clon;
        }

        /// <summary>
        /// Replaces parts of the conversion type and returns the same or a new conversion type for the generation.
        /// </summary>
        /// <param name="iPosition">Position id.</param>
        /// <param name="nPositionOffset">Offset from iPosition.</param>
        /// <param name="nLength">Lentgh of replacement area.</param>
        /// <param name="stReplacement">String for replacement at iPosition</param>
        /// <returns>A clone of this type with the replaced expression or the right value, when for generation
        /// or the same object.</returns>
        public IConversionType ReplaceInGenCode(int iPosition, short nPositionOffset, int nLength, string stReplacement)
        {
            IConversionType type = this;

            // Only the revert position is replaced for generation. Every other position returns
            // this same object, unedited.
            if (iPosition == TypeOnlyOffsetObject._OffsetRevertPos)
            {
                TypeOnlyOffsetObject clon = (TypeOnlyOffsetObject)this.Clone();
                if (CompilerVersions.GE_V35_13)
                {
                    clon.Offset = Utilities.ReplaceConsideringBrackets(this.Offset, iPosition, nPositionOffset, nLength, stReplacement);
                }
                else
                {
                    clon.Offset = Utilities.Replace(this.Offset, iPosition, nPositionOffset, nLength, stReplacement);
                }
                type = clon;
            }
            return type;
        }

        #endregion

        #region IConversionTypeUsesErrorPosition Member

        public String GetPositionText(int iPosition)
		{
			// Only the forward position has a label. The revert position gives an empty string.
			if (iPosition == TypeOnlyOffsetObject._OffsetPos)	
			{					
				return Strings.Offset;							
			}
			return string.Empty;
		}

		public string GetContentString(int iPosition, int nLength, bool bWord)
		{
			// Both positions map to the same offset text.
			if (( iPosition == TypeOnlyOffsetObject._OffsetPos) || ( iPosition == TypeOnlyOffsetObject._OffsetRevertPos))		
			{						
				return this._offset;
			}
			return string.Empty;
		}

		public void Select(Control control, int iPosition)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}

			// Only the forward position moves focus. Any other position leaves the control as it
			// is.
			if (iPosition == TypeOnlyOffsetObject._OffsetPos)	
			{
				((TypeOnlyOffsetControl)control).SetFocusToPosition(iPosition);					
			}
		}		

		public int GetSelection(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}
			return ((TypeOnlyOffsetControl)control).GetSelection();
		}		
		#endregion

		#region IConversionTypeUsesErrorPosition2 Member

		public void Select2(Control control, int iPosition, long nPositionOffset, int nLength)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				throw new ArgumentException("control");
			}

			TypeOnlyOffsetControl typeControl = (TypeOnlyOffsetControl)control;

			if (iPosition == TypeOnlyOffsetObject._OffsetPos)
			{
				// Focus is set before the range is selected in the field.
				typeControl.SetFocusToPosition(iPosition);					
				typeControl.SelectOffset((int)nPositionOffset, nLength);
			}
		}

		public long GetSelection2(Control control, out int nLength, IUnitConversionSourcePosition convPos)
		{
			nLength = 0;
			if (control == null)
			{
				return -1;
			}
			if (control is TypeOnlyOffsetControl == false)
			{
				return -1;
			}
			int nOffset = 0;			
			((TypeOnlyOffsetControl)control).GetOffsetPositionOffset(out nLength, out nOffset);			
			if (nOffset == -1)
			{
				return -1;
			}
			
			// Marks the position as belonging to the conversion type's offset entry. The selection
			// start is narrowed to short, the same width Replace takes as an offset.
			convPos.ConversionType = true;
			convPos.InfoEntry = TypeOnlyOffsetObject._OffsetPos;
			return PositionHelper.CombinePosition(convPos.Position, (short)nOffset);
		}
			

		#endregion
	}
}
