namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.UnitConversionObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
	using PELTELOR.ElreVia.UnitConversionEditor.Common;

	#region class TypeBaseAndTargetRangeObject
	/// <summary>
	/// Represents the conversion type "BaseAndTargetRange".
	/// </summary>
	[TypeGuid("{AE88DA52-009D-46A3-849F-4F135779F4F2}")]
	[StorageVersion("3.5.4.0")]
	public class TypeBaseAndTargetRangeObject : GenericObject2, IConversionType, IConversionTypeGeneratesSTCode,IConversionTypeUsesErrorPosition2, IConversionTypeReplacer {
		#region consts, member variables
		/// <summary>
		/// The four bounds are kept as ST expression text rather than numbers and are pasted into
		/// the generated code as written, so they may hold variables or constants. A new object
		/// starts with every bound set to "0".
		/// </summary>
		[DefaultSerialization("BaseStart")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		string _baseStart = "0";

		[DefaultSerialization("BaseEnd")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		string _baseEnd = "0";
		
		[DefaultSerialization("TargetStart")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		string _targetStart = "0";
		
		[DefaultSerialization("TargetEnd")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		string _targetEnd = "0";

		/// <summary>
		/// Constant for position of base start
		/// </summary>
		static readonly int _baseStartPos		= 1;
		/// <summary>
		/// Constant for position of base end
		/// </summary>
		static readonly int _baseEndPos			= 2;
		/// <summary>
		/// Constant for position of target start
		/// </summary>
		static readonly int _targetStartPos		= 3;
		/// <summary>
		/// Constant for position of target end
		/// </summary>
		static readonly int _targetEndPos		= 4;

		/// <summary>
		/// Constant for position of base start (reverse mode)
		/// </summary>
		static readonly int _baseStartPosRev  = 5;
		/// <summary>
		/// Constant for position of base end (reverse mode)
		/// </summary>
		static readonly int _baseEndPosRev    = 6;
		/// <summary>
		/// Constant for position of target start (reverse mode)
		/// </summary>
		static readonly int _targetStartPosRev  = 7;
		/// <summary>
		/// Constant for position of target end (reverse mode)
		/// </summary>
		static readonly int _targetEndPosRev    = 8;

		#endregion

		#region ctor
		/// <summary>
		/// Constructor
		/// </summary>
		public TypeBaseAndTargetRangeObject(){
			
		}
		#endregion

		#region properties
		/// <summary>
		/// The start value of the base as string.
		/// </summary>
		public string BaseStart {
			get {
				return _baseStart;
			}
			set {
				_baseStart = value;
			}
		}

		/// <summary>
		/// The end value of the base as string.
		/// </summary>
		public string BaseEnd {
			get {
				return _baseEnd;
			}
			set {
				_baseEnd = value;
			}
		}

		/// <summary>
		/// The start value of the target as string.
		/// </summary>
		public string TargetStart {
			get {
				return _targetStart;

			}
			set {
				_targetStart = value;
			}
		}

		/// <summary>
		/// The end value of the target as string.
		/// </summary>
		public string TargetEnd {
			get {
				return _targetEnd;
			}
			set {
				_targetEnd = value;
			}
		}
		#endregion

		#region IConversionType Members
		/// <summary>
		/// Create an instance of the object's control. Each call creates a new instance.
		/// </summary>
		/// <returns>The control.</returns>
		public System.Windows.Forms.Control CreateControl(IConversionTypeControlHost Hosteditor) {
			return new TypeBaseAndTargetRangeControl(Hosteditor);
		}

		/// <summary>
		/// The name shown in the conversion type combo box.
		/// </summary>
		public string Name {
			get {
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.BaseAndTargetRange;
			}
		}

		/// <summary>
		/// The conversion type image from Resources folder
		/// </summary>
		public Icon SmallIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.BaseAndTarget.ico");
			}
		}

		/// <summary>
		/// Get a semantic string of assigned value. It is used for a tooltip.
		/// </summary>
		/// <returns>The settings string.</returns>
		public string TypeSettingsInfo() {
			// Tooltip text. For example, base 0..100 and target 4..20 give "[0, 100] -> [4, 20]".
			// When every bound is empty the result is an empty string. A single empty bound just
			// leaves its slot blank, as in "[, 100] -> [4, 20]".
			string stInfo = string.Empty;
            if(AllValuesAreEmpty()){
                return stInfo;
            }
			stInfo = "[";
			if (!string.IsNullOrEmpty(_baseStart)) {
                stInfo += String.Format("{0}", _baseStart);
            }
            stInfo += ",";
			if (!string.IsNullOrEmpty(_baseEnd)) {
                stInfo += String.Format(" {0}", _baseEnd);
            }
            stInfo += "] -> [";
			if (!string.IsNullOrEmpty(_targetStart)) {
                stInfo += _targetStart;
            }
            stInfo += ",";
			if (!string.IsNullOrEmpty(_targetEnd)) {
                stInfo += String.Format(" {0}", _targetEnd);
            }
            stInfo += "]";
			return stInfo;
		}

		/// <summary>
		/// Initalize input assistant and intellisense for its user control and load property values.
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="gdOwningObject">The ApplObject guid.</param>
		/// <param name="conversion">The conversion object.</param>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IUnitConversionBase conversion) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			// Only the control type made by CreateControl is accepted; any other control throws
			// ArgumentException.
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion
			TypeBaseAndTargetRangeControl typeControl = (TypeBaseAndTargetRangeControl)control;
			typeControl.InitializeIntellisense(nProjectHandle,gdOwningObject);

			//All display invoked methods will call the control's event, so set a "IsLoading" flag to tell control it's initializing
			typeControl.DuringLoad = true;
            // When the conversion holds this type, its values are copied into this instance first,
            // so the control shows the stored settings. Otherwise the instance's own values are
            // shown.
            if (conversion.ConversionType is TypeBaseAndTargetRangeObject) {
                TypeBaseAndTargetRangeObject typeObject = conversion.ConversionType as TypeBaseAndTargetRangeObject;
                this._baseStart = typeObject._baseStart;
                this._baseEnd = typeObject._baseEnd;
                this._targetStart = typeObject._targetStart;
                this._targetEnd = typeObject._targetEnd;
            }
			
			typeControl.BaseStart			= _baseStart;
			typeControl.BaseEnd				= _baseEnd;			
			typeControl.TargetStart			= _targetStart;
			typeControl.TargetEnd			= _targetEnd;
			
			//The loading process is over, now accept control's event again
			typeControl.DuringLoad = false;
		}
		/// <summary>
		/// Save property values from the control.
		/// </summary>
		/// <param name="control">The user control</param>
		public void Save(Control control) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion
			
			TypeBaseAndTargetRangeControl typeControl = (TypeBaseAndTargetRangeControl)control;

			// Copied as typed, with no check. Empty bounds are only reported later, when the
			// conversion expression is generated.
			_baseStart				= typeControl.BaseStart;
			_baseEnd				= typeControl.BaseEnd;
			_targetStart			= typeControl.TargetStart;
			_targetEnd				= typeControl.TargetEnd;
		}
        
		/// <summary>
		/// Display status update of values on a UI.
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <param name="typeValues">The conversion type including the new values.</param>
		public void Update(Control control, IConversionType typeValues) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion
			TypeBaseAndTargetRangeControl typeControl = (TypeBaseAndTargetRangeControl)control;
			//All display invoked methods will call the control's event, so set a "IsLoading" flag to tell control it's initializing
			typeControl.DuringLoad = true;

            // A typeValues of another type leaves this instance's values as they are, and the
            // control just shows them again.
            if (typeValues is TypeBaseAndTargetRangeObject) {
                TypeBaseAndTargetRangeObject typeObject =
                    typeValues as TypeBaseAndTargetRangeObject;
                this._baseStart = typeObject._baseStart;
                this._baseEnd = typeObject._baseEnd;
                this._targetStart = typeObject._targetStart;
                this._targetEnd = typeObject._targetEnd;
            }
			typeControl.BaseStart			= _baseStart;
			typeControl.BaseEnd				= _baseEnd;
			typeControl.TargetStart			= _targetStart;
			typeControl.TargetEnd			= _targetEnd;
			
			//The loading process is over, now accept control's event again
			typeControl.DuringLoad = false;
		}

		/// <summary>
		/// Get the string representation of the type in ST language.
		/// </summary>
		/// <param name="stVariable">The variable who should be converted</param>
		/// <param name="conversion">The parent conversion</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="ObjGuid">The ApplObject guid.</param>
		/// <param name="message">Out: A error message if types are empty or one value is missing.</param>
		/// <param name="lstVariableForAssignment">Out: A list of variables.</param>
		/// <returns>The string representation to use in an assignment expression.</returns>
		public string GetConversionExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message, out List<string> lstVariableForAssignment) {
			message = null;
			lstVariableForAssignment = null;
			int nErrorPos = -1;
			// Any empty bound stops generation. The error points at the first empty bound in the
			// order base start, base end, target start, target end. The variable is returned
			// unconverted and lstVariableForAssignment stays null.
			if(OneValueIsEmpty(out nErrorPos)){
				IUnitConversionSourcePosition posSource = APEnvironment.CreateUnitConversionPosition();
				posSource.SetConversionTypePos(conversion.ConversionId, nErrorPos);
				message = new UnitConversionMessage(global::PELTELOR.ElreVia.UnitConversionEditor.Strings.message_range, Severity.Error, ObjGuid, nProjectHandle, posSource.Position);
				return stVariable;
			}
			message = null;
			// The order matches GetTypeSetting and UpdateTypeSetting: base start, base end, target
			// start, target end.
			lstVariableForAssignment = new List<string>();
			lstVariableForAssignment.Add(_baseStart);
			lstVariableForAssignment.Add(_baseEnd);
			lstVariableForAssignment.Add(_targetStart);
			lstVariableForAssignment.Add(_targetEnd);
			
			// Positions 1 to 4 tag the operands of the forward expression. The "{p N}" marker in
			// front of each bound carries the position of the entry field it came from.
			IUnitConversionSourcePosition posSourceBaseStart = APEnvironment.CreateUnitConversionPosition();
			posSourceBaseStart.SetConversionTypePos(conversion.ConversionId, _baseStartPos);
			IUnitConversionSourcePosition posSourceBaseEnd = APEnvironment.CreateUnitConversionPosition();
			posSourceBaseEnd.SetConversionTypePos(conversion.ConversionId, _baseEndPos);
			IUnitConversionSourcePosition posSourceTargetStart = APEnvironment.CreateUnitConversionPosition();
			posSourceTargetStart.SetConversionTypePos(conversion.ConversionId, _targetStartPos);
			IUnitConversionSourcePosition posSourceTargetEnd = APEnvironment.CreateUnitConversionPosition();
			posSourceTargetEnd.SetConversionTypePos(conversion.ConversionId, _targetEndPos);
			
			//Convert to ST expression
			string stResult = string.Empty;
			// Linear map ((TE - TS) / (BE - BS)) * (x - BS) + TS. With base 0..100 and target
			// 4..20, x = 50 gives 16 / 100 * 50 + 4 = 12. ANY_TO_REAL makes the division real, so
			// integer bounds don't truncate 16 / 100 to 0. Each bound is wrapped in parentheses so
			// a compound entry stays one operand.
			if(CompilerVersions.GE_V35_12) {
				stResult = "(({p " + posSourceTargetEnd.Position.ToString()+ "}(" + _targetEnd+ ") - {p "+posSourceTargetStart.Position.ToString()+"}(" + _targetStart +"))"+ 
						   " / (ANY_TO_REAL({p "+posSourceBaseEnd.Position.ToString()+ "}(" + _baseEnd+ ") - {p "+
				           posSourceBaseStart.Position.ToString()+ "}(" + _baseStart+ ")))) * ("+
						   stVariable+ "- {p "+
				           posSourceBaseStart.Position.ToString()+ "}(" + _baseStart+ ")) + {p "+
						   posSourceTargetStart.Position.ToString()+ "}(" + _targetStart+ ")";
			}
			else {
				// Form x * ((TE - TS) / (BE - BS)) + (TS - BS), with ANY_TO_REAL on the numerator.
				// With base 0..100 and target 4..20, x = 50 gives 50 * 0.16 + 4 = 12.
				stResult = stVariable+ " * "+
				           "(ANY_TO_REAL({p " + posSourceTargetEnd.Position.ToString()+ "}(" + _targetEnd+ ") - {p "+posSourceTargetStart.Position.ToString()+"}(" + _targetStart +")) / "+ 
						   "({p "+posSourceBaseEnd.Position.ToString()+ "}(" + _baseEnd+ ") - {p "+
				           posSourceBaseStart.Position.ToString()+ "}(" + _baseStart+ "))) + "+
				           "({p "+posSourceTargetStart.Position.ToString()+"}(" + _targetStart+ ") - {p "+
				           posSourceBaseStart.Position.ToString()+ "}(" + _baseStart+ "))";
			}
			return stResult;
		}

		/// <summary>
		/// Get the string representation of the type in ST language in revert mode.
		/// </summary>
		/// <param name="stVariable">The variable who should be converted</param>
		/// <param name="conversion">The parent conversion</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="ObjGuid">The ApplObject guid.</param>
		/// <param name="message">Out: A error message if types are empty or one value is missing.</param>
		/// <returns>The string representation to use in an assignment expression.</returns>
		public string GetRevertExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message) {
			message = null;
			int nErrorPos = -1;
			// Empty bounds return the variable unchanged here, and message stays null.
			if(OneValueIsEmpty(out nErrorPos)){
				return stVariable;
			}
			
			// Positions 5 to 8 tag the operands of the reverse expression, keeping them apart from
			// the forward ones. GetContentString and ReplaceInGenCode accept them; the other
			// position lookups do not.
			IUnitConversionSourcePosition posSourceBaseStart = APEnvironment.CreateUnitConversionPosition();
			posSourceBaseStart.SetConversionTypePos(conversion.ConversionId, _baseStartPosRev);
			IUnitConversionSourcePosition posSourceBaseEnd = APEnvironment.CreateUnitConversionPosition();
			posSourceBaseEnd.SetConversionTypePos(conversion.ConversionId, _baseEndPosRev);
			IUnitConversionSourcePosition posSourceTargetStart = APEnvironment.CreateUnitConversionPosition();
			posSourceTargetStart.SetConversionTypePos(conversion.ConversionId, _targetStartPosRev);
			IUnitConversionSourcePosition posSourceTargetEnd = APEnvironment.CreateUnitConversionPosition();
			posSourceTargetEnd.SetConversionTypePos(conversion.ConversionId, _targetEndPosRev);
			
			//Convert to ST expression
			string stResult = string.Empty;
			// Inverse of the forward map: (y - TS) / ((TE - TS) / (BE - BS)) + BS. With base
			// 0..100 and target 4..20, y = 12 gives 8 / 0.16 + 0 = 50. Each bound follows its
			// "{p N}" marker wrapped in parentheses.
			if(CompilerVersions.GE_V35_12) {
				stResult = "("+stVariable+ " - {p " +
					                posSourceTargetStart.Position.ToString()+ "}("+_targetStart+ ")) / "+
				           "(ANY_TO_REAL({p "+posSourceTargetEnd.Position.ToString()+ "}("+_targetEnd+ 
				           ") - {p "+posSourceTargetStart.Position.ToString()+"}("+_targetStart+")) / ({p "+
				           posSourceBaseEnd.Position.ToString()+ "}("+_baseEnd+ ") - {p "+posSourceBaseStart.Position.ToString()+"}("+_baseStart+"))) "+
				           " + {p "+posSourceBaseStart.Position.ToString()+"}("+_baseStart+")";
			} else {
				// Form (y - (TS - BS)) / ((TE - TS) / (BE - BS)). With base 0..100 and target
				// 4..20, y = 12 gives 8 / 0.16 = 50.
				stResult = "(" + stVariable+ " - ({p "+posSourceTargetStart.Position.ToString()+"}("+_targetStart+") - {p "+posSourceBaseStart.Position.ToString()+"}("+_baseStart+"))) / "+
				           "(ANY_TO_REAL({p "+posSourceTargetEnd.Position.ToString()+ "}("+_targetEnd+ ") - {p "
				           +posSourceTargetStart.Position.ToString()+"}("+_targetStart+")) / ({p "+
				           posSourceBaseEnd.Position.ToString()+ "}("+_baseEnd+ ") - {p "+posSourceBaseStart.Position.ToString()+"}("+_baseStart+"))) ";
			}
			return stResult;
		}

		/// <summary>
		/// Get the type object setting values as list.
		/// </summary>
		/// <returns>Array list of values</returns>
		public List<string> GetTypeSetting() {
			// Fixed order: base start, base end, target start, target end. UpdateTypeSetting reads
			// the same order.
			return new List<string>(){_baseStart, _baseEnd, _targetStart, _targetEnd};
		}

		/// <summary>
		/// Update type setting values.
		/// </summary>
		/// <param name="lstUpdatedValues">The updated settings as list.</param>
		public void UpdateTypeSetting(List<string> lstUpdatedValues) {
			// A list of any other length is ignored, and all four values stay as they were.
			if(lstUpdatedValues.Count == 4){
				_baseStart		= lstUpdatedValues[0];
				_baseEnd		= lstUpdatedValues[1];
				_targetStart	= lstUpdatedValues[2];
				_targetEnd		= lstUpdatedValues[3];
			}
		}
		#endregion

		#region IConversionTypeUsesErrorPosition Members
		/// <summary>
		/// Get a position as string based on a specific Id.
		/// </summary>
		/// <param name="iPosition">The position integer.</param>
		/// <returns>The postion as string or empty.</returns>
		public string GetPositionText(int iPosition) {
			// Only the forward positions 1 to 4 have a name. Reverse positions and unknown ids
			// give an empty string.
			if(iPosition == _baseStartPos){
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.BaseStartValue;
			}
			else if(iPosition == _baseEndPos) {
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.BaseEndValue;
			}
			else if(iPosition == _targetStartPos) {
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.TargetStartValue;
			}
			else if (iPosition == _targetEndPos) {
				return global::PELTELOR.ElreVia.UnitConversionEditor.Strings.TargetEndValue;
			}
			return string.Empty;
		}

		/// <summary>
		/// Get the actual entry value based in iPosition.
		/// </summary>
		/// <param name="iPosition">The position integer.</param>
		/// <param name="nLength">The length of the returning string.</param>
		/// <param name="bWord">Return a compact string.</param>
		/// <returns>The string value or empty.</returns>
		public string GetContentString(int iPosition, int nLength, bool bWord) {
			// Forward and reverse positions of the same bound return the same text, since both
			// expressions are built from the same four values.
			if(iPosition == _baseStartPos || iPosition == _baseStartPosRev){
				return _baseStart;
			}
            else if(iPosition == _baseEndPos || iPosition == _baseEndPosRev) {
				return _baseEnd;
			}
            else if(iPosition == _targetStartPos || iPosition == _targetStartPosRev) {
				return _targetStart;
			}
            else if(iPosition == _targetEndPos || iPosition == _targetEndPosRev) {
				return _targetEnd;
			}
			return string.Empty;
		}

		/// <summary>
		/// Select the entry of a member expression.
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <param name="iPosition">The position integer.</param>
		public void Select(Control control, int iPosition) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion

			TypeBaseAndTargetRangeControl ctrl = (TypeBaseAndTargetRangeControl)control;
			// Only forward positions move the focus; any other id does nothing.
			if (iPosition == _baseStartPos) {
				ctrl.SetFocusToBaseStart();
			} else if(iPosition == _baseEndPos) {
				ctrl.SetFocusToBaseEnd();
			} else if(iPosition == _targetStartPos) {
				ctrl.SetFocusToTargetStart();
			} else if(iPosition == _targetEndPos) {
				ctrl.SetFocusToTargetEnd();
			}
		}

		/// <summary>
		/// Query up which position the focus of the caret is.
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <returns>Id of the text box with focus or -1</returns>
		public int GetSelection(Control control) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion
			return ((TypeBaseAndTargetRangeControl)control).GetSelection();
		}

		/// <summary>
		/// Select the text in the appropriate textbox with an offset and length (selection).
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <param name="iPosition">The position integer.</param>
		/// <param name="nPositionOffset">The offset.</param>
		/// <param name="nLength">The length.</param>
		public void Select2(Control control, int iPosition, long nPositionOffset, int nLength) {
			#region parameter check
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is TypeBaseAndTargetRangeControl))
				throw new ArgumentException("control");
			#endregion

			TypeBaseAndTargetRangeControl ctrl = (TypeBaseAndTargetRangeControl)control;
			if (iPosition == _baseStartPos) {
				ctrl.SetFocusToBaseStart();
				// The offset is narrowed from long to int before selecting.
				ctrl.SelectBaseStart((int)nPositionOffset, nLength);
			} else if(iPosition == _baseEndPos) {
				ctrl.SetFocusToBaseEnd();
				ctrl.SelectBaseEnd((int)nPositionOffset, nLength);
			} else if(iPosition == _targetStartPos) {
				ctrl.SetFocusToTargetStart();
				ctrl.SelectTargetStart((int)nPositionOffset, nLength);
			} else if(iPosition == _targetEndPos) {
				ctrl.SetFocusToTargetEnd();
				ctrl.SelectTargetEnd((int)nPositionOffset, nLength);
			}
		}

		#endregion

		#region IConversionTypeReplacer Members
		/// <summary>
		/// Replace the string representation with the iPosition, at offset nPositionOffset and nLength by stReplacement.
		/// Fire an event to update the UI.
		/// </summary>
		/// <param name="iPosition">The position integer.</param>
		/// <param name="nPositionOffset">The offset within the entry.</param>
		/// <param name="nLength">The length.</param>
		/// <param name="stReplacement">The replacement string.</param>
		/// <returns>Type IConversionType interface.</returns>
		public IConversionType Replace(int iPosition, short nPositionOffset, int nLength, string stReplacement) {
			// The edit goes into a clone, and this instance keeps its values. Remove throws
			// ArgumentOutOfRangeException when offset plus length runs past the entry, e.g. offset
			// 2, length 3 on "100". An unknown position returns an unchanged clone.
			TypeBaseAndTargetRangeObject newObject = (TypeBaseAndTargetRangeObject)this.Clone();
			if(iPosition == _baseStartPos){
				string baseStart = BaseStart;
				baseStart = baseStart.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
				newObject.BaseStart = baseStart;
			} else if (iPosition == _baseEndPos) {
				string baseEnd = BaseEnd;
				baseEnd = baseEnd.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
				newObject.BaseEnd = baseEnd;
			} else if (iPosition == _targetStartPos) {
				string targetStart = TargetStart;
				targetStart = targetStart.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
				newObject.TargetStart = targetStart;
			} else if (iPosition == _targetEndPos) {
				string targetEnd = TargetEnd;
				targetEnd = targetEnd.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
				newObject.TargetEnd = targetEnd;
			}
			return newObject;
		}
		
		/// <summary>
		/// Replace the string representation with the iPosition, at offset nPositionOffset and nLength by stReplacement
		/// without firing an event to update the UI.
		/// </summary>
		/// <param name="iPosition">The position integer.</param>
		/// <param name="nPositionOffset">The offset within the entry.</param>
		/// <param name="nLength">The length.</param>
		/// <param name="stReplacement">The replacement string.</param>
		/// <returns>Type IConversionType interface.</returns>
		public IConversionType ReplaceInGenCode(int iPosition, short nPositionOffset, int nLength, string stReplacement) {
			// Acts on reverse positions 5 to 8 only, whose offsets count in the bracketed form the
			// reverse expression gives. A range that doesn't fit the entry leaves it unchanged.
			TypeBaseAndTargetRangeObject newObject = (TypeBaseAndTargetRangeObject)this.Clone();
			try{
                if(iPosition == _baseStartPosRev){
                    string baseStart = BaseStart;
                    baseStart = Utilities.ReplaceConsideringBrackets(baseStart, iPosition, nPositionOffset, nLength, stReplacement);
                    newObject.BaseStart = baseStart;
                } else if (iPosition == _baseEndPosRev) {
                    string baseEnd = BaseEnd;
                    baseEnd = Utilities.ReplaceConsideringBrackets(baseEnd, iPosition, nPositionOffset, nLength, stReplacement);
                    newObject.BaseEnd = baseEnd;
                } else if (iPosition == _targetStartPosRev) {
                    string targetStart = TargetStart;
                    targetStart = Utilities.ReplaceConsideringBrackets(targetStart, iPosition, nPositionOffset, nLength, stReplacement);
                    newObject.TargetStart = targetStart;
                } else if (iPosition == _targetEndPosRev) {
                    string targetEnd = TargetEnd;
                    targetEnd = Utilities.ReplaceConsideringBrackets(targetEnd, iPosition, nPositionOffset, nLength, stReplacement);
                    newObject.TargetEnd = targetEnd;
                }
			}
			catch{}
			return newObject;
		}
		#endregion

		#region IConversionTypeUsesErrorPosition2 Members
		/// <summary>
		/// Get the full selection position.
		/// </summary>
		/// <param name="control">The user control.</param>
		/// <param name="nLength">Out: The length.</param>
		/// <param name="convPos">The positon object.</param>
		/// <returns>Combined position of ConversionType and ErrorPosition.</returns>
		public long GetSelection2(Control control, out int nLength, IUnitConversionSourcePosition convPos) {
			nLength = 0;
			// Returns -1 instead of throwing for a missing or foreign control, unlike the other
			// methods that take a control.
			if (control == null)
				return -1;
			if (!(control is TypeBaseAndTargetRangeControl))
				return -1;
			int nOffset = 0;
            // convPos is marked as a conversion-type position before probing, so it stays marked
            // even when -1 is returned.
            convPos.ConversionType = true;
            TypeBaseAndTargetRangeControl ctrl = (TypeBaseAndTargetRangeControl)control;
			// Fields are probed in the order base start, base end, target start, target end. The
			// first one whose offset isn't -1 sets InfoEntry, and nLength comes from that probe.
			ctrl.GetBaseStartPositionOffset(out nLength, out nOffset);
			if (nOffset != -1) {
                convPos.InfoEntry = _baseStartPos;
			}
			if (nOffset == -1) {
				ctrl.GetBaseEndPositionOffset(out nLength, out nOffset);
				if (nOffset != -1) {
					convPos.InfoEntry = _baseEndPos;
				}
			}
			if (nOffset == -1) {
				ctrl.GetTargetStartPositionOffset(out nLength, out nOffset);
				if (nOffset != -1) {
					convPos.InfoEntry = _targetStartPos;
				}
			}
			if (nOffset == -1) {
				ctrl.GetTargetEndPositionOffset(out nLength, out nOffset);
				if (nOffset != -1) {
					convPos.InfoEntry = _targetEndPos;
				}
			}
			if (nOffset == -1)
				return -1;
			// The offset is narrowed to short before it is combined with the position.
			return global::PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(convPos.Position, (short)nOffset);
		}
		#endregion

		#region private methods
        /// <summary>
        /// Check if all values are empty.
        /// </summary>
        /// <returns>true: yes, false: no</returns> 
        private bool AllValuesAreEmpty() {
            // null counts as empty, the same as "".
            if(string.IsNullOrEmpty(_baseStart) && string.IsNullOrEmpty(_baseEnd) && string.IsNullOrEmpty(_targetStart) && string.IsNullOrEmpty(_targetEnd)){
                return true;
            }
            return false;
        }
        
		/// <summary>
		/// Check if one value is empty.
		/// </summary>
		/// <param name="iPos">Out: The position of empty value.</param>
		/// <returns>true: yes, false: no</returns>
		private bool OneValueIsEmpty(out int iPos) {
			iPos = 0;
			// Checked in a fixed order, so only the first empty bound is reported. iPos stays 0
			// when none is empty.
			if(string.IsNullOrEmpty(_baseStart)){
				iPos = TypeBaseAndTargetRangeObject._baseStartPos;
				return true;
			}
			else if(string.IsNullOrEmpty(_baseEnd)){
				iPos = TypeBaseAndTargetRangeObject._baseEndPos;
				return true;
			}
			else if(string.IsNullOrEmpty(_targetStart)){
				iPos = TypeBaseAndTargetRangeObject._targetStartPos;
				return true;
			}
			else if(string.IsNullOrEmpty(_targetEnd)){
				iPos = TypeBaseAndTargetRangeObject._targetEndPos;
				return true;
			}
			return false;
		}
		#endregion
	}
	#endregion
}
