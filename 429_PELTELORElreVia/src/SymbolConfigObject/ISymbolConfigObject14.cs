using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Symbol config object interface supporting synbol sets
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject14 : ISymbolConfigObject13
    {
        /// <summary>
        /// Current symbol set
        /// </summary>
        string SymbolSetName { get; }

        /// <summary>
        /// Set current symbol set
        /// </summary>
        /// <param name="symbolSetName">the new symbol set name</param>
        void SetSymbolSet(string symbolSetName);

        /// <summary>
        /// Rename new symbol sets
        /// </summary>
        /// <param name="newSymbolSetName">the new name</param>
        void RenameSymbolSetName(string newSymbolSetName);

        /// <summary>
        /// 
		/// Get all signatures of the current signature set which should be 
		/// created in the symbol configuration.
        /// 
        /// 
        /// </summary>
        IList<ISymbolConfigSignature3> SymbolSetSelectedSignatures { get; }

        /// <summary>
        /// 
		/// Get all datatypes of the current signature set which should be 
		/// created in the symbol configuration.
        /// 
        /// 
        /// </summary>
        IList<ISymbolConfigSignature3> SymbolSetSelectedTypes { get; }

        /// <summary>
        /// Signatures selected for drawing
        /// </summary>
        IList<ISymbolConfigSignature> GetSelectedSignaturesForDrawing { get; }

        /// <summary>
        /// Data types selected for drawing
        /// </summary>
        IList<ISymbolConfigSignature> GetSelectedTypesForDrawing { get; }
        
        /// <summary>
        /// List all symbol sets
        /// </summary>
        IList<string> SymbolSetNames { get; }

        /// <summary>
        /// Signature with symbol set
        /// </summary>
        ISymbolConfigSignature3 CreateSignature(string stName, string stLibraryId, Guid gdSignature, string symbolSetName);
        
        /// <summary>
        /// Remove given symbol set
        /// </summary>
        void RemoveSymbolSet(string symbolSetName);
    }
}
