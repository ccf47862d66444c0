namespace _3S.ElreVia.Refactoring {
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// Acces the refactoring plugin's runtime information
	/// </summary>
	public class RefactoringConfiguration : IRefactoringConfiguration {
		#region CONSTRUCTOR
		private static readonly Guid GUID_SHOW_CONFIG_COMMAND = new Guid("{3E80809E-1BBE-4f49-8667-74991E16FE82}");
		/// <summary>
		/// Taken from RefactoringOptionEditor's TypeGuid attribute, so the page id follows that
		/// attribute.
		/// </summary>
		private static readonly Guid GUID_CONFIG_PAGE = TypeGuidAttribute.FromType(typeof(RefactoringOptionEditor)).Guid;
		#endregion


		#region IRefactoringConfiguration
		/// <summary>
		/// Shows the property view option page for the refactoring plugin.
		/// </summary>
		public void ShowConfigurationDialog() {
			// A command that rejects the page argument throws BatchTooManyArgumentsException. The
			// retry without arguments opens all property pages instead of this one. Any other
			// exception propagates.
			try {
				// first try to execute show options command with page argument
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_SHOW_CONFIG_COMMAND, new[] { GUID_CONFIG_PAGE.ToString() });
			} catch (BatchTooManyArgumentsException) {
				// command takes no arguments -> open all property pages
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_SHOW_CONFIG_COMMAND, new string[0]);
			}
		}

		/// <summary>
		/// Provides a view of all ids and descriptions defined by any 
		/// <see cref="IAutomaticRefactoringOperationDefiner"/>.
		/// </summary>
		public ICollection<IAutomaticRefactoringOperationContext> DefinedAutomaticRefactoringContexts => RefactoringContext.Instances;

		/// <summary>
		/// Provides a view of all ids and descriptions defined by any 
		/// <see cref="IAutomaticRefactoringOperationDefiner"/>.
		/// </summary>
		public ICollection<IAutomaticRefactoringOperationInfo> DefinedAutomaticRefactoringOperations => RefactoringOperationInfo.Instances;

		/// <summary>
		/// Looks up a defined context by its id.
		/// </summary>
		/// <param name="guid">The id of the context.</param>
		/// <returns>The context, or null if none is defined with this id.</returns>
		public IAutomaticRefactoringOperationContext ContextByGuid(Guid guid) {
			RefactoringContext result;
			// On a miss TryGetValue leaves result null, and that null is returned.
			RefactoringContext.InstanceDict.TryGetValue(guid, out result);
			return result;
		}

		/// <summary>
		/// Looks up a defined operation by its id.
		/// </summary>
		/// <param name="guid">The id of the operation.</param>
		/// <returns>The operation, or null if none is defined with this id.</returns>
		public IAutomaticRefactoringOperationInfo OperationByGuid(Guid guid) {
			RefactoringOperationInfo result;
			// Null on a miss, as in ContextByGuid.
			RefactoringOperationInfo.InstanceDict.TryGetValue(guid, out result);
			return result;
		}

		/// <summary>
		/// Checks whether an operation is available on a context.
		/// </summary>
		/// <param name="context">The context in which an operation may take place.</param>
		/// <param name="operation">The operation to check for availablity.</param>
		/// <returns>Whether the operation is available on the context.</returns>
		public bool IsAvailable(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation) {
			// A null context or operation gives false rather than throwing.
			return (context != null)
				&& (operation != null)
				&& context.AvailableOperations.Contains(operation.Id);
		}

		/// <summary>
		/// Checks whether an operation on a context is enabled. This returns a meaningful
		/// resultvalue only, if the operation is available, in the given context.
		/// </summary>
		/// <param name="context">The context in which an operation may take place.</param>
		/// <param name="operation">The operation to check for availablity.</param>
		/// <returns>Whether the operation is enabled on the context.</returns>
		public bool IsEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation) {
			// Availability is checked first, so an unavailable pair is reported as disabled
			// whatever the store says. Options.IsEnabled on its own defaults to true.
			return (IsAvailable(context, operation))
				&& Options.IsEnabled(context, operation);
		}

		/// <summary>
		/// Sets the status of an available operation on a context to (en/dis)abled.
		/// </summary>
		/// <param name="context">The context in which an operation may take place.</param>
		/// <param name="operation">The operation to set state for.</param>
		/// <param name="bEnabled">Whether the operation is enabled.</param>
		public void SetEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation, bool bEnabled) {
			// Availability is not checked here; a pair can be stored as disabled even if the
			// context does not offer the operation.
			if (bEnabled)
				Options.EnableOperation(context, operation);
			else
				Options.DisableOperation(context, operation);
		}

		/// <summary>
		/// The language to create new implementation objects in.
		/// Defaults to <see cref="IImplementationObjectFactory"/> with GUID_ST_FACTORY.
		/// </summary>
		public IImplementationObjectFactory LanguageForCreatedImplementations {
			get { return Options.LanguageForCreatedImplementations; }
			set { Options.LanguageForCreatedImplementations = value; }
		}

		/// <summary>
		/// Lists the languages/implementation object factories to which a refactoring could be applied.
		/// </summary>
		public ICollection<IImplementationObjectFactory> AvailableImplementationFactories {
			// The same sequence the language getter searches, so a language picked from this list
			// can be resolved by that getter.
			get { return Common.SuitableImplementationObjectFactories.Value; }
		}
		#endregion
	}
}
