namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.ImplementationObject;
	using System;
	using System.Linq;

	/// <summary>
	/// Utility class for accessing the plugin's options in the options registry.
	/// </summary>
	internal static class Options {
		/// <summary>
		/// The forced placement of option keys for this plugin.
		/// </summary>
		internal const PELTELOR.ElreVia.Core.Options.OptionRoot OptionRoot = OptionRoot.User;

		/// <summary>
		/// The sub key below the option root for all option-values specific to this plugin.
		/// </summary>
		internal const string SUB_KEY = "{6C08473A-63C9-4952-92A6-FF0692897DE9}";

		#region KEYS
		/// <summary>
		/// The value-key to read/write the IDs of the languages the plugin uses.
		/// </summary>
		private const string LANGUAGE_GUID = "LANGUAGE_GUID";

		/// <summary>
		/// The key below which the disabled operations are stored per context.
		/// </summary>
		private const string DISABLED_AUTOMATICS = "DISABLED_AUTOMATICS";

		/// <summary>
		/// The value-key to store whether or not to show a preview for performed refactorings
		/// </summary>
		private const string PREVIEW_REFACTORING_CHANGES = "PREVIEW_REFACTORING_CHANGES";
		#endregion


		/// <summary>
		/// The root-directory of the plugin's options in the options registry.
		/// </summary>
		private static PELTELOR.ElreVia.Core.Options.IOptionKey OptionKey {
			// Recomputed on every access, going through GetRootKey and CreateSubKey each time.
			// Nothing is cached, so callers that need the key twice hold it in a local.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot).CreateSubKey(SUB_KEY); }
		}

		#region OPERATIONS
		/// <summary>
		/// Determines whether a given operation on a context is enabled.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="operation"></param>
		/// <returns></returns>
		internal static bool IsEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation) {
			// Stored layout is SUB_KEY/DISABLED_AUTOMATICS/<context id>/<operation id>. Only
			// disabled operations get a key, so any missing level means enabled, and an empty
			// store enables everything.
			var disabledOperationsContextKey = OptionKey.OpenSubKey(DISABLED_AUTOMATICS);
			if (disabledOperationsContextKey == null)
				return true;

			// Key names are Guid.ToString() in "D" form, lowercase with hyphens, e.g.
			// "c6a6b571-c6f2-4a09-8ebb-1f2deb410280" for ConfigContext_TabDeclEdit.
			var disabledOperationsOperationKey = disabledOperationsContextKey.OpenSubKey(context.Id.ToString());
			if (disabledOperationsOperationKey == null)
				return true;

			return !disabledOperationsOperationKey.HasSubKey(operation.Id.ToString());
		}

		/// <summary>
		/// Enables an operation on a context
		/// </summary>
		/// <param name="context"></param>
		/// <param name="operation"></param>
		internal static void EnableOperation(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation) {
			// Kept in a local so the same plugin key is used for the final prune.
			var pluginOptionKey = OptionKey;

			var disabledOperationsContextKey = pluginOptionKey.OpenSubKey(DISABLED_AUTOMATICS);
			if (disabledOperationsContextKey == null)
				return;

			var disabledOperationsOperationKey = disabledOperationsContextKey.OpenSubKey(context.Id.ToString());
			if (disabledOperationsOperationKey == null)
				return;

			// After the operation key is removed, empty parents are pruned bottom-up, so the store
			// holds only disabled entries.
			disabledOperationsOperationKey.DeleteSubKey(operation.Id.ToString());
			if (0 == disabledOperationsOperationKey.SubKeyNames.Length)
				disabledOperationsContextKey.DeleteSubKey(context.Id.ToString());
			if (0 == disabledOperationsContextKey.SubKeyNames.Length)
				pluginOptionKey.DeleteSubKey(DISABLED_AUTOMATICS);
		}

		/// <summary>
		/// Disables an operation on a context
		/// </summary>
		/// <param name="context"></param>
		/// <param name="operation"></param>
		internal static void DisableOperation(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation) {
			// Creates each missing level. Only the existence of the innermost key is read back; no
			// value is written.
			OptionKey.CreateSubKey(DISABLED_AUTOMATICS).
				CreateSubKey(context.Id.ToString()).
				CreateSubKey(operation.Id.ToString());
		}
		#endregion



		#region LANGUAGE
		/// <summary>
		/// The language to use for new the methods/properties that a refactoring operation creates.
		/// Use ST by default.
		/// </summary>
		public static IImplementationObjectFactory LanguageForCreatedImplementations {
			get {
				var optionKey = OptionKey;
				Guid? fileId = null;
				// A value stored with another type is treated as unset.
				if (optionKey.HasValue(LANGUAGE_GUID, typeof(Guid)))
					fileId = optionKey[LANGUAGE_GUID] as Guid?;

				//IF the user has selected a language: 
				// use this language for creating the objects that require implementations
				if (fileId.HasValue) {
					// Guid.Empty counts as no selection. Precedence is a stored GUID matching a
					// suitable factory, then the ST factory, then the first suitable factory. The
					// result is null when none is suitable.
					var nullGuid = Guid.Empty;
					Guid? tempGuid = fileId;
					//IF the selected language is valid
					if ((tempGuid.HasValue ? tempGuid.GetValueOrDefault() != nullGuid : false)) {
						//IF the language is available and suitable
						foreach (var factory in Common.SuitableImplementationObjectFactories.Value) {
							nullGuid = TypeGuidAttribute.FromObject(factory).Guid;
							tempGuid = fileId;
							if (nullGuid == tempGuid.GetValueOrDefault()) {
								//THEN use the selected language
								return factory;
							}
						}
					}
				}

				//IF no language has been selected or the selected language is not suitable
				// but the ST language is available and suitable
				//THEN use the ST language
				foreach (var factory in Common.SuitableImplementationObjectFactories.Value) {
					if (TypeGuidAttribute.FromObject(factory).Guid == GUID_ST_FACTORY) {
						return factory;
					}
				}

				//OTHERWISE use the first suitable language found
				return Common.SuitableImplementationObjectFactories.Value.FirstOrDefault();
			}
			// Stores only the factory's type GUID. The getter resolves it again against the
			// suitable factories, so a stored language that is no longer suitable falls back
			// without notice.
			set {
				var optionKey = OptionKey;
				var fileId = TypeGuidAttribute.FromObject(value).Guid;
				optionKey[LANGUAGE_GUID] = fileId;
			}
		}
		/// <summary>
		/// The factory GUID of the ST Language
		/// </summary>
		private static readonly Guid GUID_ST_FACTORY = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
		#endregion


		#region PREVIEW

		/// <summary>
		/// Checks whether or not to preview the changes
		/// </summary>
		public static bool PreviewRefactoringChanges {
			get {
				var optionKey = OptionKey;
				// Defaults to true when no bool value is stored, matching the checked default of
				// the preview box.
				return !optionKey.HasValue(PREVIEW_REFACTORING_CHANGES, typeof(bool))
				   || (bool)optionKey[PREVIEW_REFACTORING_CHANGES];
			}
			set {
				var optionKey = OptionKey;
				optionKey[PREVIEW_REFACTORING_CHANGES] = value;
			}
		}
		#endregion
	}
}
