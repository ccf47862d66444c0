/*
 * Wires unit conversion renames into the automatic refactoring service. It announces one available
 * operation, a rename in the unit conversion context, and defines no new contexts or operations of
 * its own. AutoRenameUnitConversionEnabled reports whether that operation is switched on.
 * TryQueryAndPerformRenameOfVariable hands a rename to the service only when the new name is
 * non-empty and the old name exists in the edited object's signature.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionRefactoring
{
	[TypeGuid("{F5219F1D-9AD1-4A4D-93AD-3FDE0768B2C6}")]
	public class AutoRefactoringHelper : IAutomaticRefactoringOperationDefiner
	{
		/// <summary>
		/// Fixed Guids of the refactoring context and the rename operation; both are used to look
		/// up configuration and to call the rename.
		/// </summary>
		private static readonly Guid s_configContextUnitConversion = new Guid("{8570B66C-2525-4DBD-A357-FB95A48146A5}");
		private static readonly Guid s_configDescRenameUnitConversion = new Guid("{945a0fb5-0f97-42c3-9f4c-89b0f455f19e}");

		/// <summary>
		/// Resolved from the refactoring configuration on first use and then reused for the process
		/// lifetime.
		/// </summary>
		private static readonly Lazy<IAutomaticRefactoringOperationContext> s_context =
			new Lazy<IAutomaticRefactoringOperationContext>(
				() => { return APEnvironment.RefactoringService.Configuration.ContextByGuid(s_configContextUnitConversion); });
		private static readonly Lazy<IAutomaticRefactoringOperationInfo> s_renameUnitConversion =
			new Lazy<IAutomaticRefactoringOperationInfo>(
				() => { return APEnvironment.RefactoringService.Configuration.OperationByGuid(s_configDescRenameUnitConversion); });

		/// <summary>
		/// Yields nothing, because this helper defines no new contexts.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts
		{
			get { yield break; }
		}

		/// <summary>
		/// Yields nothing, because this helper defines no new operations.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations
		{
			get { yield break; }
		}

		public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations
		{
			// The single pair the helper offers: rename within the unit conversion context.
			get { yield return new KeyValuePair<Guid, Guid>(s_configContextUnitConversion, s_configDescRenameUnitConversion); }
		}

		internal static bool AutoRenameUnitConversionEnabled
		{
			get
			{
				// The && stops early, so the lazy lookups only run when the helper is an
				// IAutomaticRefactoringHelper2.
				return APEnvironment.RefactoringService.AutomaticRefactoringHelper is IAutomaticRefactoringHelper2 &&
				APEnvironment.RefactoringService.Configuration.IsEnabled(s_context.Value, s_renameUnitConversion.Value);
			}
		}

		internal static AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(string stOldName, string stNewName, IEditor objectEditor)
		{
			// A null or empty new name skips everything and returns OmittedOrSkipped.
			if (!string.IsNullOrEmpty(stNewName))
			{
				IPreCompileContext context;
				var signature = APEnvironment.LanguageModelMgr.FindSignature(objectEditor.ObjectGuid, out context);

				// The rename is requested only if the old name is found in the signature of the
				// edited object.
				if (signature != null && signature[stOldName] != null)
				{
					// The cast throws unless the helper is an IAutomaticRefactoringHelper2, which
					// is the same type test that AutoRenameUnitConversionEnabled makes. The edited
					// object's Guid is passed twice.
					return ((IAutomaticRefactoringHelper2)APEnvironment.RefactoringService.AutomaticRefactoringHelper).TryQueryAndPerformRenameOfVariable(
						s_configContextUnitConversion,
						s_configDescRenameUnitConversion,
						objectEditor.ProjectHandle,
						objectEditor.ObjectGuid,
						objectEditor.ObjectGuid,
						stOldName,
						stNewName);
				}
			}

			return AutomaticRefactoringQueryResult.OmittedOrSkipped;
		}
	}
}
