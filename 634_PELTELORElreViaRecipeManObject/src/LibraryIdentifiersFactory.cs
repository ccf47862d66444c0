/*
 * Picks the set of recipe library identifier strings that callers are to use and reports when that
 * set changes. CreateLibraryIdentifiers returns one of two kinds: the unprefixed names of
 * PublishSymbolsLibraryIdentifiers, or a NamespacePrefixedLibraryIdentifiers that puts a namespace
 * prefix in front of those same names. The prefix comes from the engine's OEM customization when
 * one is present. Every call stores its result in shared static state, and from the second call
 * on, a result that is not Equals to the previous one raises LibraryIdentifersChanged to the
 * weakly held subscribers. The prefixed class takes every base name from an internal
 * PublishSymbolsLibraryIdentifiers, so a name edited there changes in both sets.
 */
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Verschiedene Möglichkeiten zur Consumption
	/// </summary>
	public static class LibraryIdentifiersFactory
	{
		/// <summary>
		/// Liefert die aktuell zu benutzenden LibraryIdentifiers
		/// </summary>
		public static ILibraryIdentifiers CreateLibraryIdentifiers(IMetaObject mo)
		{
			// Neue Identifiers
			ILibraryIdentifiers newIdentifiers;
			// When the flag CompilerVersions.LT_32_1_1 is set, plain unprefixed names are used and
			// the OEM customization is not read at all.
			if (CompilerVersions.LT_32_1_1)
			{
				newIdentifiers = new PublishSymbolsLibraryIdentifiers();
			}
			else
			{
				// The prefix is joined directly to each symbol name: "Recipe_Management." +
				// "IRecipe" gives "Recipe_Management.IRecipe". NamespacePrefixedLibraryIdentifiers
				// adds the dot itself if a configured value lacks it.
				string stDefaultPrefix = "Recipe_Management."; // Trailing "." for namespace!!!
				IOEMCustomization oemCustomization = APEnvironment.Engine.OEMCustomization;
				// An OEM value under section "RecipeManager", key "LibraryNamespace" replaces the
				// default prefix. A value that is empty or only whitespace yields an empty prefix,
				// so the names come out unqualified but are still compared as the prefixed kind.
				if (oemCustomization.HasValue("RecipeManager", "LibraryNamespace"))
				{
					stDefaultPrefix = oemCustomization.GetStringValue("RecipeManager", "LibraryNamespace");
				}
				// A new object is built on every call, so change detection relies on Equals rather
				// than on reference identity.
				newIdentifiers = new NamespacePrefixedLibraryIdentifiers(stDefaultPrefix);
			}

			// Mitteilung, wenn sich die Identifiers geändert haben
			if (s_lastIdentifiers!=null && !newIdentifiers.Equals(s_lastIdentifiers))
			{
				// Storing the new value before raising the event means that a handler calling
				// CreateLibraryIdentifiers again finds an equal stored value and does not raise
				// the event a second time.
				s_lastIdentifiers = newIdentifiers;
				// Not reached on the very first call, because s_lastIdentifiers is still null
				// then; the first result never counts as a change.
				RaiseLibraryIdentifersChanged();
			}
        
			// Also runs when nothing changed, replacing the stored object with an equal one.
			s_lastIdentifiers = newIdentifiers;
			return newIdentifiers;
		}
		/// <summary>
		/// Holds the last result handed out. It is null until the first call and is shared by all
		/// callers of the static factory.
		/// </summary>
		static ILibraryIdentifiers s_lastIdentifiers;

		/// <summary>
		/// Existierende Library Identifiers haben sich geändert
		/// </summary>
		public static event EventHandler LibraryIdentifersChanged
		{
			// Handlers are kept in a WeakMulticastDelegate. Add and remove each store the delegate
			// returned by CombineUnique or Remove back into the field.
			add { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value); }
			remove { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value); }
		}
		static private void RaiseLibraryIdentifersChanged()
		{
			// Raised with a null sender and EventArgs.Empty. Before any handler has been added the
			// field is null, and nothing is raised.
			if (_ehLibraryIdentifiersChanged != null)
				_ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
		}
		static WeakMulticastDelegate _ehLibraryIdentifiersChanged;
	}

	/// <summary>
	/// Identifiers ohne zusätzliche Informationen
	/// </summary>
	class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
	{
		/// <summary>
		/// Each property returns a fixed, unqualified symbol name, and
		/// NamespacePrefixedLibraryIdentifiers builds its names by prefixing these.
		/// </summary>
		public string  IRecipeManager                 { get { return "IRecipeManager"; } }
		public string  IRecipeFactory                 { get { return "IRecipeFactory"; } }
		public string  IRecipe                        { get { return "IRecipe"; } }
		public string  IRecipeDefinition              { get { return "IRecipeDefinition"; } }
		public string  IRecipeSelection               { get { return "IRecipeSelection"; } }
		public string  IPersistentRecipeHelper        { get { return "IPersistentRecipeHelper"; } }
		public string  IRecipeCheckOnStart            { get { return "IRecipeCheckOnStart"; } }
		public string  RecipeManager                  { get { return "RecipeManager"; } }
		public string  RecipeDescription              { get { return "RecipeDescription"; } }
		public string  RecipeCollection               { get { return "RecipeCollection"; } }
		public string  RecipeVariableDescription      { get { return "RecipeVariableDescription"; } }
		public string  RecipeDefinition               { get { return "RecipeDefinition"; } }
		public string  RecipeRemoteVariable           { get { return "RecipeRemoteVariable"; } }
		public string  RecipeRemoteVariables          { get { return "RecipeRemoteVariables"; } }
		/// <summary>
		/// This is the only name here chosen at read time: the flag CompilerVersions.GE_V35_10
		/// decides it on every read, so two reads can differ if that flag changes.
		/// </summary>
		public string  RecipeDoDataSourcesExchange    { get { return CompilerVersions.GE_V35_10 ? "RecipeDoDataSourcesExchange" : "RecipeDoDataServerExchange"; } }
		public string  RecipeDoDataSourcesExchange2   { get { return "RecipeDoDataSourcesExchange2"; } }
		public string  TxtManyFilesPersistantRecipeHelper     { get { return "TxtManyFilesPersistantRecipeHelper"; } }
		/// <summary>
		/// A dotted name; in the prefixed set only its front is qualified, for example
		/// "Recipe_Management.PersistantLoadType.LOAD_MATCHING_VARIABLES_BY_VARIABLENAME".
		/// </summary>
		public string  PersistantLoadType_LOAD_MATCHING_VARIABLES_BY_VARIABLENAME { get { return "PersistantLoadType.LOAD_MATCHING_VARIABLES_BY_VARIABLENAME"; } }
		public string  RecipeMan_FctAnyFromString     { get { return "RecipeMan_FctAnyFromString"; } }
		public string  BinaryManyFilesPersistantRecipeHelper  { get { return "BinaryManyFilesPersistantRecipeHelper"; } }
		public string  RecipeDataValue                { get { return "RecipeDataValue"; } }
		public string  IEC_DataType                   { get { return "IEC_DataType"; } }
		public string  Visu_RecipeCommands            { get { return "Visu_RecipeCommands"; } }
		public string  RecipePStrnCpy                 { get { return "RecipePStrnCpy"; } }
		public string  G_RecipeManager                { get { return "g_RecipeManager"; } }
		public string  G_RecipeManagerHelp            { get { return "g_RecipeManagerHelp"; } }
		public string  GVL_RecipeManCommands_Intern   { get { return "GVL_RecipeManCommands_Intern"; } }
		public string  G_RecipeFactory                { get { return "g_RecipeFactory"; } }
		public string  G_ObsoleteRecipeManagerDataServerReference { get { return "g_RecipeManagerDataServerReference"; } }
		public string  G_RecipeStore                  { get { return "g__storedRecipes"; } }
		public string  G_RecipeManCommandsHelp        { get { return "g_RecipeManCommandsHelp"; } }

		/// <summary>
		/// These strings are upper case while the property names are mixed case, so match symbols
		/// against the returned string, not the property name.
		/// </summary>
		public string  RecipeManager_Version_AtLeast_3_2_0_0      { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_2_0_0"; } }
		public string  RecipeManager_Version_AtLeast_3_2_0_1      { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_2_0_1"; } }
		public string  RecipeManager_Version_AtLeast_3_2_0_2      { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_2_0_2"; } }
		public string  RecipeManager_Version_AtLeast_3_3_0_0      { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_3_0_0"; } }
		public string  RecipeManager_Version_AtLeast_3_3_0_10     { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_3_0_10"; } }
		public string  RecipeManager_Version_AtLeast_3_3_0_20     { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_3_0_20"; } }
		public string  RecipeManager_Version_AtLeast_3_5_5        { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_5_5"; } }
		public string  RecipeManager_Version_AtLeast_3_5_9        { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_5_9"; } }
		public string  RecipeManager_Version_AtLeast_3_5_10       { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_5_10"; } }
		public string  RecipeManager_Version_AtLeast_3_5_14       { get { return "RECIPEMANAGER_VERSION_ATLEAST_3_5_14"; } }
		public string  IRecipeSelectionWithCompare    { get { return "IRecipeSelectionWithCompare"; } }
		public string  IRecipeWithCompare             { get { return "IRecipeWithCompare"; } }

		#region Equals
		public override bool Equals(object obj)
		{
			// Any two instances of this class are equal, so CreateLibraryIdentifiers raises no
			// event when it returns this kind twice in a row. An instance never equals a
			// NamespacePrefixedLibraryIdentifiers, even one with an empty prefix.
			if (!(obj is PublishSymbolsLibraryIdentifiers))
				return false;
			return true;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion
	}

	/// <summary>
	/// Identifiers mit baustelleninterner Bezeichnung, Ortsbezug wird jeweils
	/// relativ zu stDefaultPrefix angegeben.
	/// </summary>
	class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
	{
		/// <summary>
		/// Null is rejected, but an empty or whitespace prefix is accepted and gives unqualified
		/// names.
		/// </summary>
		public NamespacePrefixedLibraryIdentifiers(string stDefaultPrefix)
		{
			if (stDefaultPrefix == null)
				throw new ArgumentNullException("stDefaultPrefix");
			// Normalizes the prefix once, so every property getter can simply concatenate.
			_stPrefix = GetNamespaceAndPrefix(stDefaultPrefix, out _stDefaultNamespace);
		}
		string _stPrefix;
		/// <summary>
		/// Namespace part of the prefix without its trailing dot, set by GetNamespaceAndPrefix
		/// through its out parameter.
		/// </summary>
		string _stDefaultNamespace;
		/// <summary>
		/// Trims stOrg and adds a trailing dot unless the result is empty, then returns that prefix
		/// and gives the namespace as the prefix without its last character. For example, "
		/// Recipe_Management " gives prefix "Recipe_Management." and namespace "Recipe_Management";
		/// "A.B." stays "A.B." with namespace "A.B"; "   " gives "" and "".
		/// </summary>
		static string GetNamespaceAndPrefix(string stOrg, out string stNamespace)
		{
			// Debug.Assert checks only in debug builds; the constructor's null check is what holds
			// in release builds.
			Debug.Assert(stOrg != null);
			string stPrefix = stOrg.Trim();
			if (stPrefix.Length != 0)
			{
				if (!stPrefix.EndsWith("."))
					stPrefix = stPrefix + ".";
			}
			// A non-empty prefix ends in "." at this point, so Substring drops exactly that dot.
			stNamespace = stPrefix.Length != 0 ? stPrefix.Substring(0, stPrefix.Length - 1) : string.Empty;
			return stPrefix;
		}
		/// <summary>
		/// Every name is _stPrefix joined to the matching name from _base. For example, prefix
		/// "Recipe_Management." with "IRecipeManager" gives "Recipe_Management.IRecipeManager".
		/// </summary>
		public string  IRecipeManager                 { get { return _stPrefix + _base.IRecipeManager; } }
		public string  IRecipeFactory                 { get { return _stPrefix + _base.IRecipeFactory; } }
		public string  IRecipe                        { get { return _stPrefix + _base.IRecipe; } }
		public string  IRecipeDefinition              { get { return _stPrefix + _base.IRecipeDefinition; } }
		public string  IRecipeSelection               { get { return _stPrefix + _base.IRecipeSelection; } }
		public string  IRecipeCheckOnStart            { get { return _stPrefix + _base.IRecipeCheckOnStart; } }
		public string  IPersistentRecipeHelper        { get { return _stPrefix + _base.IPersistentRecipeHelper; } }
		public string  RecipeManager                  { get { return _stPrefix + _base.RecipeManager; } }
		public string  RecipeDescription              { get { return _stPrefix + _base.RecipeDescription; } }
		public string  RecipeCollection               { get { return _stPrefix + _base.RecipeCollection; } }
		public string  RecipeVariableDescription      { get { return _stPrefix + _base.RecipeVariableDescription; } }
		public string  RecipeDefinition               { get { return _stPrefix + _base.RecipeDefinition; } }
		public string  RecipeRemoteVariable           { get { return _stPrefix + _base.RecipeRemoteVariable; } }
		public string  RecipeRemoteVariables          { get { return _stPrefix + _base.RecipeRemoteVariables; } }
		/// <summary>
		/// Reads _base on each access, so it follows the same flag-based choice as the unprefixed
		/// set.
		/// </summary>
		public string  RecipeDoDataSourcesExchange    { get { return _stPrefix + _base.RecipeDoDataSourcesExchange; } }
		public string  RecipeDoDataSourcesExchange2   { get { return _stPrefix + _base.RecipeDoDataSourcesExchange2; } }
		public string  TxtManyFilesPersistantRecipeHelper     { get { return _stPrefix + _base.TxtManyFilesPersistantRecipeHelper; } }
		public string  PersistantLoadType_LOAD_MATCHING_VARIABLES_BY_VARIABLENAME { get { return _stPrefix + _base.PersistantLoadType_LOAD_MATCHING_VARIABLES_BY_VARIABLENAME; } }
		public string  RecipeMan_FctAnyFromString     { get { return _stPrefix + _base.RecipeMan_FctAnyFromString; } }
		public string  BinaryManyFilesPersistantRecipeHelper  { get { return _stPrefix + _base.BinaryManyFilesPersistantRecipeHelper; } }
		public string  RecipeDataValue                { get { return _stPrefix + _base.RecipeDataValue; } }
		public string  IEC_DataType                   { get { return _stPrefix + _base.IEC_DataType; } }
		public string  Visu_RecipeCommands            { get { return _stPrefix + _base.Visu_RecipeCommands; } }
		public string  RecipePStrnCpy                 { get { return _stPrefix + _base.RecipePStrnCpy; } }
		public string  G_RecipeManager                { get { return _stPrefix + _base.G_RecipeManager; } }
		public string  G_RecipeManagerHelp            { get { return _stPrefix + _base.G_RecipeManagerHelp; } }
		public string  GVL_RecipeManCommands_Intern   { get { return _stPrefix + _base.GVL_RecipeManCommands_Intern; } }
		public string  G_RecipeFactory                { get { return _stPrefix + _base.G_RecipeFactory; } }
		public string  G_ObsoleteRecipeManagerDataServerReference { get { return _stPrefix + _base.G_ObsoleteRecipeManagerDataServerReference; } }
		public string  G_RecipeStore                  { get { return _stPrefix + _base.G_RecipeStore; } }
		public string  G_RecipeManCommandsHelp        { get { return _stPrefix + _base.G_RecipeManCommandsHelp; } }

		public string RecipeManager_Version_AtLeast_3_2_0_0      { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_0; } }
		public string RecipeManager_Version_AtLeast_3_2_0_1      { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_1; } }
		public string RecipeManager_Version_AtLeast_3_2_0_2      { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_2; } }
		public string RecipeManager_Version_AtLeast_3_3_0_0      { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_0; } }
		public string RecipeManager_Version_AtLeast_3_3_0_10     { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_10; } }
		public string RecipeManager_Version_AtLeast_3_3_0_20     { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_20; } }
		public string RecipeManager_Version_AtLeast_3_5_5        { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_5; } }
		public string RecipeManager_Version_AtLeast_3_5_9        { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_9; } }
		public string RecipeManager_Version_AtLeast_3_5_10       { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_10; } }
		public string RecipeManager_Version_AtLeast_3_5_14       { get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_14; } }
		public string  IRecipeSelectionWithCompare    { get { return _stPrefix + _base.IRecipeSelectionWithCompare; } }
		public string  IRecipeWithCompare             { get { return _stPrefix + _base.IRecipeWithCompare; } }

		/// <summary>
		/// A new instance is created per object; it holds no state and only supplies the base
		/// strings.
		/// </summary>
		ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();

		#region Equals
		public override bool Equals(object obj)
		{
			NamespacePrefixedLibraryIdentifiers other = obj as NamespacePrefixedLibraryIdentifiers;
			if (other == null)
				return false;
			// Prefixes are compared ordinally ignoring case, so "recipe_management." equals
			// "Recipe_Management.", and changing only the case of the OEM value raises no change
			// event.
			return string.Compare(this._stPrefix, other._stPrefix, StringComparison.OrdinalIgnoreCase) == 0;
		}
		public override int GetHashCode()
		{
			// Upper-casing before hashing puts prefixes such as "a." and "A." on the same hash
			// code, in line with Equals.
			return this._stPrefix.ToUpperInvariant().GetHashCode();
		}
		#endregion
	}
}
