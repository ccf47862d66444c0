/*
 * Tells the refactoring service which existing context and operation pairs autodeclare uses, and
 * wraps that service for renaming, adding and moving variables. The helper, the context and the
 * two operation infos are resolved lazily on first use and then cached in static Lazy fields. The
 * enabled properties read and write the service configuration only when the helper implements
 * IAutomaticRefactoringHelper3, and they read as false otherwise. TryRename, TryAdd and TryMove
 * forward to that helper with the autodeclare GUIDs and AutoDeclare.ProjectHandle.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AutoDeclare
{
	[TypeGuid("{e4ab0975-5ffc-4164-af12-d2d7a3e5ba39}")]
	internal class Refactoring : IAutomaticRefactoringOperationDefiner
	{
		/// <summary>
		/// Context GUID under which both operations below are looked up and queried.
		/// </summary>
		internal static readonly Guid ConfigContext_Autodeclare = new Guid("{7EE2F968-962F-40AA-9698-18718AFEC41C}");

		internal static readonly Guid ConfigDesc_AddRemoveVar = new Guid("{593FBCFF-4939-4CAB-B5EE-DAB377B884A6}");
		internal static readonly Guid ConfigDesc_RenameVar = new Guid("{0A695B9E-82A0-4756-8DE3-714931EE2CF1}");

		#region static members

		/// <summary>
		/// The as-cast gives null when the service helper lacks IAutomaticRefactoringHelper3; Lazy
		/// caches that null too, so the check runs only once.
		/// </summary>
		static readonly Lazy<IAutomaticRefactoringHelper3> s_autoRefactoringHelper3
			= new Lazy<IAutomaticRefactoringHelper3>(() => APEnvironment.RefactoringService.AutomaticRefactoringHelper as IAutomaticRefactoringHelper3);

		static readonly Lazy<IAutomaticRefactoringOperationContext> s_context
			= new Lazy<IAutomaticRefactoringOperationContext>(() => APEnvironment.RefactoringService.Configuration.ContextByGuid(Refactoring.ConfigContext_Autodeclare));
		static readonly Lazy<IAutomaticRefactoringOperationInfo> s_addRemoveVariable
			= new Lazy<IAutomaticRefactoringOperationInfo>(() => APEnvironment.RefactoringService.Configuration.OperationByGuid(Refactoring.ConfigDesc_AddRemoveVar));
		static readonly Lazy<IAutomaticRefactoringOperationInfo> s_RenameVariable
			= new Lazy<IAutomaticRefactoringOperationInfo>(() => APEnvironment.RefactoringService.Configuration.OperationByGuid(Refactoring.ConfigDesc_RenameVar));

		/// <summary>
		/// Can be null. The enabled properties check it, but the Try methods call it directly, so
		/// callers need a non-null helper first.
		/// </summary>
		internal static IAutomaticRefactoringHelper3 AutomaticRefactoringHelper3 => Refactoring.s_autoRefactoringHelper3.Value;

		internal static bool AutoAddRemoveVariableEnabled
		{
			get
			{
				// False without the helper, whatever the configuration holds.
				return Refactoring.AutomaticRefactoringHelper3 != null && APEnvironment.RefactoringService.Configuration
				                                                                                       .IsEnabled(Refactoring.s_context.Value, Refactoring.s_addRemoveVariable.Value);
			}
			set
			{
				// Without the helper the assignment is silently dropped.
				if (Refactoring.AutomaticRefactoringHelper3 != null)
				{
					APEnvironment.RefactoringService.Configuration.SetEnabled(Refactoring.s_context.Value, Refactoring.s_addRemoveVariable.Value, value);
				}
			}
		}

		/// <summary>
		/// Same pattern as AutoAddRemoveVariableEnabled, but for the rename operation.
		/// </summary>
		internal static bool AutoRenameVariableEnabled
		{
			get
			{
				return Refactoring.AutomaticRefactoringHelper3 != null && APEnvironment.RefactoringService.Configuration.IsEnabled(Refactoring.s_context.Value, Refactoring.s_RenameVariable.Value);
			}
			set
			{
				if (Refactoring.AutomaticRefactoringHelper3 != null)
				{
					APEnvironment.RefactoringService.Configuration.SetEnabled(Refactoring.s_context.Value, Refactoring.s_RenameVariable.Value, value);
				}
			}
		}

		internal static AutomaticRefactoringQueryResult TryRename(IAutoDeclareObject selectedObject, string oldName, string newName)
		{
			// The selected object's GUID is passed for both GUID arguments.
			return Refactoring.AutomaticRefactoringHelper3.TryQueryAndPerformRenameOfVariable(Refactoring.ConfigContext_Autodeclare, Refactoring.ConfigDesc_RenameVar,
			                                                                                  AutoDeclare.ProjectHandle, selectedObject.ObjectGuid, selectedObject.ObjectGuid, oldName, newName,
			                                                                                  true);
		}

		internal static AutomaticRefactoringQueryResult TryAdd(IAutoDeclareObject selectedObject, VarDeclaration declaration)
		{
			return Refactoring.AutomaticRefactoringHelper3.TryQueryAndPerformAdditionOfVariable(Refactoring.ConfigContext_Autodeclare, Refactoring.ConfigDesc_AddRemoveVar,
			                                                                                    AutoDeclare.ProjectHandle, selectedObject.ObjectGuid, selectedObject.ObjectGuid, declaration,
			                                                                                    true);
		}

		public static AutomaticRefactoringQueryResult TryMove(Guid oldGuid, string oldName, IAutoDeclareObject selectedObject, VarDeclaration declaration)
		{
			// Moves from oldGuid to the selected object under the add/remove operation GUID,
			// because no separate move operation is configured here.
			return AutomaticRefactoringHelper3.TryQueryAndPerformMoveOfVariable(ConfigContext_Autodeclare, ConfigDesc_AddRemoveVar,
			                                                                    AutoDeclare.ProjectHandle, oldGuid, oldGuid, oldName,
			                                                                    selectedObject.ObjectGuid, selectedObject.ObjectGuid, declaration,
			                                                                    true);
		}


		#endregion

		#region IAutomaticRefactoringOperationDefiner Members

		/// <summary>
		/// Empty, like DefinedOperations: no new contexts or operations are defined, and the pairs
		/// used are listed only in AvailableOperations.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts
		{
			get
			{
				yield break;
			}
		}

		public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations
		{
			get
			{
				yield break;
			}
		}

		public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations
		{
			get
			{
				// Builds a new array on each call that pairs the autodeclare context with each of
				// its two operations.
				return new KeyValuePair<Guid, Guid>[]
				{
					new KeyValuePair<Guid, Guid>(ConfigContext_Autodeclare, ConfigDesc_AddRemoveVar),
					new KeyValuePair<Guid, Guid>(ConfigContext_Autodeclare, ConfigDesc_RenameVar),
				};
			}
		}

		#endregion
	}
}
