/*
 * Generates an IEC function block that models an OPC UA finite state machine.
 * TypeNodeToFiniteStateMachineDeclaration numbers the state and transition variables and sizes the
 * AvailableStates and AvailableTransitions arrays. It also adds _currentStateNumber and records
 * the states and transitions in a StateMachineDeclaration. CreateFrom then has the function block
 * creator add the block, and one folder per state holding a To<State> method plus an
 * On<Transition> method per incoming transition. After that it adds an Init method and the block's
 * regular methods. The nested StateInfo and TransitionInfo types produce all method names, headers
 * and bodies as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
	internal class FiniteStateMachineCreator
	{
		private readonly IecIdentifierCreator _iecNameCreator = new IecIdentifierCreator();
		private readonly IecTypeDeclarationCreator _iecTypeDeclarationCreator;

		private readonly FunctionBlockCreator _fbCreator;

		internal FiniteStateMachineCreator(InformationModel uaModel, FunctionBlockCreator fbCreator, IecTypeDeclarationCreator iecTypeDeclarationCreator)
		{
			UaModel = uaModel;
			_iecTypeDeclarationCreator = iecTypeDeclarationCreator;
			_fbCreator = fbCreator;
		}

		internal void CreateFrom(PlcModelTypeNode fb)
		{
			var decl = TypeNodeToFiniteStateMachineDeclaration(fb);
			var p = _fbCreator.CreateFunctionBlock(decl.IecTypeName, decl.DeclarationText);
			// A null block stops generation, so no folders or methods are added.
			if (p == null)
				return;
			foreach (var state in decl.States.Values)
			{
				var f = APEnvironment.CreateFolderObject();
				// Each state's folder sits under the block node and is named after the state
				// variable. The state's methods go into that folder.
				var n = p.AddNode(Guid.NewGuid(), f, state.Name, -1);
				_fbCreator.AddIecMethodObjectToProject(n,
					state.ToStateName(), state.ToStateDecl(), state.ToStateBody());

				foreach (var t in state.IngoingTransitions())
				{
					// Transition handlers are created with an empty body.
					_fbCreator.AddIecMethodObjectToProject(n,
						t.OnTransitionName(), t.OnTransitionDecl(), "");
				}
			}
			// Init is attached to the block itself, not to a state folder, once all states are
			// done.
			_fbCreator.AddIecMethodObjectToProject(p,
				"Init", decl.InitDecl(), decl.InitBody());

			_fbCreator.CreateMethodsForFunctionBlock(fb, p);
		}

		internal StateMachineDeclaration TypeNodeToFiniteStateMachineDeclaration(PlcModelTypeNode node)
		{
			var statemachine = new StateMachineDeclaration();

			var vardecls = _iecTypeDeclarationCreator.CreateVarDeclarationList(node);
			// OrderBy on booleans sorts false first and is stable. The resulting order is:
			// variables that are neither states nor transitions, then transitions, then states,
			// each group in its original order. Numbers are assigned in this order.
			vardecls.VarDeclarations = vardecls.VarDeclarations
				.OrderBy(v => v.IsStateType(UaModel))
				.ThenBy(v => v.IsTransitionType(UaModel))
				.ToList();
			// Both counters hand out consecutive numbers from 0, so after the loop they equal the
			// number of states and transitions.
			var stateId = 0;
			var transitionId = 0;
			string initialState = null;
			foreach (var decl in vardecls.VarDeclarations)
			{
				if (decl.IsStateType(UaModel))
					AddState(statemachine, vardecls, ref stateId, ref initialState, decl);
				if (decl.IsTransitionType(UaModel))
					AddTransition(statemachine, vardecls, decl, ref transitionId);
			}

			// Array bounds need the final counts from the first loop, e.g. three states give
			// ARRAY[0..2] OF OpcUa_NodeId.
			foreach (var decl in vardecls.VarDeclarations)
			{
				if (decl.Name == "AvailableStates")
					decl.Type = string.Format("ARRAY[0..{0}] OF OpcUa_NodeId", stateId - 1);
				if (decl.Name == "AvailableTransitions")
					decl.Type = string.Format("ARRAY[0..{0}] OF OpcUa_NodeId", transitionId - 1);
			}
			// This variable holds the number of the active state. The generated Init and To<State>
			// bodies assign it.
			vardecls.VarDeclarations.Add(new VarDeclaration
			{
				Name = "_currentStateNumber",
				Type = "UDINT"
			});

			var declaration = new LStringBuilder();
			_iecTypeDeclarationCreator.AttributesForUaTypeMapping(node, declaration);
			var fb_name = _iecNameCreator.EscapedIdentifier(node.Name);
			declaration.AppendLine($"FUNCTION_BLOCK {fb_name}");
			declaration.AppendLine($"VAR");
			vardecls.AppendTo(declaration);
			declaration.AppendLine($"END_VAR");
			statemachine.DeclarationText = declaration.ToString();
			statemachine.IecTypeName = fb_name;
			statemachine.InitialState = initialState;
			return statemachine;
		}

		/// <summary>
		/// Sets the transition variable's initial value to its number, then resolves the variables
		/// bound to its FromState and ToState references. The transition is recorded only when both
		/// resolve, but its number is used up either way.
		/// </summary>
		private void AddTransition(StateMachineDeclaration statemachine, VarDeclarationList vardeclarations, VarDeclaration vardecl, ref int transitionId)
		{
			vardecl.Initial = $"(TransitionNumber := {transitionId})";
			transitionId++;
			// Single throws unless exactly one reference of each kind exists.
			var transitionFromHasState = UaModel.GetReferences(vardecl.SourceInstanceAsn, ReferenceTypeIds.FromState, false).Single();
			var transitionToHasState = UaModel.GetReferences(vardecl.SourceInstanceAsn, ReferenceTypeIds.ToState, false).Single();
			var fromVariable = vardeclarations.GetVarNameFor(transitionFromHasState);
			var toVariable = vardeclarations.GetVarNameFor(transitionToHasState);
			if (fromVariable != null && toVariable != null)
				statemachine.AddTransition(fromVariable, toVariable, vardecl.Name);
		}

		/// <summary>
		/// Numbers a state variable and records it together with the variable name found for its
		/// first HasSubStateMachine reference. When several states are of InitialStateType, the
		/// last one processed becomes the initial state.
		/// </summary>
		private void AddState(StateMachineDeclaration statemachine, VarDeclarationList vardeclarations, ref int stateId, ref string initialState, VarDeclaration vardecl)
		{
			if (UaModel.IsOfType(vardecl.SourceNode, ObjectTypeIds.InitialStateType))
				initialState = vardecl.Name;
			var statenumberNode = UaModel.GetReferences(vardecl.SourceInstanceAsn, ReferenceTypeIds.HasSubStateMachine, false).FirstOrDefault();
			var statenumberDecl = vardeclarations.GetVarNameFor(statenumberNode);
			vardecl.Initial = $"(StateNumber := {stateId})";
			stateId++;
			statemachine.AddState(vardecl.Name, statenumberDecl);
		}

		private InformationModel UaModel { get; }
	}

	/// <summary>
	/// Holds the generation data filled by the creator. States is keyed by variable name, so adding
	/// the same state twice throws. Transitions keeps insertion order, which is the branch order in
	/// the generated bodies.
	/// </summary>
	sealed class StateMachineDeclaration
	{
		public string IecTypeName;
		public string DeclarationText;
		public string InitialState;
		public readonly Dictionary<string, StateInfo> States = new Dictionary<string, StateInfo>();
		public readonly List<TransitionInfo> Transitions = new List<TransitionInfo>();

		public const string c_InitName = "Init";

		public void AddState(string name, string subStateMachineOrNull)
		{
			States.Add(name, new StateInfo(this, name, subStateMachineOrNull));
		}

		public void AddTransition(string fromState, string toState, string transitionName)
		{
			Transitions.Add(new TransitionInfo(this, fromState, toState, transitionName));
		}

		public string InitDecl()
		{
			return "METHOD Init";
		}

		public string InitBody()
		{
			// Without an initial state, Init gets an empty body.
			if (InitialState != null)
				return "_currentStateNumber := " + InitialState + ".StateNumber;";
			return "";
		}

		public sealed class StateInfo
		{
			public readonly StateMachineDeclaration StateMachine;
			public readonly string Name;
			public readonly string SubstateMachineName;

			public StateInfo(StateMachineDeclaration statemachine, string name, string substateMachineName)
			{
				StateMachine = statemachine;
				Name = name;
				SubstateMachineName = substateMachineName;
			}

			/// <summary>
			/// Compares each transition's target with this state's variable name, evaluated lazily
			/// over the shared list.
			/// </summary>
			public IEnumerable<TransitionInfo> IngoingTransitions()
			{
				return StateMachine.Transitions.Where(t => t.ToState == Name);
			}

			public string ToStateName()
			{
				return "To" + Name;
			}

			public string ToStateDecl()
			{
				return "METHOD PUBLIC " + ToStateName();
			}

			public string ToStateBody()
			{
				// Each incoming transition becomes a branch that compares the current state number
				// with its source state. For T1 from Idle to Running, the branch tests
				// _currentStateNumber = Idle.StateNumber and calls OnT1(). After the branches, the
				// state number is assigned Running.StateNumber.
				var body = IECCodeGenerator.CreateIfStatementFromBranches(
					IngoingTransitions().Select(t => ("_currentStateNumber = " + t.FromState + ".StateNumber", t.TransitionBody())));
				body = body + "_currentStateNumber := " + Name + ".StateNumber;";

				// A state with a sub state machine variable also calls that variable's Init on a
				// new line.
				if (SubstateMachineName != null)
				{
					body += Environment.NewLine;
					body = body + SubstateMachineName + ".Init();";
				}
				return body;
			}

			public override string ToString() => Name;
		}

		public sealed class TransitionInfo
		{
			public readonly StateMachineDeclaration StateMachine;
			public readonly string FromState;
			public readonly string ToState;
			public readonly string TransitionName;

			public TransitionInfo(StateMachineDeclaration stateMachine, string fromState, string toState, string transitionName)
			{
				StateMachine = stateMachine;
				FromState = fromState;
				ToState = toState;
				TransitionName = transitionName;
			}

			public string OnTransitionName()
			{
				return "On" + TransitionName;
			}

			public string OnTransitionDecl()
			{
				return "METHOD PRIVATE " + OnTransitionName();
			}

			/// <summary>
			/// Builds the tab-indented call to the handler, which ToStateBody uses as a branch
			/// body.
			/// </summary>
			public string TransitionBody()
			{
				var body = new List<string>();
				body.Add(OnTransitionName() + "();");
				return "\t" + string.Join(System.Environment.NewLine + "\t", body);
			}

			public override string ToString() => FromState + " -> " + ToState;
		}
	}
}
