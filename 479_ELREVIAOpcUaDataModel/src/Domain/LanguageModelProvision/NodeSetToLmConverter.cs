/*
 * Converts an OPC UA information model into language-model variables inside one container. The
 * model comes either from the repository or from the caller. The caller first calls one of the
 * Use…InformationModel methods, which sets the model and creates the container, and then calls
 * CreateLanguageModel. That builds, in order, the namespace-string array, the node-description
 * array, the deduplicated reference array and a fragment descriptor that points at all three, then
 * emits the shared string table. Errors and warnings go to the container. The success flag is
 * cleared only when node or reference generation throws.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.InformationModelRepository;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.OpcUaStandardNodeSets;
using ELREVIA.OpcUaDataModel.Infrastructure;
using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
	class NodeSetToLmConverter
	{
		/// <summary>
		/// Names of the generated variables; the fragment descriptor refers to the arrays by these
		/// names inside ADR/SIZEOF expressions, so each constant must match the name it was emitted
		/// under.
		/// </summary>
		internal const string c_NamespaceTableVarName = "aryNamespaces";
		internal const string c_ServerNodeDescriptionVarName = "aryServerNodes";
		internal const string c_ServerReferenceDescriptionVarName = "aryServerReferences";
		internal const string c_FragmentDescrVarName = "uaNamespaceFragmentDescr";
		internal const string c_FragmentNamespaceVarName = "uaFragmentNamespace";

		private readonly ILanguageModelBuilder3 _lmb;

		private IOpcUaInformationModelIdentification _modelId;
		private readonly IEnumerable<WellKnownModelId> _preInstalledModels;
		private readonly Guid _messageGuid;
		/// <summary>
		/// Starts true and is cleared only in the catch blocks of node and reference generation;
		/// errors for an outdated pre-installed model or a failed load are reported but leave it
		/// true.
		/// </summary>
		private bool _lmCreationSuccessfull;
		private readonly NodeDescriptionLmContainer _lmGvl;
		private InformationModel _informationModel;
		private OpcUaBaseTypeGenerator _baseTypeGen;
		private NodeDescriptionLmGenerator _nodeDescGen;
		private readonly StringTable _lmStringTable;

		public NodeSetToLmConverter(IEnumerable<WellKnownModelId> wellKnownModels, bool bSupportOnlineChange,
			Guid messageGuid, ILanguageModelBuilder3 lmb, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel lm)
		{
			_lmb = lmb;
			_messageGuid = messageGuid;
			_preInstalledModels = wellKnownModels;
			_lmCreationSuccessfull = true;
			_lmGvl = new NodeDescriptionLmContainer(bSupportOnlineChange, lmb, lm);
			// The string table writes into the same container as the description arrays, so the
			// generated ADR expressions resolve within one container.
			_lmStringTable = new StringTable(lmb, _lmGvl);
        }

		public void UseInformationModelFromRepository(IOpcUaInformationModelIdentification opcUaModelId)
		{
			_modelId = opcUaModelId;
			// The container is created before loading so that a load failure can be reported to
			// it.
			_lmGvl.CreatePrgAsContainer(_modelId, _messageGuid);
			// Null when loading fails; CreateLanguageModel then emits only the string table.
			_informationModel = TryLoadinformationModel();
		}

		public void UseLocalInformationModel(InformationModel informationModel)
		{
			_modelId = informationModel.Id;
			_informationModel = informationModel;
			_lmGvl.CreatePrgAsContainer(_modelId, _messageGuid);
		}

		public bool CreateLanguageModel()
		{
			// Without a model (no Use… call or a failed load) every generation step is skipped and
			// the method returns the flag unchanged.
			if (_informationModel != null)
			{
				CheckModelsPreInstalledOnDeviceAreRecentEnough();
				// The generators need the model, so they are built here rather than in the
				// constructor; the model itself is passed as the node-id converter.
				_baseTypeGen = new OpcUaBaseTypeGenerator(_lmb, _informationModel, _lmStringTable);
				_nodeDescGen = new NodeDescriptionLmGenerator(_lmb, _lmGvl, _baseTypeGen, _informationModel);

				LmForServerNamespaceDescriptions();
				LmForServerNodeDescriptions();
				LmForServerReferenceDescriptions();
				LmForNamespaceFragmentDescription();

				AddConversionMessagesToLm();
			}

			// Runs last because CreateLm emits the list as it stands, so every string registered
			// while the arrays were built ends up in it.
			_lmStringTable.CreateLm();

			return _lmCreationSuccessfull;
		}

		/// <summary>
		/// Compares the model and each model it references with the device's pre-installed versions
		/// having the same URI. An error is added when the required publication date is later than
		/// the pre-installed one. When URIs repeat, the first required entry with that URI is used.
		/// </summary>
		private void CheckModelsPreInstalledOnDeviceAreRecentEnough()
		{
			var requiredModelIds = new List<IOpcUaInformationModelIdentification>();
			requiredModelIds.Add(_modelId);
			requiredModelIds.AddRange(_informationModel.ReferencedModelIds);

			foreach (var preInstalledModel in _preInstalledModels.Where(model => requiredModelIds.Any(usedModel => usedModel.ModelUri == model.ModelUri)))
			{
				var requiredModel = requiredModelIds.First(id => id.ModelUri == preInstalledModel.ModelUri);
				if (requiredModel.PublicationDate > preInstalledModel.PublicationDate)
				{
					_lmGvl.AddError(string.Format(Strings.Err_PreInstalledModelTooOld,
						requiredModel.ModelUri, _modelId.ModelUri,
						requiredModel.PublicationDate.ToShortDateString(), preInstalledModel.PublicationDate.ToShortDateString()));
				}
			}
		}

		private InformationModel TryLoadinformationModel()
		{
			try
			{
				// Only InformationModelLoadingException is turned into an error; any other
				// exception reaches the caller.
				return (InformationModel)InformationModelService.Instance.LoadForUri(_modelId);
			}
			catch (InformationModelLoadingException ex)
			{
				_lmGvl.AddError(ex.Message);
				return null;
			}
		}

		private void LmForServerNamespaceDescriptions()
		{
			var namespaceTable = _informationModel.NamespaceTable();

			var initialValues = new List<IExpression>(namespaceTable.Count);

			// Sorting by key puts entries in ascending namespace index; with keys 0, 1, 2 the
			// array position equals the namespace index.
			initialValues.AddRange(namespaceTable.OrderBy(pair => pair.Key).Select(namespaceEntry => _baseTypeGen.ForOpcUaString(namespaceEntry.Value)));

			_lmGvl.AddArrayTypeVariableWithInitialValues(c_NamespaceTableVarName, "OpcUa_String", initialValues);
		}


		private void LmForServerNodeDescriptions()
		{
			var initialValues = new List<IExpression>();

			var modelId = _informationModel.Id;

			// Only nodes of this model's own id are described, not those of referenced models.
			var allNodeStates = _informationModel.AllNodeStates(modelId).ToArray();

			CreateServerNodeDescriptions(allNodeStates, initialValues);

			_lmGvl.AddArrayTypeVariableWithInitialValues(c_ServerNodeDescriptionVarName, "OpcUaServerNodeDescription", initialValues);
		}

		private void CreateServerNodeDescriptions(NodeState[] allNodes, List<IExpression> initialValues)
		{
			foreach (NodeState node in allNodes)
			{
				CreateNodeDescription(initialValues, node);
			}
		}

		/// <summary>
		/// A node that throws contributes no array entry, so later entries shift down by one. The
		/// error is recorded and the loop continues with the next node.
		/// </summary>
		private void CreateNodeDescription(List<IExpression> initialValues, NodeState node)
		{
			try
			{
				var elementDesc = new List<IAssignmentExpression>
				{
					_baseTypeGen.CreateAssignment("browseName", _baseTypeGen.ForQualifiedName(node.BrowseName)),
					_baseTypeGen.CreateAssignment("displayName", _baseTypeGen.ForLocalizedText(node.DisplayName)),
					_baseTypeGen.CreateAssignment("nodeClass", _baseTypeGen.ForNodeClass(node.NodeClass)),
					_baseTypeGen.CreateAssignment("nodeId", _baseTypeGen.ForNodeId(node.NodeId)),
					_baseTypeGen.CreateAssignment("elementDescription", _nodeDescGen.ForElementDescription(node))
				};

				var instance = node as BaseInstanceState;
				// typeDefinition is added only for instances that have a non-null type definition;
				// types and other nodes omit the member.
				if (instance != null && !NodeId.IsNull(instance.TypeDefinitionId))
				{
					elementDesc.Add(_baseTypeGen.CreateAssignment("typeDefinition", _baseTypeGen.ForNodeId(instance.TypeDefinitionId)));
				}

				initialValues.Add(_lmb.CreateStructureInitialisation(null, elementDesc));
			}
			catch (Exception ex)
			{
				_lmCreationSuccessfull = false;
				_lmGvl.AddError($"Internal Error in code generation for node {node.DisplayName} from {_modelId.ModelUri}: {ex.Message}");
			}
		}

		void LmForServerReferenceDescriptions()
		{
			var initialValues = new List<IExpression>();

			var modelId = _informationModel.Id;

			// One try covers the whole loop, so the first failing reference stops the rest.
			// Entries built before it are still emitted below.
			try
			{
				// Sorting by source id groups each node's references together in the array.
				foreach (var reference in DeduplicatedListOfNodeReferences(modelId).OrderBy(r => r.SourceId))
				{
					initialValues.Add(_lmb.CreateStructureInitialisation(null,
						new List<IAssignmentExpression>
						{
							_baseTypeGen.CreateAssignment("startNode", _baseTypeGen.ForNodeId(reference.SourceId)),
							_baseTypeGen.CreateAssignment("destinationNode", _baseTypeGen.ForNodeId(reference.DestinationId)),
							_baseTypeGen.CreateAssignment("referenceType", _baseTypeGen.ForNodeId(reference.ReferenceTypeId)),
							_baseTypeGen.CreateAssignment("bBidirectional", _lmb.CreateLiteralExpression(null, true)),
						}));
				}
			}
			catch (Exception ex)
			{
				_lmCreationSuccessfull = false;
				_lmGvl.AddError("Internal Error in code generation for " + _modelId.ModelUri + ": " + ex.Message);
			}

			_lmGvl.AddArrayTypeVariableWithInitialValues(c_ServerReferenceDescriptionVarName, "OpcUaServerReferenceDescription", initialValues);
		}

		/// <summary>
		/// Collects the references of every node into a hash set, so a reference reported more than
		/// once appears once, as far as NodeReference equality considers the entries equal.
		/// </summary>
		private IEnumerable<NodeReference> DeduplicatedListOfNodeReferences(IOpcUaInformationModelIdentification modelId)
		{
			var nodes = _informationModel.AllNodes(modelId).ToArray();
			var referenceHashSet = new LHashSet<NodeReference>();

			foreach (var node in nodes)
			{
				var referenceEnumeration = _informationModel.GetAllReferences(node);

				referenceHashSet.AddRange(referenceEnumeration);
			}

			return referenceHashSet;
		}

		private void LmForNamespaceFragmentDescription()
		{
			var uaFragmentNamespaceExpr = _baseTypeGen.ForOpcUaString(_informationModel.Id.ModelUri);

			_lmGvl.AddVariableWithInitialValue(c_FragmentNamespaceVarName, "OpcUa_String", uaFragmentNamespaceExpr);

			// Pointers and counts are computed in the generated code, not in C#. A count is array
			// size divided by element size, e.g. three namespace strings give
			// SIZEOF(aryNamespaces)/SIZEOF(OpcUa_String) = 3.
			var uaNamespaceFragmentExpr = _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>
				{
					_baseTypeGen.CreateAssignment("fragmentNamespace", _lmb.ParseExpression($"ADR({c_FragmentNamespaceVarName})")),
					_baseTypeGen.CreateAssignment("namespaces", _lmb.ParseExpression($"ADR({c_NamespaceTableVarName})")),
					_baseTypeGen.CreateAssignment("numNamespaces", _lmb.ParseExpression($"SIZEOF({c_NamespaceTableVarName}) / SIZEOF(OpcUa_String)")),
					_baseTypeGen.CreateAssignment("nodes", _lmb.ParseExpression($"ADR({c_ServerNodeDescriptionVarName})")),
					_baseTypeGen.CreateAssignment("numNodes", _lmb.ParseExpression($"SIZEOF({c_ServerNodeDescriptionVarName}) / SIZEOF(OpcUaServerNodeDescription)")),
					_baseTypeGen.CreateAssignment("references", _lmb.ParseExpression($"ADR({c_ServerReferenceDescriptionVarName})")),
					_baseTypeGen.CreateAssignment("numReferences", _lmb.ParseExpression($"SIZEOF({c_ServerReferenceDescriptionVarName}) / SIZEOF(OpcUaServerReferenceDescription)"))
				});

			_lmGvl.AddVariableWithInitialValue(c_FragmentDescrVarName, "IecVarAccessOpcUaMetaData_Interfaces.VarAccUaNamespaceFragment", uaNamespaceFragmentExpr);
		}

		private void AddConversionMessagesToLm()
		{
			// Each message gets the model URI appended, so warnings from several converted models
			// stay distinguishable.
			foreach (var message in _nodeDescGen.ConversionMessages)
			{
				_lmGvl.AddWarning(message + " (" + _informationModel.Id.ModelUri + ")");
			}
		}
	}
}
