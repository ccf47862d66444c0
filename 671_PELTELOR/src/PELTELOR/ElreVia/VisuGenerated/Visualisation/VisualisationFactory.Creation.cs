/*
 * Builds the runtime objects for a visualization. Each creation first wraps the visual object from
 * the arguments together with its project handle and search application, then hands the arguments,
 * the wrapper and this factory to the new object. For dialogs it also reads the visualization's
 * interface variables and turns the input variables, the in-out variables and one further variable
 * kind into frame parameter assignments. These assignments are attached to the dialog object
 * through its parameter access interface.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    [TypeGuid("{2D9B075C-3559-46f3-A808-85B34D288459}")]
    public sealed class VisualisationFactory : IVisualisationFactory
    {
        public VisualisationFactory() : base() { }

        //- I N S T A N C E -----------------------------------------------------------------------------------

        private IVisualObjectWrapper CreateVisualObjectWrapper(IVisualisationFactoryCreateArguments arguments)
        {
            // A new wrapper is created on each call; nothing is cached between calls.
            var wrapperDef = APEnvironment.CreateVisualObjectWrapper();
            wrapperDef.Initialize(arguments.VisuContainingProjectHandle, arguments.VisualObject, arguments.VisuSearchApplication);
            return wrapperDef;
        }

        /// <summary>
        /// Creates an object, which can interpret the specified visualization project object.
        /// </summary>
        /// <param name="arguments">The additional context information for the visualization to created. Must not be null.</param>
        /// <returns>value depends on the arguments. see principal documentation</returns>
        public  IVisualisationIEC CreateVisualization(IVisualisationFactoryCreateArguments arguments)
        {
            IVisualObjectWrapper wrapper = this.CreateVisualObjectWrapper(arguments);
            return new VisualisationIec(arguments, wrapper, this);
        }

        /// <summary>
        /// Creates a visualization for the dialog manager of this visualization.
        /// </summary>
        /// <param name="arguments">The additional context information for the visualization to created. Must not be null.</param>
        /// <returns>value depends on the arguments. see principal documentation</returns>
        public IVisualisationDialogIEC CreateVisualizationDialog(IVisualisationFactoryCreateArguments arguments)
        {            
            IVisualObjectWrapper wrapper = this.CreateVisualObjectWrapper(arguments);
            VisualizationDialogIec visuIec = new VisualizationDialogIec(arguments, wrapper, this);
            var visualObject = ((IVisualObjectWrapper)wrapper).VisualObject;
            // If no visual object is wrapped, the dialog is returned without frame parameters.
            if (visualObject != null)
            {
                IVisualInterfaceService3 visuDefinition = APEnvironment.CreateVisualInterfaceService();
                IObject visualObjectInterface = visualObject;
                // The interface service is initialized from the object held by the meta object,
                // not from the wrapper itself.
                visuDefinition.Initialize((IVisualObject)visualObjectInterface.MetaObject.Object);
                // Output variables are requested as well but are dropped by the filter below, so
                // they never become frame parameters.
                var variables = visuDefinition.GetVariables(GetVariablesRequest.InputAndOutputAndInOut);

                // create assignment for dialogresult     
                if (variables != null && variables.Length > 0)
                {
                    List<FrameParameterAssignment> frameParameterAssignments = new List<FrameParameterAssignment>();
                    for (int i = 0; i < variables.Length; i++)
                    {
                        // The variable kind compared against a fixed code is added as ByValue,
                        // while input and in-out variables are added as VarInput; each assignment
                        // carries the variable's name and type.
                        if (Operator.VarInput == variables[i].VariableType ||
                            Operator.VarInOut == variables[i].VariableType ||
                            '\xBA' == ((uint)variables[i].VariableType))
                        {
                            if ('\xBA' == ((uint)variables[i].VariableType))
                            {
                                frameParameterAssignments.Add(new FrameParameterAssignment(variables[i].Name, null,
                                     BasicTypeNodeFlags.ByValue, variables[i].Type));  
                            }
                            else
                            { 
                                frameParameterAssignments.Add(new FrameParameterAssignment(variables[i].Name, null,
                                    BasicTypeNodeFlags.VarInput, variables[i].Type));
                            }
                        }
                    }
                    // Frame parameters are assigned only when at least one variable qualified;
                    // otherwise they are left untouched.
                    if (0 < frameParameterAssignments.Count)
                    {
                        FrameParameterAssignment[] allParameterAssignments = frameParameterAssignments.ToArray();
                        VisualizationData data = arguments.VisualizationInstance.VisualizationData as VisualizationData;
                        // The visualization instance must carry VisualizationData, because the
                        // parameters are initialized with it together with the message manager.
                        PrereleaseChecks.Assert(null != data,
                            "VisualizationData is necessary for creation fo a dialog object");

                        var visualizationParameters = APEnvironment.CreateVisualisationParameters();
                       
                        visualizationParameters.Initialize(allParameterAssignments, arguments.VisuMessageManager, data);
                        ((IVisualisationIECParameterAccess)visuIec).FrameParameters = visualizationParameters;
                    }
                }
            }
            return visuIec;        
        }
    }
}
