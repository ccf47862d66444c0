using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UnitConversionEditor.Common;
using ObjectLocalizer = System.Resources.ResourceManager;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
	/// <summary>
	/// Definition of factory type, that can create the <c>TypeOffsetAndFactorObject</c>
	/// </summary>
	[TypeGuid("{5E5CCBE6-FCC9-45B8-A3B8-292606D1AB3D}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class TypeOffsetAndFactorFactory : IConversionTypeFactory
	{
		#region IConversionTypeFactory Members

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get 
                {  
                // TypeOnlyFactorFactory uses 20.
                return 30;
                }
		}
		
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value></value>
		public string Name
		{
			get 
                { 
                return Strings.OffsetAndFactor; 
                }
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get 
				{ 
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.OffsetAndFactor.ico");
				}
		}

		/// <summary>
		/// Creates the conversion type object.
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public IConversionType CreateConversionType()
		{
			return new TypeOffsetAndFactorObject();
		}

		#endregion

	}

	/// <summary>
    /// Implementation of Conversion type, that enable the user to specify the offset and the factor: 
	/// INPUT -> (INPUT * factor) + offset
	/// </summary>
	[TypeGuid("{0D133102-249D-474D-B62C-D96688507825}")]
    [StorageVersion("3.5.4.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]    
	public class TypeOffsetAndFactorObject : GenericObject2, IConversionType, IConversionTypeGeneratesSTCode, 
        IConversionTypeUsesErrorPosition, IConversionTypeUsesErrorPosition2, IConversionTypeReplacer, IImportV2TypeSettings
    {
        /// <summary>
        /// Positions 1 and 2 tag the factor and offset inside the forward expression, and 3 and 4
        /// tag the same two values inside the revert expression. GetContentString maps both pairs
        /// to the same field. GetPositionText, Select, Select2 and Replace act only on 1 and 2, and
        /// ReplaceInGenCode acts only on 3 and 4. Changing a number changes the positions that
        /// GetConversionExpression and GetRevertExpression embed in the code they produce.
        /// </summary>
        internal static readonly int _FactorPos = 1;

        internal static readonly int _OffsetPos = 2;

        private static readonly int _FactorRevertPos = 3;

        private static readonly int _OffsetRevertPos = 4;

        /// <summary>
        /// Storage for Offset.
        /// </summary>
        [DefaultSerialization("Offset")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.5.4.0")]
        private string _offset = "0";

        /// <summary>
        /// Storage for Factor.
        /// </summary>
        [DefaultSerialization("Factor")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.5.4.0")]
        private string _factor = "1";

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeOffsetAndFactorObject"/> class.
		/// </summary>
		public TypeOffsetAndFactorObject()
		{
		}
		#endregion

        #region properties

        /// <summary>
        /// Gets or sets the factor.
        /// </summary>
        /// <value>The factor.</value>
        public string Factor
        {
            get
            {
                return _factor;
            }
            set
            {
                // No validation is done here. Any text, including null, is stored and later
                // inserted into the generated code.
                _factor = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public string Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Sets the factor value.
        /// </summary>
        /// <param name="factor">The factor.</param>
        public void SetFactorValue(string factor)
        {
            _factor = factor;
        }

        /// <summary>
        /// Sets the offset value.
        /// </summary>
        /// <param name="offset">The offset.</param>
        public void SetOffsetValue(string offset)
        {
            _offset = offset;
        }

        /// <summary>
        /// creates an TypeOffsetAndFactor control.
        /// </summary>
        /// <param name="Hosteditor">The Hosteditor.</param>
        /// <returns></returns>
        public Control CreateControl(IConversionTypeControlHost Hosteditor)
        {
            return new TypeOffsetAndFactorControl(Hosteditor);
        }        

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <value>The type name.</value>
        public string Name
        {
            get 
            { 
                return Strings.OffsetAndFactor; 
            }
        }

        /// <summary>
        /// creates an 16x16 icon for this type
        /// </summary>
        public Icon SmallIcon
        {
            get 
                { 
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.OffsetAndFactor.ico");
                }
        }

        /// <summary>
        /// Returns a description of the type including the offset and factor
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "interface does not allow Uri")]
        public string TypeSettingsInfo()
        {
            string sInfo = string.Empty;


            // Example: factor "2" and offset "5" give "* 2 + 5". If both are empty, the result is
            // an empty string.
            if (!string.IsNullOrEmpty(_offset) && !string.IsNullOrEmpty(_factor))
            {
                sInfo = string.Format("* {0} + {1}", _factor, _offset);
            }
            else if (!string.IsNullOrEmpty(_offset))
            {
                sInfo = string.Format("+ {0}", _offset);
            }
            else if (!string.IsNullOrEmpty(_factor))
            {
                sInfo = string.Format("* {0}", _factor);
            }
            return sInfo;
        }

        #region Serialization
		/// <summary>
		/// Stores the content of the specified control.
		/// </summary>
		/// <param name="control">The control.</param>
		public void Save(Control control)
		{
			if(null == control)
			{
				throw new ArgumentNullException("control");
			}

			// Save, Load, Update, Select and the other control methods accept only the panel
			// created by CreateControl. Any other control type throws ArgumentException.
			if(!(control is TypeOffsetAndFactorControl))
			{
                throw new ArgumentException("control");
			}

			TypeOffsetAndFactorControl currentControl = (TypeOffsetAndFactorControl)control;

			_offset = currentControl.Offset;
			_factor = currentControl.Factor;
        }
        #endregion

        #region Conversion

        /// <summary>
		/// Loads the content of the control.
		/// </summary>
		/// <param name="control">The control.</param>
        /// <param name="conversion"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdOwningObject"></param>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IUnitConversionBase conversion)
		{
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOffsetAndFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOffsetAndFactorControl currentControl = (TypeOffsetAndFactorControl)control;

            // DuringLoad is raised around the text assignments below, so that loading the values
            // is not treated as a user edit.
            currentControl.InitializeIntellisense(nProjectHandle, gdOwningObject);
            
			currentControl.DuringLoad = true;

            // If the conversion currently holds another conversion type, this object's own values
            // are kept and shown instead.
            if (conversion.ConversionType is TypeOffsetAndFactorObject)
            {
                TypeOffsetAndFactorObject template = conversion.ConversionType as TypeOffsetAndFactorObject;

                this._offset = template._offset;
                this._factor = template._factor;
            }

			currentControl.Offset = _offset;
			currentControl.Factor = _factor;

			currentControl.DuringLoad = false;
		}

		/// <summary>
		/// Update the control with the contents of the specific conversion type.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="typeValues">The type values.</param>
		public void Update(Control control, IConversionType typeValues)
		{
			if(null == control)
			{
				throw new ArgumentNullException("control");
			}

			if(!(control is TypeOffsetAndFactorControl))
			{
                throw new ArgumentException("control");
			}

			TypeOffsetAndFactorControl currentControl = (TypeOffsetAndFactorControl)control;

			currentControl.DuringLoad = true;

            if (typeValues is TypeOffsetAndFactorObject)
            {
                TypeOffsetAndFactorObject template = typeValues as TypeOffsetAndFactorObject;

                this._offset = template._offset;
                this._factor = template._factor;
            }

			currentControl.Offset = _offset;
			currentControl.Factor = _factor;

			currentControl.DuringLoad = false;
		}

		/// <summary>
		/// Gets the conversion expression.
		/// </summary>
        /// <param name="message">The message is initialized in the implementations</param>
        /// <param name="lstVariableForAssignment">The list of variables, is initialized in the implementations, 
        /// that have to be assigned to use while generating correct ST code for the constant parameter</param>
		/// <param name="stVariable">The st variable.</param>
		/// <param name="conversion">The conversion.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="ObjGuid"></param>
		/// <returns></returns>
		public string GetConversionExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle,
            Guid ObjGuid, out IMessage message, out List<string> lstVariableForAssignment)
		{
            // Both outs start as null, so every return path hands back defined values.
            message = null;
            lstVariableForAssignment = null;

            //offset
            IUnitConversionSourcePosition offsetSourcePosition = APEnvironment.CreateUnitConversionPosition();
            // Each Position is built from the conversion id plus the field number. It is written
            // as a {p N} marker directly in front of the value it tags. That is how a position
            // found in the generated text can be traced back to the factor or offset field.
            offsetSourcePosition.SetConversionTypePos(conversion.ConversionId, _OffsetPos);

            //factor
            IUnitConversionSourcePosition factorSourcePosition = APEnvironment.CreateUnitConversionPosition();
            factorSourcePosition.SetConversionTypePos(conversion.ConversionId, _FactorPos);
			
            // Example with stVariable "x", factor "2" and offset "5": the result is "(x * {p
            // F}(2)) + {p O}(5)", where F and O are the two Position values. Wrapping each value
            // in its own parentheses keeps a compound entry such as a+b together. The defaults "1"
            // and "0" give (x * 1) + 0, so a new object leaves the value unchanged.
            if (!string.IsNullOrEmpty(_offset) && !string.IsNullOrEmpty(_factor))
            {
                // The list holds the values in the order offset, factor. This differs from the
                // factor, offset order used by GetTypeSetting.
                lstVariableForAssignment = new List<string>();
                lstVariableForAssignment.Add(_offset);
                lstVariableForAssignment.Add(_factor);

                return "(" + stVariable + 
                    " * {p " + factorSourcePosition.Position.ToString() + "}(" + _factor.ToString() + "))" +
				 	" + {p " + offsetSourcePosition.Position.ToString() + "}(" + _offset.ToString() + ")";
            }
            else if (!string.IsNullOrEmpty(_offset) && string.IsNullOrEmpty(_factor))
            {
                lstVariableForAssignment = new List<string>();
                lstVariableForAssignment.Add(_offset);

                string code = stVariable + " + {p " + offsetSourcePosition.Position.ToString() + "}(" + _offset.ToString() + ")";

                //message
                message = new UnitConversionMessage(Strings.message_offsetAndFactor,
                                    Severity.Warning,
                                    ObjGuid, nProjectHandle,
                                    offsetSourcePosition.Position);

                return code;
            }
            else if (!string.IsNullOrEmpty(_factor) && string.IsNullOrEmpty(_offset))
            {
                lstVariableForAssignment = new List<string>();
                lstVariableForAssignment.Add(_factor);

                string code = stVariable + " * {p " + factorSourcePosition.Position.ToString() + "}(" + _factor.ToString() + ")";

                //message
                message = new UnitConversionMessage(Strings.message_offsetAndFactor, 
                                    Severity.Warning, 
                                    ObjGuid, nProjectHandle,
                                    factorSourcePosition.Position);

                return code;
            }

			//message
			message = new UnitConversionMessage(Strings.message_offsetAndFactor,
                Severity.Warning, 
                ObjGuid, nProjectHandle,
                factorSourcePosition.Position);

            // If both values are empty, the variable passes through unchanged and
            // lstVariableForAssignment stays null. The warning then points at the factor position.
            return stVariable;			
        }

        /// <summary>
        /// Gets the revert expression.
        /// </summary>
        /// <param name="message">The message is initialized in the implementations</param>
        /// <param name="stVariable">The st variable.</param>
        /// <param name="conversion">The conversion.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="ObjGuid"></param>
        /// <returns></returns>
        public string GetRevertExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message)
        {
            message = null;

            //offset
            IUnitConversionSourcePosition offsetSourcePosition = APEnvironment.CreateUnitConversionPosition();
            // The revert expression uses positions 3 and 4, distinct from the forward ones. This
            // lets a hit in generated code be told apart from a hit in the forward expression.
            offsetSourcePosition.SetConversionTypePos(conversion.ConversionId, _OffsetRevertPos);

            //factor
            IUnitConversionSourcePosition factorSourcePosition = APEnvironment.CreateUnitConversionPosition();
            factorSourcePosition.SetConversionTypePos(conversion.ConversionId, _FactorRevertPos);

            // This is the inverse of the forward expression: (y - offset) / factor. With factor 2
            // and offset 5, the input 3 converts to 3*2+5 = 11, and 11 reverts to (11-5)/2 = 3.
            // Unlike GetConversionExpression, no path here sets a warning message.
            if (!string.IsNullOrEmpty(_offset) && !string.IsNullOrEmpty(_factor))
            {
                // With GE_V35_13 the values are wrapped in parentheses, so a factor a+b gives y /
                // (a+b). The other branch inserts the text as it is. ReplaceInGenCode uses the
                // same condition to choose between its two replace methods, so both places must
                // change together.
                if (CompilerVersions.GE_V35_13)
                {
                    return "(" + stVariable + 
                        " - {p " + offsetSourcePosition.Position.ToString() + "}(" + _offset.ToString() + "))" +
                        " / {p " + factorSourcePosition.Position.ToString() + "}(" + _factor.ToString() + ")";
                }
                else
                {
                    return "(" + stVariable +
                        " - {p " + offsetSourcePosition.Position.ToString() + "}" + _offset.ToString() + ") / {p " + factorSourcePosition.Position.ToString() + "}" + _factor.ToString();
                }
            }
            else if (!string.IsNullOrEmpty(_offset))
            {
                if (CompilerVersions.GE_V35_13)
                {
                    return stVariable + " - {p " + offsetSourcePosition.Position.ToString() + "}(" + _offset.ToString() + ")";
                }
                else
                {
                    return stVariable + " - {p " + offsetSourcePosition.Position.ToString() + "}" + _offset.ToString();
                }
            }
            else if (!string.IsNullOrEmpty(_factor))
            {
                if (CompilerVersions.GE_V35_13)
                {
                    return stVariable + " / {p " + factorSourcePosition.Position.ToString() + "}(" + _factor.ToString() + ")";
                }
                else
                {
                    return stVariable + " / {p " + factorSourcePosition.Position.ToString() + "}" + _factor.ToString();
                }
            }
            return stVariable;
        }
        #endregion

        #region IImportV2TypeSettings Members

        /// <summary>
        /// Gets type settings as string array. The first entry contains the source string. The further entries are
        /// the names of param edit fields (e.g. 'Number of Bits'). And the last are the corresponding contents.
        /// </summary>
        /// <returns>The type settings of this conversion type. Never null.</returns>
        public List<string> GetTypeSetting()
        {
            // Entry order is factor, then offset. UpdateTypeSetting reads the entries back in this
            // order.
            return new List<string>() { _factor, _offset };
        }

        /// <summary>
        /// Updates the content of the conversion type. The order of the entry's must be the same as in the method
        /// GetTypeSetting everything else will lead to unpredicable results.
        /// </summary>
        /// <param name="lstUpdatedValues">The list with the parameter values.</param>        
        public void UpdateTypeSetting(List<string> lstUpdatedValues)
        {
            // A list with any count other than 2 is ignored, and the current values stay as they
            // are.
            if (lstUpdatedValues.Count == 2)
            {
                _factor = lstUpdatedValues[0];
                _offset = lstUpdatedValues[1];
            }
        }

        #endregion

        #region IConversionTypeReplacer Members
        /// <summary>
        /// Gets the positions text.
        /// </summary>
        /// <param name="iPosition"></param>
        /// <returns></returns>
        public string GetPositionText(int iPosition)
        {
            // Revert positions 3 and 4 have no label and yield an empty string.
            if (iPosition == _FactorPos)
            {
                return Strings.Factor;
            }
            else if (iPosition == _OffsetPos)
            {
                return Strings.Offset;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the content string.
        /// </summary>
        /// <param name="iPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="bWord"></param>
        /// <returns></returns>
        public string GetContentString(int iPosition, int nLength, bool bWord)
        {
            // nLength and bWord are not used. A forward position and its revert counterpart return
            // the same stored text.
            if ((iPosition == _FactorPos)
                || (iPosition == _FactorRevertPos))
            {
                return _factor;
            }
            else if ((iPosition == _OffsetPos)
                || (iPosition == _OffsetRevertPos))
            {
                return _offset;
            }
            return string.Empty;
        }

        /// <summary>
        /// Selects the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="iPosition">The position.</param>
        public void Select(Control control, int iPosition)
        {
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOffsetAndFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOffsetAndFactorControl typeControl = (TypeOffsetAndFactorControl)control;

            if (iPosition == _FactorPos)
            {
                typeControl.SetFocusToFactor();
            }
            else if (iPosition == _OffsetPos)
            {
                typeControl.SetFocusToOffset();
            }
        }

        /// <summary>
        /// Gets the selection.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public int GetSelection(Control control)
        {
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOffsetAndFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOffsetAndFactorControl typeControl
                = (TypeOffsetAndFactorControl)control;

            return typeControl.GetSelection();
        }

        /// <summary>
        /// Selects the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="iPosition">The position.</param>
        /// <param name="nPositionOffset">The position offset.</param>
        /// <param name="nLength">Length of the n.</param>
        public void Select2(Control control, int iPosition, long nPositionOffset, int nLength)
        {
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOffsetAndFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOffsetAndFactorControl typeControl 
                = (TypeOffsetAndFactorControl)control;

            if (iPosition == _FactorPos)
            {
                typeControl.SetFocusToFactor();
                typeControl.SelectFactor((int)nPositionOffset, nLength);
            }
            else if (iPosition == _OffsetPos)
            {
                typeControl.SetFocusToOffset();
                typeControl.SelectOffset((int)nPositionOffset, nLength);
            }
        }

        /// <summary>
        /// Replaces the specified control.
        /// </summary>
        /// <param name="iPosition">The position.</param>
        /// <param name="nPositionOffset">The position offset.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="stReplacement">The string replacement.</param>
        /// <returns></returns>
        public IConversionType Replace(int iPosition, short nPositionOffset, int nLength, string stReplacement)
        {
            // Replace never modifies this instance. It returns an edited clone for positions 1 and
            // 2, and returns this for any other position.
            if (iPosition == _FactorPos)
            {
                TypeOffsetAndFactorObject clone = (TypeOffsetAndFactorObject)Clone();
                clone.Factor = Utilities.Replace(Factor, iPosition, nPositionOffset, nLength, stReplacement);
                return clone;
            }
            else if (iPosition == _OffsetPos)
            {
                TypeOffsetAndFactorObject clone = (TypeOffsetAndFactorObject)Clone();
                clone.Offset = Utilities.Replace(Offset, iPosition, nPositionOffset, nLength, stReplacement);
                return clone;
            }
            return this;
        }

        /// <summary>
        /// Replaces the in gen code.
        /// </summary>
        /// <param name="iPosition">The position.</param>
        /// <param name="nPositionOffset">The position offset.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="stReplacement">The string replacement.</param>
        /// <returns></returns>
        public IConversionType ReplaceInGenCode(int iPosition, short nPositionOffset, int nLength, string stReplacement)
        {
            // Only the revert positions are handled here. The bracket-aware replace is paired with
            // the parenthesized form that GetRevertExpression emits under the same GE_V35_13
            // condition. Any other position returns this instance unchanged.
            if (iPosition == _FactorRevertPos)
            {
                TypeOffsetAndFactorObject clone = (TypeOffsetAndFactorObject)Clone();

                if (CompilerVersions.GE_V35_13)
                {
                    clone.Factor = Utilities.ReplaceConsideringBrackets(Factor, iPosition, nPositionOffset, nLength, stReplacement);
                }
                else
                {
                    clone.Factor = Utilities.Replace(Factor, iPosition, nPositionOffset, nLength, stReplacement);
                }

                return clone;
            }
            else if (iPosition == _OffsetRevertPos)
            {
                TypeOffsetAndFactorObject clone = (TypeOffsetAndFactorObject)Clone();

                if (CompilerVersions.GE_V35_13)
                {
                    clone.Offset = Utilities.ReplaceConsideringBrackets(Offset, iPosition, nPositionOffset, nLength, stReplacement);
                }
                else
                {
                    clone.Offset = Utilities.Replace(Offset, iPosition, nPositionOffset, nLength, stReplacement);
                }

                return clone;
            }
            return this;
        }

        /// <summary>
        /// Gets the selection2.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="convPos">The conv pos.</param>
        /// <returns></returns>
        public long GetSelection2(Control control, out int nLength, IUnitConversionSourcePosition convPos)
        {
            // -1 with nLength 0 means no usable selection, and also a missing or foreign control.
            // This method does not throw for those cases.
            nLength = 0;
            if (null == control)
            {
                return -1L;
            }

            if (!(control is TypeOffsetAndFactorControl))
            {
                return -1L;
            }

            int nOffset = 0;
            // convPos is marked before the selection is checked, so it stays marked even when -1
            // is returned.
            convPos.ConversionType = true;

            TypeOffsetAndFactorControl typeControl = (TypeOffsetAndFactorControl)control;
            // The factor field is asked first. The offset field is asked only when the factor
            // reports -1, and InfoEntry records whichever field supplied the offset.
            typeControl.GetFactorPositionOffset(out nLength, out nOffset);
            if (nOffset != -1)
            {
                convPos.InfoEntry = _FactorPos;
            }

            if (nOffset == -1)
            {
                typeControl.GetOffsetPositionOffset(out nLength, out nOffset);
                if (nOffset != -1)
                {
                    convPos.InfoEntry = _OffsetPos;
                }
            }

            if (nOffset == -1)
            {
                return -1L;
            }


            // nOffset is narrowed to short, so offsets above 32767 do not survive.
            return PositionHelper.CombinePosition(convPos.Position, (short)nOffset);
        }
		#endregion

        #endregion

	}
}
