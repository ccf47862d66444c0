/*
 * Publishes the built-in refactoring contexts and operations as pairs of a GUID and a localized
 * description. RefactoringContext and RefactoringOperationInfo read these pairs from every
 * registered definer into lookup dictionaries keyed by GUID. The options page then lists, for each
 * context, the operations that the AvailableOperations pairs attach to it.
 */
namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Refactoring.Properties;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// An <see cref="IAutomaticRefactoringOperationDefiner"/> implementation
	/// for all predefined types that define automatic operations.
	/// </summary>
	[TypeGuid("{222144D2-D3EE-474A-949E-134D14A0FF09}")]
	public class DefaultAutomaticOperationDefinitions : IAutomaticRefactoringOperationDefiner {
		/// <summary>
		/// Context IDs are dictionary keys, and Options stores disabled operations under subkeys
		/// named after context.Id.ToString(). Changing a GUID here therefore orphans settings
		/// already saved for that context.
		/// </summary>
		internal static readonly Guid 
			ConfigContext_TabDeclEdit  = new Guid("{C6A6B571-C6F2-4A09-8EBB-1F2DEB410280}")
		   ,ConfigContext_Navigator    = new Guid("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}")
		   ,ConfigContext_Autodeclare  = new Guid("{7EE2F968-962F-40AA-9698-18718AFEC41C}")
		   ,ConfigContext_MappingEditor = new Guid("{5645C603-1246-44CD-BE36-C900D71D60AB}")
		   ,ConfigContext_General       = new Guid("{67084AD5-74EA-40D8-8689-D1CD3987AD48}")
		   ,ConfigContext_UnitConversion = new Guid("{8570B66C-2525-4DBD-A357-FB95A48146A5}");
		/// <summary>
		/// Operation IDs are the values in AvailableOperations pairs, and each one names a registry
		/// subkey below its context's subkey when that operation is disabled.
		/// </summary>
		internal static readonly Guid 
			ConfigDesc_AddRemoveObject = new Guid("{4BDB3077-8AF4-48F5-9AB8-AC223C47E2AC}")
			,ConfigDesc_AddRemoveVar   = new Guid("{593FBCFF-4939-4CAB-B5EE-DAB377B884A6}")
			,ConfigDesc_AddVar         = new Guid("{51516466-6933-42B8-A95B-AF8F47F6171E}")
			,ConfigDesc_LibChange      = new Guid("{7809B172-C136-4917-8343-3500EC26B45F}")
			,ConfigDesc_RenameObject   = new Guid("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}")
			,ConfigDesc_RenameVar      = new Guid("{0A695B9E-82A0-4756-8DE3-714931EE2CF1}")
			,ConfigDesc_RenameUnitConversion		= new Guid("{945a0fb5-0f97-42c3-9f4c-89b0f455f19e}")
			,ConfigDesc_ReorderVar     = new Guid("{85D02517-65C1-4941-86B6-F7C6AC0DE932}");

		/// <summary>
		/// Provides a complete list of available contexts to a <see cref="RefactoringOptionEditor"/>.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts {
			get {
				// A new dictionary is built on each read, and the collection initializer calls
				// Add, so a duplicated GUID would throw ArgumentException.
				return new Dictionary<Guid, string> {
					{ConfigContext_TabDeclEdit, Resources.ConfigContext_TabDeclEdit},
					{ConfigContext_Navigator, Resources.ConfigContext_Navigator},
					{ConfigContext_Autodeclare, Resources.ConfigContext_Autodeclare},
					{ConfigContext_MappingEditor, Resources.ConfigContext_MappingEditor},
					{ConfigContext_General, Resources.ConfigContext_General},
					{ConfigContext_UnitConversion, Resources.ConfigContext_UnitConversion}
				};
			}
		}

		/// <summary>
		/// Provides a complete list of defined refactoring operations to a <see cref="RefactoringOptionEditor"/>.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations {
			get {
				// When another definer reuses one of these GUIDs,
				// RefactoringOperationInfo.CreateDictionary overwrites by key, so the last definer
				// read supplies the description.
				return new Dictionary<Guid, string> {
					{ConfigDesc_AddRemoveObject, Resources.ConfigDesc_AddRemoveObject},
					{ConfigDesc_AddRemoveVar, Resources.ConfigDesc_AddRemoveVar},
					{ConfigDesc_AddVar, Resources.ConfigDesc_AddVar},
					{ConfigDesc_LibChange, Resources.ConfigDesc_LibChange},
					{ConfigDesc_RenameObject, Resources.ConfigDesc_RenameObject},
					{ConfigDesc_RenameVar, Resources.ConfigDesc_RenameVar},
					{ConfigDesc_ReorderVar, Resources.ConfigDesc_ReorderVar},
					{ConfigDesc_RenameUnitConversion, Resources.ConfigDesc_RenameUnitConversion}
				};
			}
		}

		/// <summary>
		/// Provides a complete list of the operations available on each context to a <see cref="RefactoringOptionEditor"/>.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations {
			// Attaches no operation to any context. For a context that no other definer fills,
			// IsAvailable and IsEnabled return false, and RefactoringConfigControl leaves that
			// context off the options page.
			get { yield break; }
		}
	}
}
