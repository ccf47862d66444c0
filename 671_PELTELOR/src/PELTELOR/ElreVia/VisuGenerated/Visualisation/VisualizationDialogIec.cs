/*
 * Runs the dialog side of a generated visualisation. SetDialogInterface copies the caller's dialog
 * values into the visualisation parameters once and warns about dialog variables that have no
 * matching parameter. UpdateOutputParameters clears that once-guard and, when the output flags
 * select the dialog result, writes the current parameter values back to the caller's output
 * variables in one batch. ElementInfo lets the base class answer first, then handles the
 * nested-edit-element and dialog-flags requests. SetResult and GetResult only store and return a
 * short value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.VisuGenerated.Assignments;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    /// <summary>
    /// Implementiert das Interface IVisualisationDialogIEC für die Generated Visu Engine.
    /// </summary>
    internal sealed class VisualizationDialogIec : VisualisationIec, IVisualisationDialogIEC, IVisualisationDialogOutputWriter
    {
        /// <summary>
        /// Guards SetDialogInterface so the input values are applied only once per dialog opening.
        /// UpdateOutputParameters resets it, so the next opening applies them again.
        /// </summary>
        private bool m_bInterfaceSet = false;
        /// <summary>
        /// Holds -1 until SetResult is called.
        /// </summary>
        private short m_sResult = -1;
        #region Construction
        internal VisualizationDialogIec(IVisualisationFactoryCreateArguments createArguments, PELTELOR.ElreVia.VisualObject.IVisualObjectWrapper visualObjectWrapper, IVisualisationFactory visualisationFactory)
            : base(createArguments, visualObjectWrapper, visualisationFactory)
        {
        }
        #endregion

        #region Helper
        private IOnlineVarRefCreateArgumentsFactory GetOnlineVarRefCreateArgumentsFactory()
        {
            // Requires VisualizationData to implement IVisualizationData3; otherwise the `as` cast
            // yields null and this call cannot succeed.
            return (this._createArguments.VisualizationInstance.VisualizationData as IVisualizationData3)
                .GetOnlineVarRefCreateArgumentsFactory();
        }
        #endregion
        #region IVisualisationDialogIEC Members
        /// <summary>
        /// Only stores the value; the return value is false in every case.
        /// </summary>
        public bool SetResult(Int16 result, IGlobalContext globalContext)
        {
            this.m_sResult = result;
            return false;
        }

        public Int16 GetResult(IGlobalContext globalContext)
        {
            return this.m_sResult;
        }

        public bool SetDialogInterface(IDialogInterface pInterface, IGlobalContext globalContext)
        {
            if (m_bInterfaceSet == false)
            {
                IOnlineVarRefCreateArgumentsFactory createArgumentsFactory = GetOnlineVarRefCreateArgumentsFactory();
                // Requires the parameters to implement IVisualisationParameters2 and each
                // assignment to be a FrameParameterAssignment (cast below).
                IFrameParameterAssignment[] assignments = ((IVisualisationParameters2)this.VisualisationParameters).Assignments;
                Hashtable htNonConfigurableParams = new Hashtable();
                if (assignments != null && assignments.Length > 0)
                {
                    for (int i = 0; i < assignments.Length; i++)
                    {
                        PELTELOR.ElreVia.VisuGenerated.Assignments.FrameParameterAssignment assignment
                            = (PELTELOR.ElreVia.VisuGenerated.Assignments.FrameParameterAssignment)assignments[i];

                        // Reads the caller's value under the assignment's parameter name; null
                        // means the dialog interface supplied nothing for it.
                        var defaultValue = pInterface.GetValue(assignment.Parameter);

                        if (PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.visublkOutput == assignment.Type)
                        {
                            // If defaultValue is null here, the value stays unset; the null check
                            // after this block then skips the parameter.
                            if (assignment.Value == null && defaultValue != null)
                                assignment.Value = defaultValue.ToString();

                            // Output parameters are keyed by their upper-case name so the warning
                            // loop below can match them regardless of case. Hashtable.Add throws
                            // if two output assignments differ only in case.
                            htNonConfigurableParams.Add(assignment.Parameter.ToUpperInvariant(), assignment);
                        }

                        if (null == defaultValue)
                            continue;

                        VisualisationParameterType type = 0;
                        // The parameter is resolved against the online application before its
                        // value is set; the returned type is not used afterwards.
                        VisualisationParameters.ResolveParameters(createArgumentsFactory.CreateInstance(assignment.Parameter),
                            CreateArguments.OnlineApplicationProjectHandle, CreateArguments.OnlineApplication, this._visualObject, out type, globalContext);

                        VisualisationParameters.SetValue(assignment.Parameter, defaultValue, globalContext);
                    }

                    // Unused configured dialog parameters: just warning
                    foreach (string variableName in pInterface.Variables)
                    {
                        // A dialog variable counts as unused only if it is neither a known
                        // parameter nor an output parameter. This check runs only when there is at
                        // least one assignment.
                        if (!VisualisationParameters.HasVariable(variableName) && !htNonConfigurableParams.ContainsKey(variableName.ToUpperInvariant()))
                        {
                            string message = string.Format(StringsVisuGenerated.UnusedDialogParameter_Warning,
                                                              variableName, GetName(true, globalContext));
                            CreateArguments.VisuMessageManager.AddWarning(message, 0L);
                        }
                    }

                } // if assignments != null

                // Set even when there are no assignments, so an empty interface is also treated as
                // applied.
                this.m_bInterfaceSet = true;
            }
            return false;
        }

        public int GetDialogInterfaceSize(IGlobalContext globalContext)
        {
            // Reports the number of visualisation parameters as the interface size.
            return VisualisationParameters.GetCount();
        }

        public object GetInstance(IGlobalContext globalContext)
        {
            return this;
        }

        public bool GetDialogInterface(IDialogInterface pInterface, IGlobalContext globalContext)
        {
            // Copies nothing back and returns false.
            return false;
        }

        public void UpdateOutputParameters(IVisuStructDialogOutputInfoList pOutputInfolist, Int16 result, IGlobalContext globalContext)
        {
            IOnlineVarRefCreateArgumentsFactory createArgumentsFactory = GetOnlineVarRefCreateArgumentsFactory();

            // Cleared before the null check, so the next SetDialogInterface reapplies its values
            // even when there is nothing to write here.
            this.m_bInterfaceSet = false;
            if (null == pOutputInfolist)
                return;

            long writeOutputFlags = pOutputInfolist.Get_dwwriteoutputflags();
            // Builds a mask with bit number result set. For example, result 2 gives flag 4 (binary
            // 100). A result of zero or less leaves flag at 1.
            long flag = 1;
            for (; result > 0; result--)
                flag <<= 1;

            // Output is written only when the bit for this result is set in the caller's flags.
            if ((writeOutputFlags & flag) != 0) // we have some output variables that must be written          
            {
                IVisuStructDialogOutputInfo[] outputInfos = pOutputInfolist.Get_arrinfo();

                if (outputInfos != null && outputInfos.Length > 0)
                {
                    PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] onlineVarRefs;
                    List<PELTELOR.ElreVia.Core.Online.IOnlineVarRef> varRefList = new List<PELTELOR.ElreVia.Core.Online.IOnlineVarRef>();

                    for (int i = 0; i < outputInfos.Length; i++)
                    {
                        object o = outputInfos[i].Get_piecvalue();

                        // Entries that are not IInputVariable are reported as errors and skipped;
                        // the remaining entries are still processed.
                        if (o is IInputVariable)
                        {
                            IInputVariable outputVariable = (IInputVariable)o;

                            if (null == outputVariable.OnlineVarRef)
                                continue;

                            // The variable's Tag must hold the parameter name used for the lookup
                            // below.
                            if (!(outputVariable.Tag is string))
                                continue;

                            string paramName = (string)outputVariable.Tag;
                            IOnlineVarRefCreateArguments args = createArgumentsFactory.CreateInstance(paramName);
                            IVisuOnlineVariable variable = VisualisationParameters.GetVariable(args);

                            if (null == variable)
                            {
                                // A missing parameter is reported and that output is skipped
                                // instead of aborting the whole write.
                                CreateArguments.VisuMessageManager.AddError(string.Format(StringsVisuGenerated.VariableForParameterNotFound_Error, paramName), 0L);
                                continue;
                            }
                            // Stages the parameter's current value on the reference; the
                            // references are collected so they can be written together.
                            outputVariable.OnlineVarRef.PreparedValue = variable.GetValue(globalContext);
                            varRefList.Add(outputVariable.OnlineVarRef);
                        } // if o is IInputVariable
                        else
                            CreateArguments.VisuMessageManager.AddError("IVisuStructDialogOutputInfo.Get_piecvalue returned no IInputVariable instance", 0L);
                    }
                    // Skips the write call when no output qualified.
                    if (varRefList.Count > 0)
                    {
                        onlineVarRefs = varRefList.ToArray();

                        // Writing requires an IIntegratedVisuOnlineManager; otherwise only an
                        // error is logged and nothing is written.
                        if (CreateArguments.VisuOnlineManager is IIntegratedVisuOnlineManager)
                            ((IIntegratedVisuOnlineManager)CreateArguments.VisuOnlineManager).WriteVariables(onlineVarRefs);
                        else
                            CreateArguments.VisuMessageManager.AddError("VisuOnlineManager is no IIntegratedVisuOnlineManager", 0L);
                    } 
                } // if outputInfos != null && outputInfos.Length > 0
            } // if ((writeOutputFlags & flag) != 0)
        }
        #endregion
        #region IVisualisationIEC overrides

        public override short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
        {
            // This initial value is overwritten by the base call. The requested service is read
            // before the base class handles pData.
            short result = this._globalContextAccess.GetVisuEleminfoServiceUnknownValue();
            short service = pData.Get_irequestedinfo();
            result = base.ElementInfo(pData, globalContext);

            // When the base class handled the request, its answer is returned unchanged.
            if (result != this._globalContextAccess.GetVisuEleminfoServiceUnknownValue())
                return result;

            var gc = _globalContextAccess as IVisuGlobalContextAccess4;

            if (gc != null)
            {
                // Writes the index of the first element named "TextInputElement" into dwparam1. If
                // no element has that name, the result stays unknown.
                if (service == gc.VisuEleminfoNestedEditelement())
                {
                    // Find nested instance of the generated element
                    PELTELOR.ElreVia.VisualElem.IVisualElemList visualList = this._visualObject.VisualElemList;
                    if (null != visualList)
                    {
                        for (int i = 0; i < visualList.Count; i++)
                        {
                            if (visualList[i].InstanceName.Equals("TextInputElement"))
                            {
                                pData.Set_dwparam1((UInt32)i);
                                result = this._globalContextAccess.GetVisuEleminfoServiceHandledOkValue();
                                break;
                            }
                        }
                    }
                }
                else if (service == gc.VisuEleminfoSetDialogFlags())
                {
                    if (VisualisationParameters.HasVariable("flags"))
                    {
                        IOnlineVarRefCreateArguments args
                            = GetOnlineVarRefCreateArgumentsFactory().CreateInstance("FLAGS");

                        // The value is read as a double; Convert.ToInt32 rounds it to the nearest
                        // integer (ties to even).
                        int flags = Convert.ToInt32(VisualisationParameters.GetVariable(args).GetValueAsDouble(globalContext));

                        // dwparam1 1 sets bit value 8, 2 sets bit value 16, and 0xFFFFFFFF clears
                        // both. For example, flags 3 with dwparam1 1 becomes 11. Any other value
                        // writes flags back unchanged.
                        if (pData.Get_dwparam1() == 1)
                            flags |= 8;
                        else if (pData.Get_dwparam1() == 2)
                            flags |= 16;
                        else if (pData.Get_dwparam1() == 0xFFFFFFFF)
                        {
                            flags &= ~8;
                            flags &= ~16;
                        }
                        
                        VisualisationParameters.SetValue("FLAGS", flags, globalContext);
                    } 
                }
            }//if gc != null
            return result;
        }

        #endregion

        #region IVisualisationIEC override
        protected override GetVariablesRequest ValidVariablesRequest
        {
            get
            {
                // Combines both request flags for every call; nothing here varies the request.
                return GetVariablesRequest.NotCached | GetVariablesRequest.TypeCoherence;
            }
        }
        #endregion
    }
}
