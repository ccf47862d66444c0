using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Read-only interface that provides access to SymbolConfigObject properties and members.
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigObject
	{
		/// <summary>
		/// Returns all signatures from the project which are toplevel variables in PLC and which will be created in a FromRtsToSyminfo tag if this SymbolConfig compiles
		/// </summary>
		/// <param name="bCompile">True if project shall be compiled - all usages of this member, except for SymbolConfigObject.CreateXml getComponentXML are wrong!</param>
		ISymbolConfigSignature[] GetAvailableTopLevelSignatures(bool bCompile);

		/// <summary>
		/// Types used in the SymbolConfiguration
		/// </summary>
		/// <param name="bCompile">True if project shall be compiled - all usages of this member, except for SymbolConfigObject.CreateXml getComponentXML are wrong!</param>
		ISymbolConfigSignature[] GetAvailableDatatypeSignatures(bool bCompile);

		/// <summary>
		/// Create namespace-string from library id
		/// </summary>
		string[] CalculateNamespace(string stLibraryId);

		/// <summary>
		/// Creates a signature which (for now) must not be added to the global list (call method for that)
		/// </summary>
		/// <returns>If creation failed, null is returned</returns>
		ISymbolConfigSignature CreateSignature(string stName, string stLibraryId, Guid gdSignature);

		/// <summary>
		/// Gets the list of currently selected signatures. Edit the container's content to influence the contents of the SysRTS tag in code
		/// </summary>
		IList<ISymbolConfigSignature> SelectedSignatures { get; }

		/// <summary>
		/// Gets the list of currently selected types. Edit the container's content to influence the contents of the SysRTS tag in code
		/// </summary>
		IList<ISymbolConfigSignature> SelectedTypes { get; }

		/// <summary>
		/// Calculates the complete list of symbol signatures, which are available. Configured signatures are either selected, or unselected and not mandatory.
		/// </summary>
		void DeriveEffectiveState(out ISymbolConfigSignature[] toplevelSigns, out ISymbolConfigSignature[] datatypeSigns);
	}

	[ReleasedInterface("Symbol-related API")]
	public interface ISymbolConfigObject7 : ISymbolConfigObject2, ISymbolConfigObject6
	{

	}

	/// <summary>
	/// Symbol config object interface - some additional meta settings
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigObject8 : ISymbolConfigObject7
	{
		/// <summary>
		/// Layout calculator selection
		/// </summary>
		Guid ClientSideLayoutCalculator { get; set; }

		/// <summary>
		/// All client-side layout calculators registered in the ElreVia
		/// </summary>
		IEnumerable<IClientSideLayoutCalculatorDescription> KnownClientSideLayoutCalculators { get; }
	}

	/// <summary>
	/// Symbol config object interface - better select and deselect the support of direct io
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigObject9 : ISymbolConfigObject8
	{
		/// <summary>
		/// Allow to enable or disable direct io access separately so that
		/// we can remember disabled state, which is not determined by type.
		/// </summary>
		bool EnableDirectIoAccessSetting { get; set; }

		/// <summary>
		/// Checks whether direct IO access will really work in effect due to
		/// general obstacles.
		/// </summary>
		/// <returns>enumeration flag corresponding to all found obstacles</returns>
		DirectIoAccessObstacles CheckEffectiveDirectIoAccess();

		/// <summary>
		/// Returns localized explanations for the given general obstacles.
		/// </summary>
		/// <param name="obstacles">The obstacles</param>
		/// <returns>localized explanations for the obstacles</returns>
		IList<string> GetDirectIoObstacleExplanations(DirectIoAccessObstacles obstacles);

        /// <summary>
        /// Signatures selectin for OPC UA config
        /// </summary>
        /// <param name="comCon">the compile context used</param>
        IList<ISymbolConfigCompilerSignature> GetAvailableTopLevelSignatures(bool bCompile, out ICompileContext17 comCon);

        /// <summary>
        /// Types in use for OPC UA config
        /// </summary>
        /// <param name="comCon">the compile context used</param>
        IList<ISymbolConfigCompilerSignature> GetAvailableDatatypeSignatures(bool bCompile, out ICompileContext17 comCon);

		/// <summary>
		/// 
        /// Calculate how much the given variable (from the type which it belongs to) is used.
        /// This information is used to determine wheter a variable is mandatory or not if
        /// the symboln configuration contains direct IO access information.
        /// This function is used internally by the XML creation and public to be usable by
        /// unit testing as well.
        /// 
		/// </summary>
		/// <param name="variable">the variable which is part of the signature</param>
		/// <param name="signature">the signature which is checked to be a type with potentially unused data which must be mapped</param>
		/// <param name="comCon">the compile context</param>
		VariableUsingOrMappingState CalculateVariableUsageAndMappingState(IVariable4 variable, PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature, PELTELOR.ElreVia.Core.LanguageModel.ICompileContext17 comCon);
    }

    /// <summary>
    /// Symbol config object interface - alternate XML directories and XML generation
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject2
    {
        /// <summary>
        /// 
		/// Adds a path wherein external xml datatype files are located for symbol config usage
        /// 
        /// 
        /// </summary>
        bool AddAlternateXMLDirectory(string stPath);

        /// <summary>
        /// 
		/// Removes a path containing external xml datatype files for symbol config usage
        /// 
        /// 
        /// </summary>
        bool RemoveAlternateXMLDirectory(string stPath);

        /// <summary>
        /// 
		/// Gets all paths that have been previously added through AddAlternateXMLDirectory method
        /// 
        /// 
        /// </summary>
        bool GetAlternateXMLDirectories(out string[] stPaths);


		/// <summary>
        /// Creates an xml file out of the current state in the symbol config dialog.
        /// Use this method to update the UI settings to the model:
        /// - Check item.UpdateObjectModel() for edited treeview items (not implemented)
        /// - Assign all selected items into this.SelectedSignatures and this.SelectedTypes
        /// </summary>
        void GenerateXML(string stPath);
    }

    /// <summary>
    /// Symbol config object interface
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject3 : ISymbolConfigObject
    {
        /// <summary>
        /// 
		/// Returns true, if the symbol config is compiled into the target application as a child
		/// object, false, if it is compiled into a separate application below the device.
        /// 
        /// 
        /// </summary>
        bool SymbolConfigWithinApplication { get; }
    }

    /// <summary>
    /// Symbol config object interface - object construction
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject4 : ISymbolConfigObject3
    {
        /// <summary>
        /// 
		/// Create name derivation object for old libraries, which do not point to available
		/// definitions somehow
        /// 
        /// 
        /// </summary>
        INamespaceDerivation CreateNamespaceDerivation();
    }

    /// <summary>
    /// Symbol config object interface - some additional settings
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject5 : ISymbolConfigObject4
    {
        /// <summary>
        /// 
		/// Export comments (or comment markers) in the xml
        /// 
        /// 
        /// </summary>
        bool ExportCommentsInXML { get; set; }
    }

    /// <summary>
    /// Symbol config object interface - ability to select whether OPC-UA should always be active
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject6 : ISymbolConfigObject5
    {
        /// <summary>
        /// Determines, whether to include OPC-UA annotations (Enable flag).
        /// </summary>
        bool SupportOPCUA { get; set; }
    }

}
