/*
 * Turns search results into published symbols, drawing each id from the repository counter.
 * Symbols for existing variables are filtered so that variables already in the repository are not
 * returned again. They are compared by declaring POU, variable name and library id. Created
 * symbols are not added to the repository here.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile;
using APEnvironment = ELREVIA.OpcUaSymbolPublishing.APEnvironment;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    internal class SymbolService
    {
        internal static SymbolService Instance { get; } = new SymbolService();

        private SymbolService()
        {
        }

        internal IEnumerable<SymbolMappedToExisting> CreateMappedToExistingIecSymbols(
            IEnumerable<IecSymbolSearchResult> symbols, PublishedSymbolRepository repo)
        {
            var newSymbols = new List<SymbolMappedToExisting>();
            foreach (var symbol in symbols)
            {
                // The variable name becomes the symbol name, and the type's node id becomes its
                // OPC UA type id.
                newSymbols.Add(new SymbolMappedToExisting(repo.NextId(), symbol.IecPrecompileVariableId.Name, symbol.IecPrecompileVariableId,
                    symbol.OpcUaNodeId));
            }
            // The filter is an iterator, so the repository is read when the result is enumerated,
            // not when this method returns.
            return FilterAlreadyExistingSymbols(repo, newSymbols);
        }

        internal SymbolMappedToNew CreateMappedToNewSymbol(string stUniqueIdentifier,
            MappedFunctionBlockSearchResult mappedFunctionBlock, PublishedSymbolRepository repo)
        {
            var iecType = mappedFunctionBlock.IecPrecompileSignatureId;
            // The caller's unique identifier becomes the symbol name.
            return new SymbolMappedToNew(repo.NextId(), stUniqueIdentifier, mappedFunctionBlock.OpcUaNodeId, iecType);
        }

        private IEnumerable<SymbolMappedToExisting> FilterAlreadyExistingSymbols(PublishedSymbolRepository repo,
            IEnumerable<SymbolMappedToExisting> newSymbols)
        {
            var htAlreadyExistingSymbols = new Dictionary<string, SymbolMappedToExisting>();

            var allExisting = repo.AllMappedToExisting();
            foreach (var symbol in allExisting)
            {
                var key = GetIdentifyingKey(symbol);
                htAlreadyExistingSymbols[key] = symbol;
            }

            foreach (var symbol in newSymbols)
            {
                var key = GetIdentifyingKey(symbol);
                // Only symbols already in the repository are compared; two equal new symbols both
                // pass.
                if (!htAlreadyExistingSymbols.ContainsKey(key))
                {
                    yield return symbol;
                }
            }
        }

        private string GetIdentifyingKey(SymbolMappedToExisting mappedSymbol)
        {
            var key = new LStringBuilder();
            // Tab separators keep the parts apart, so POU A with variable BC and POU AB with
            // variable C give different keys.
            key.Append(mappedSymbol.IecPrecompileVariableId.DeclarationLocation.POUName).Append("\t");
            key.Append(mappedSymbol.IecPrecompileVariableId.Name).Append("\t");
            key.Append(mappedSymbol.IecPrecompileVariableId.DeclarationLocation.LibraryId).Append("\t");
            return key.ToString();
        }
    }
}
