using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	/// <summary>
	/// This class provides methods that manage the client-side keyboard mapping table that is used by the editor
	/// as well as by the online aspect of the visualization.
	/// </summary>
	public class HotkeysMappingTable
	{
		/// <summary>
		/// A guid in string form shall guarantee uniqueness (hopefully) of global variable name.
		/// </summary>
		private const string UniquenessGuid = "52CCF8F172854";
		
		/// <summary>
		/// Prefix for constants in key mapping table.
		/// </summary>
		private const string KeyMappingConstantPrefix = "KM_";
		
		/// <summary>
		/// The name of the global variable list that declares the constants of the key mapping table.
		/// </summary>
		public const string GVLName = "KEYMAP" + UniquenessGuid;	// upper/lower case doesn't matter since variable is declared in a global list.

		/// <summary>
		/// Create a fully qualified name for a key constant in the key mapping table.
		/// </summary>
		/// <param name="stCanonicalKey">the canonical key name of a hotkey instance (might be from event hotkey handler or client side online hotkey handler)</param>
		/// <returns>a string that references the key constant in key mapping table</returns>
		public static string GetQualifiedKeyVariableName(string stCanonicalKey)
		{
			if (stCanonicalKey == null)
				throw new System.ArgumentNullException("stCanonicalKey");
			
			// For key name "F1" this yields the GVL name followed by ".KM_F1".
			return string.Format("{0}.{1}{2}", GVLName, KeyMappingConstantPrefix, stCanonicalKey);
		}
		/// <summary>
		/// Create an expression that can be used in generated code to reference a key stored in key mapping table.
		/// </summary>
		/// <param name="canonicalKey">the canonical key name of a hotkey instance (might be from event hotkey handler or client side online hotkey handler)</param>
		/// <param name="lmHelp">a helper class to create language model constructs</param>
		/// <returns>a language model construct that can stand in ST code to reference a key stored in key mapping table</returns>
		public static IExpression GetQualifiedKeyVariableExpr(string canonicalKey, LanguageModelHelper lmHelp)
		{
			if (canonicalKey == null)
				throw new System.ArgumentNullException("canonicalKey");
			if (lmHelp == null)
				throw new System.ArgumentNullException("lmHelp");
			// The access has the same form as the string from GetQualifiedKeyVariableName, so both
			// ways of referencing a key resolve to the same constant.
			return lmHelp.Builder.CreateCompoAccessExpression(
				null, 
				lmHelp.CreateVarExpr(GVLName),
				lmHelp.CreateVarExpr(KeyMappingConstantPrefix + canonicalKey));
		}
		/// <summary>
		/// Create the declaration of the global variable list that contains the key mapping table.
		/// The table is filled with the canonical key names provided by <paramref name="provider"/>.
		/// </summary>
		/// <param name="provider">the provider that specifies which key names can occur in application or editor</param>
		/// <returns>the declaration of the global variable list</returns>
		public static string GetMappingTableDeclaration(IAvailableHotkeysProvider provider)
		{
			// Without a provider no table is generated and callers receive null.
			if (provider == null) 
				return null;

			string[] availableKeys = provider.AvailableKeys;

			// The capacity is an estimate of about 23 characters per key line plus a header; the
			// builder grows if it is exceeded.
			StringBuilder decl = new StringBuilder(100 + 23 * availableKeys.Length);

		    if (CompilerVersions.GE_V34_3)
		    {
		        // -> CD0241:
                // Neither qualified_only nor hide make the variable unaffected by the target manager functionality
                // of the library manager. Therefore we need to tell the target manager
                // to ignore this library.
                decl.AppendLine(string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 33554432L));
                decl.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_LINK_ALWAYS));
            }
			// qualified_only forces references through the GVL name, which is how
			// GetQualifiedKeyVariableName builds them.
			decl.AppendLine("{attribute 'qualified_only'}");
			decl.AppendLine("{attribute 'hide'}");
			decl.AppendLine("VAR_GLOBAL CONSTANT");
			// The provider's array is sorted in place, so its order changes for the provider as
			// well; the sort makes the declaration order stable.
			System.Array.Sort(availableKeys);
			foreach (string key in availableKeys)
			{
				decl.AppendLine(
					string.Format("{0}{1} : UINT := {2};", 
					KeyMappingConstantPrefix, key, provider.GetKeyCodeByCanonicalKeyName(key)));
			}
			decl.AppendLine("END_VAR");

			return decl.ToString();
		}
	}
}
