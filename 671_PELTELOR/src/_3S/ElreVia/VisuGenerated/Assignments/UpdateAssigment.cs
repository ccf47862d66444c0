using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using VisuUtilities;
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuGenerated.Online;
using ElementErrorCodes = PELTELOR.ElreVia.VisuGenerated.Visualisation.ElementErrorCodes;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    /// <summary>
    /// Update expression that is evaluated online against the running application.
    /// </summary>
    [TypeGuid("{128A5630-15DB-4718-9CE2-2D4DD7120BA8}")]
    class UpdateAssignment : Assignment, IUpdateAssignment, IUpdateAssignment3, IUpdateAssignment2
    {
        private VisuOnlineExpression _visuOnlineExpression;

        /// <summary>
        /// The copy is empty unless the value is a string; a non-string gives a blank assignment
        /// with no online expression.
        /// </summary>
        public override IAssignment CreateCopy(object value)
        {
            var assignment = new UpdateAssignment();

            string updateExpression = null;

            if (value != null && value is string)
            {
                updateExpression = (string)value;
                assignment._lId = _lId;
                assignment._stCompletePath = _stCompletePath;
                assignment._value = _value;

                // Assumes the source already has an online expression, otherwise this call throws.
                assignment._visuOnlineExpression = _visuOnlineExpression.CreateCopy(updateExpression);
            }

            return assignment;
        }

        internal VisuOnlineExpression VisuOnlineExpression => _visuOnlineExpression;


        #region IUpdateAssignment Member

        public virtual void ResumeMonitoring()
        {
            // The null check allows calls before Initialize.
            _visuOnlineExpression?.Resume();
        }

        public virtual void SuspendMonitoring()
        {
            _visuOnlineExpression?.Suspend();
        }

        public virtual void Initialize(Guid gdOnlineApplication, long lId, object value, string stCompletePath, IVisualisationIEC visualisationIEC, IVisuMessageManager messageManager, IVisualizationData visualizationData, long lSourcePosition, TypeClass resultType, bool bIgnoreOnlineExpressionErrors, bool bExpressionAllowed, string stType)
        {
            Initialize(lId, value, stCompletePath, bExpressionAllowed, lSourcePosition, stType);
            // value must not be null, because ToString is called on it.
            _visuOnlineExpression = new VisuOnlineExpression(gdOnlineApplication, value.ToString(), visualisationIEC, messageManager, (VisualizationData)visualizationData, lSourcePosition, resultType, bIgnoreOnlineExpressionErrors);
        }

        public void Initialize(Guid gdOnlineExpression, long lId, object value, string stCompletePath, bool bExpressionAllowed, long lSourcePosition, string stType)
        {
            // This overload always throws; callers must use another overload.
            throw new InvalidOperationException($"Method {nameof(UpdateAssignment)}.{nameof(Initialize)}(Guid, long, object, string, bool, long, string) is no longer supported");
        }

        public void Initialize(long lId, object value, string stCompletePath, IVisualizationData visualizationData, bool bExpressionAllowed, long lSourcePosition, string stType)
        {
            Initialize(lId, value, stCompletePath, bExpressionAllowed, lSourcePosition, stType);

            _visuOnlineExpression = new VisuOnlineExpression(value, (VisualizationData)visualizationData);
        }
        #endregion
    }

    /// <summary>
    /// Used to update an array element. This assignment is a regular <see cref="UpdateAssignment"/> but with the addition of <see cref="ArrayElement"/> and <see cref="Key"/>.
    /// </summary>
    [TypeGuid("{879DFC79-163A-40B9-9961-DDB27569308A}")]
    class ArrayUpdateAssignment : UpdateAssignment
    {
        /// <summary>
        /// Target whose setter receives the evaluated value under the given key.
        /// </summary>
        private object _arrayElement;

        ///<summary> Name of the referenced array variable. The <see cref="IGenericSetterProvider.SetValueGeneric"/> method is used to set the value of the referenced variable with the given <see cref="Key"/>. </summary>
        private string _stKey;

        public ArrayUpdateAssignment() { }

        public ArrayUpdateAssignment(object arrayElement, string stKey)
        {
            _arrayElement = arrayElement;
            _stKey = stKey;
        }

        /// <summary> The variable referenced to update  </summary>
        public object ArrayElement
        {
            get { return _arrayElement; }
        }

        /// <summary> 
        /// After runtime evaluation of the result of this assignment, the method is called to assign the value to the array
        /// element instance: <code>ArrayElement.SetValueGeneric(Key, evaluatedValue)</code>
        /// </summary>
        public string Key
        {
            get { return _stKey;  }
        }
    }

    /// <summary>
    /// Helper class for update assignments
    /// </summary>
    internal sealed class UpdateAssignments
    {
        /// <summary>
        /// Holds the update assignments of one element.
        /// </summary>
        private IUpdateAssignment[] assignments;
        internal IUpdateAssignment[] Assignments
        {
            get
            {
                return assignments;
            }
            set
            {
                assignments = value;
            }
        }

        /// <summary>
        /// evaluate the value of a list of assignments
        /// </summary>
        /// <param name="updateAssignments">array of assignments</param>
        /// <param name="globalContext">Cross model global context to resolve identifiers</param>
        /// <param name="errorHandling">Element error handling, e.g. to register exception errors</param>
        /// <param name="lErrorCode">Reference to error code to bet set</param>
        /// <returns>Hashtable, keys: Assignment ID of the assignment, values: The evaluated value of the expression on the right side of the assignment</returns>
        internal static Hashtable GetAssignments(IUpdateAssignment[] updateAssignments, IGlobalContext globalContext, IElementErrorHandling errorHandling, out long lErrorCode)
        {
            // Only the first error is kept: later errors never overwrite a non-zero code.
            uint uErrorCode = 0;
            Hashtable resultValues = new Hashtable();

            if (updateAssignments != null)
            {
                for (int i = 0; i < updateAssignments.Length; ++i)
                {
                    // Array assignments are skipped here and must be applied through
                    // HandleArrayAssignments.
                    if (updateAssignments[i] is ArrayUpdateAssignment)
                    {
                        // array elements will be handled seperately because they need a delayed assignment
                        continue;
                    }

                    if (updateAssignments[i] is ErrorUpdateAssignment)
                    {
                        // An error assignment overwrites any error code recorded earlier, not only
                        // a zero one.
                        uErrorCode = ((ErrorUpdateAssignment)updateAssignments[i]).ErrorCode;
                    }
                    else if (updateAssignments[i] is VariableWithConversionUpdateAssignment)
                    {
                        var myExpr = updateAssignments[i] as VariableWithConversionUpdateAssignment;
                        VisuOnlineExpression visuOnlineExpression = myExpr.VisuOnlineExpression;
                        if (myExpr.IsGood())
                        {
                            var assignment = updateAssignments[i];
                            if (visuOnlineExpression.Value != null)
                            {
                                // A null value adds no entry. Add throws if two assignments share
                                // an Id.
                                resultValues.Add(assignment.Id, myExpr.GetValue());
                            }
                        }
                        else if (uErrorCode == 0 && visuOnlineExpression.CreationException != null && errorHandling != null)
                        {
                            uErrorCode = errorHandling.RegisterException(visuOnlineExpression.CreationException);
                        }
                    }
                    else if (updateAssignments[i] is UpdateAssignment)
                    {
                        VisuOnlineExpression visuOnlineExpression = ((UpdateAssignment)updateAssignments[i]).VisuOnlineExpression;
                        VarRefState varRefState = visuOnlineExpression.State;
                        if (varRefState == VarRefState.NoError)
                        {
                            var assignment = updateAssignments[i];
                            if (visuOnlineExpression.Value != null)
                            {
                                resultValues.Add(assignment.Id, visuOnlineExpression.Value);
                            }
                        }
                        else
                        {
                            if (uErrorCode == 0)
                            {
                                if (visuOnlineExpression.CreationException != null && errorHandling != null)
                                {
                                    uErrorCode = errorHandling.RegisterException(visuOnlineExpression.CreationException);
                                }
                                else
                                {
                                    // With no creation exception, or no error handling to register
                                    // it, the error code is derived from the monitoring state.
                                    uErrorCode = ElementErrorCodes.GetMonitoringErrorCode(varRefState);
                                }
                            }
                        }
                    }
                }
            }
            lErrorCode = uErrorCode;
            return resultValues;
        }

        /// <summary>
        /// Delayed handling of array element assignments.
        /// </summary>
        /// <param name="updateAssignments">array of assignments</param>
        /// <param name="globalContext">Cross model global context to resolve identifiers, unused parameter</param>
        /// <param name="errorHandling">Element error handling, e.g. to register exception errors</param>
        /// <param name="lErrorCode">Reference to error code to bet set</param>
        internal static void HandleArrayAssignments(IUpdateAssignment[] updateAssignments, IGlobalContext globalContext, IElementErrorHandling errorHandling, out long lErrorCode)
        {
            uint uErrorCode = 0;

            if (updateAssignments != null)
            {
                for (var i = 0; i < updateAssignments.Length; ++i)
                {
                    if (updateAssignments[i] is ArrayUpdateAssignment)
                    {
                        // Handle array assignment
                        var arrayUpdateAssignment = updateAssignments[i] as ArrayUpdateAssignment;
                        var visuOnlineExpression = ((UpdateAssignment)updateAssignments[i]).VisuOnlineExpression;
                        var varRefState = visuOnlineExpression.State;

                        if (varRefState == VarRefState.NoError)
                        {
                            var arrayElement = arrayUpdateAssignment.ArrayElement;
                            var key = arrayUpdateAssignment.Key;
                            var value = visuOnlineExpression.Value;

                            (arrayElement as IGenericSetterProvider)?.SetValueGeneric(key, value);
                        }
                        else if (uErrorCode == 0)
                        {
                            if (visuOnlineExpression.CreationException != null && errorHandling != null)
                            {
                                uErrorCode = errorHandling.RegisterException(visuOnlineExpression.CreationException);
                            }
                            else
                            {
                                uErrorCode = ElementErrorCodes.GetMonitoringErrorCode(varRefState);
                            }
                        }
                    }
                }
            }
            lErrorCode = uErrorCode;
        }
    }
}
