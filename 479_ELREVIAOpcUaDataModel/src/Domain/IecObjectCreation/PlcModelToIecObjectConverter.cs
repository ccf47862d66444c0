/*
 * Generates IEC objects in the primary project from a PLC information model and its OPC UA model,
 * inside one undo compound action and a lengthy-operation progress. The static entry point
 * prepares the project folder and builds a converter whose function block, state machine and data
 * type creators share one IecTypeDeclarationCreator and ProjectModifier. It then creates function
 * blocks, data types and finally variable types. Variable types come last because they are drained
 * from the declaration creator's VariableTypesToCreate set, which that creator fills as it builds
 * declarations.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    internal class PlcModelToIecObjectConverter
    {
        private readonly InformationModel UaModel;
        private readonly PlcInformationModel.PlcInformationModel PlcModel;

        private readonly IecTypeDeclarationCreator _iecTypeDeclarationCreator;
        private readonly ProjectModifier _projectModifier;
        private readonly FunctionBlockCreator _fbCreator;
        private readonly VariableTypeCreator _variableTypeCreator;
        private readonly FiniteStateMachineCreator _finiteStateMachineCreator;

        private PlcModelToIecObjectConverter(InformationModel uaModel, PlcInformationModel.PlcInformationModel plcModel,
            ProjectModifier projectModifier)
        {
            _iecTypeDeclarationCreator = new IecTypeDeclarationCreator(plcModel, uaModel);
            _projectModifier = projectModifier;

            UaModel = uaModel;
            PlcModel = plcModel;

            // The variable type and state machine creators take the function block creator, so it
            // has to be built first.
            _fbCreator = new FunctionBlockCreator(UaModel, PlcModel, _iecTypeDeclarationCreator, _projectModifier);
            _variableTypeCreator = new VariableTypeCreator(_fbCreator, _projectModifier);
            _finiteStateMachineCreator = new FiniteStateMachineCreator(UaModel, _fbCreator, _iecTypeDeclarationCreator);
        }

        public static void CreateObjectDeclarationsInProject(InformationModel uaModel,
            PlcInformationModel.PlcInformationModel plcModel, IMetaObject infoModelMetaObject)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            IUndoManager undoMgr = null;
            // Without a primary project no undo manager is used, and generation still runs.
            if (project != null)
            {
                undoMgr = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
                undoMgr?.BeginCompoundAction(Strings.CompoundAct_GenerateIecObjects);
            }

            var progress = (IProgressCallback2) APEnvironment.Engine.StartLengthyOperation();

            try
            {
                var projectModifier = new ProjectModifier();
                projectModifier.FindOrCreateRootProjectFolder(infoModelMetaObject);

                var converter = new PlcModelToIecObjectConverter(uaModel, plcModel, projectModifier);
                converter.CreateFunctionBlocks();
                converter.CreateDataTypes();
                converter.CreateVariableTypes();
            }
            finally
            {
                progress.Finish();

                // Ends the compound action only when one is open, so the finally block also works
                // when the project or undo manager is missing.
                if (undoMgr is {InCompoundAction: true})
                {
                    undoMgr.EndCompoundAction();
                }
            }
        }

        private void CreateVariableTypes()
        {
            var processed = new HashSet<VariableTypeCreationRequest>();
            while (true)
            {
                // Each pass takes the requests not yet processed, using the request's value
                // equality, and copies them to an array so the set can grow during the pass; the
                // loop ends once a pass finds nothing new.
                var requestsToProcess = _iecTypeDeclarationCreator.VariableTypesToCreate.Except(processed).ToArray();
                if (requestsToProcess.Length == 0)
                {
                    break;
                }

                foreach (var fbTypeNode in requestsToProcess)
                {
                    _variableTypeCreator.CreateFrom(fbTypeNode);
                    processed.Add(fbTypeNode);
                }
            }
        }

        private void CreateFunctionBlocks()
        {
            foreach (var fbTypeNode in PlcModel.AllTypeNodesOfIecType(TypeClass.Userdef))
            {
                var kindOfIecType = IecTypeMappingService.Instance.KindOf(UaModel, fbTypeNode);

                if (kindOfIecType != KindOfIecType.Function)
                {
                    continue;
                }

                // State machine types go only to their own creator; the continue keeps them from
                // also becoming plain function blocks.
                if (UaModel.IsOfType(fbTypeNode, ObjectTypeIds.FiniteStateMachineType))
                {
                    _finiteStateMachineCreator.CreateFrom(fbTypeNode);
                    continue;
                }

                _fbCreator.CreateFrom(fbTypeNode);
            }
        }

        private void CreateDataTypes()
        {
            var dataTypeCreator =
                new DataTypeCreator(UaModel, _iecTypeDeclarationCreator, _projectModifier);

            // Every Userdef type node is handed over, without the Function filter used for
            // function blocks.
            foreach (var fbTypeNode in PlcModel.AllTypeNodesOfIecType(TypeClass.Userdef))
            {
                dataTypeCreator.CreateFrom(fbTypeNode);
            }
        }
    }
}
