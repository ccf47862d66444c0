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

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
    /// <summary>
    /// Definition of factory type, that can create the <c>TypeOnlyFactorObject</c>
    /// </summary>
    [TypeGuid("{82104351-B081-4D9F-B695-7D634FD0F70F}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class TypeOnlyFactorFactory : IConversionTypeFactory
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
                // TypeOffsetAndFactorFactory uses 30.
                return 20;
                }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value></value>
        public string Name
        {
            get { return Strings.OnlyFactor; }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>The small icon.</value>
        public Icon SmallIcon
        {
            get 
                { 
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.Scaling.ico");
                }
        }

        /// <summary>
        /// Creates the conversion type object.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public IConversionType CreateConversionType()
        {
            return new TypeOnlyFactorObject();
        }

        #endregion

    }

    /// <summary>
    /// Implementation of Conversion type, that enable the user to specify the factor: 
    /// INPUT -> (INPUT * factor)
    /// </summary>
    [TypeGuid("{82B43B9B-8B18-4AB5-8CD7-D4A652C2B833}")]
    [StorageVersion("3.5.4.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]    
    public class TypeOnlyFactorObject : GenericObject2, IConversionType, IConversionTypeGeneratesSTCode,
        IConversionTypeUsesErrorPosition, IConversionTypeUsesErrorPosition2, IConversionTypeReplacer
    {
        /// <summary>
        /// Position 1 tags the factor in the forward expression, and 2 tags it in the revert
        /// expression. These numbers apply to this type only; in TypeOffsetAndFactorObject, 2 is
        /// the offset.
        /// </summary>
        private static readonly int _FactorPos = 1;

        private static readonly int _FactorRevertPos = 2;

        /// <summary>
        /// Storage for Factor.
        /// </summary>
        [DefaultSerialization("Factor")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.5.4.0")]
        private string _factor = "1";

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeOnlyFactorObject"/> class.
		/// </summary>
		public TypeOnlyFactorObject()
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
                // The value is not validated. It goes verbatim into the generated code.
                _factor = value;
            }
        }
        #endregion        
        #region methods

        /// <summary>
        /// creates an TypeOnlyFactor control.
        /// </summary>
        /// <param name="Hosteditor">The Hosteditor.</param>
        /// <returns></returns>
        public Control CreateControl(IConversionTypeControlHost Hosteditor)
        {
            return new TypeOnlyFactorControl(Hosteditor);
        }

        /// <summary>
        /// Returns a description of the type including the factor
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "interface does not allow Uri")]
        public string TypeSettingsInfo()
        {
            string sInfo = string.Empty;

            // Example: "2" gives "* 2". An empty factor gives an empty string.
            if (!string.IsNullOrEmpty(_factor))
            {
                sInfo = string.Format("* {0}", _factor);
            }
            return sInfo;
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <value>The type name.</value>
        public string Name
        {
            get 
            { 
                return Strings.OnlyFactor; 
            }
        }

        /// <summary>
        /// creates an 16x16 icon for this type
        /// </summary>
        public Icon SmallIcon
        {
            get 
                { 
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.Scaling.ico");
                }
        }
        #region Serialization

        /// <summary>
        /// Stores the content of the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        public void Save(Control control)
        {
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOnlyFactorControl currentControl = (TypeOnlyFactorControl)control;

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

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOnlyFactorControl currentControl = (TypeOnlyFactorControl)control;

            // InitializeIntellisense attaches the text-changed handler. The text assignment below
            // therefore has to run with DuringLoad set, or it would be recorded as a user edit.
            currentControl.InitializeIntellisense(nProjectHandle, gdOwningObject);

            currentControl.DuringLoad = true;

            // If the conversion holds another type, this object keeps its own factor and shows it.
            if (conversion.ConversionType is TypeOnlyFactorObject)
            {
                TypeOnlyFactorObject template = conversion.ConversionType as TypeOnlyFactorObject;

                this._factor = template._factor;
            }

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
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOnlyFactorControl currentControl = (TypeOnlyFactorControl)control;

            currentControl.DuringLoad = true;

            if (typeValues is TypeOnlyFactorObject)
            {
                TypeOnlyFactorObject template = typeValues as TypeOnlyFactorObject;

                this._factor = template._factor;
            }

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
        public string GetConversionExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, 
            out IMessage message, out List<string> lstVariableForAssignment)
        {
            message = null;
            lstVariableForAssignment = null;

            //factor
            IUnitConversionSourcePosition factorSourcePosition = APEnvironment.CreateUnitConversionPosition();
            factorSourcePosition.SetConversionTypePos(conversion.ConversionId, _FactorPos);

            // Example: stVariable "x" with factor "2.5" gives "x * {p P}(2.5)", and the list holds
            // just the factor. The default "1" gives x * 1.
            if (!string.IsNullOrEmpty(_factor))
            {
                lstVariableForAssignment = new List<string>();
                lstVariableForAssignment.Add(_factor);

                return stVariable + " * {p " + factorSourcePosition.Position.ToString() + "}(" + _factor.ToString() + ")";
            }

            //message
            message = new UnitConversionMessage(Strings.message_factor, 
                Severity.Warning, 
                ObjGuid, nProjectHandle, 
                factorSourcePosition.Position);

            // An empty factor leaves the variable unchanged and lstVariableForAssignment null. A
            // warning is set at the factor position.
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
            // If the factor is empty, the variable is returned as is without a message. The
            // position object is only created when it is needed.
            if (!string.IsNullOrEmpty(_factor))
            {
                //factor
                IUnitConversionSourcePosition factorSourcePosition = APEnvironment.CreateUnitConversionPosition();
                factorSourcePosition.SetConversionTypePos(conversion.ConversionId, _FactorRevertPos);

                // With GE_V35_13 the factor is wrapped in parentheses, so y / (a+b) stays grouped.
                // ReplaceInGenCode chooses its replace method under the same condition.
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

        #region Type settings

        /// <summary>
        /// Gets type settings as string array. The first entry contains the source string. The further entries are
        /// the names of param edit fields (e.g. 'Number of Bits'). And the last are the corresponding contents.
        /// </summary>
        /// <returns>The type settings of this conversion type. Never null.</returns>
        public List<string> GetTypeSetting()
        {
            return new List<string>() { _factor };
        }

        /// <summary>
        /// Updates the content of the conversion type. The order of the entry's must be the same as in the method
        /// GetTypeSetting everything else will lead to unpredicable results.
        /// </summary>
        /// <param name="lstUpdatedValues">The list with the parameter values.</param>        
        public void UpdateTypeSetting(List<string> lstUpdatedValues)
        {
            // A list with any count other than 1 is ignored.
            if (lstUpdatedValues.Count == 1)
            {
                _factor = lstUpdatedValues[0];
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
            if (iPosition == _FactorPos)
            {
                return Strings.Factor;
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
            // nLength and bWord are not used. Both the forward and the revert position return the
            // stored factor.
            if ((iPosition == _FactorPos)
                  || (iPosition == _FactorRevertPos))
            {
                return _factor;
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

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            // The control ignores the position passed in and always focuses the factor field.
            if (iPosition == _FactorPos)
            {
                ((TypeOnlyFactorControl)control).SetFocusToPosition(iPosition);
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

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            return ((TypeOnlyFactorControl)control).GetSelection();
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

            if (!(control is TypeOnlyFactorControl))
            {
                throw new ArgumentException("control");
            }

            TypeOnlyFactorControl typeControl
                = (TypeOnlyFactorControl)control;

            if (iPosition == _FactorPos)
            {
                typeControl.SetFocusToPosition(iPosition);
                typeControl.SelectFactor((int)nPositionOffset, nLength);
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
            // There is no position check here, unlike ReplaceInGenCode. Every call returns a clone
            // with a rewritten factor, and this instance stays unchanged.
            TypeOnlyFactorObject clone = (TypeOnlyFactorObject)Clone();
            clone.Factor = Utilities.Replace(Factor, iPosition, nPositionOffset, nLength, stReplacement);
            return clone;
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
            // Only the revert position is handled here. Any other position returns this instance
            // unchanged.
            if (iPosition == _FactorRevertPos)
            {
                TypeOnlyFactorObject clone = (TypeOnlyFactorObject)Clone();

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
            // -1 with nLength 0 means no usable selection, or a missing or foreign control.
            nLength = 0;
            if (null == control)
            {
                return -1L;
            }

            if (!(control is TypeOnlyFactorControl))
            {
                return -1L;
            }

            int nOffset = 0;

            TypeOnlyFactorControl typeControl = (TypeOnlyFactorControl)control;
            typeControl.GetFactorPositionOffset(out nLength, out nOffset);

            if (nOffset == -1)
            {
                return -1L;
            }

            // Unlike TypeOffsetAndFactorObject, convPos is marked only after a selection has been
            // found.
            convPos.ConversionType = true;
            convPos.InfoEntry = _FactorPos;

            // nOffset is narrowed to short, so offsets above 32767 do not survive.
            return PositionHelper.CombinePosition(convPos.Position, (short)nOffset);
        }
		#endregion

        #endregion
	}
}
