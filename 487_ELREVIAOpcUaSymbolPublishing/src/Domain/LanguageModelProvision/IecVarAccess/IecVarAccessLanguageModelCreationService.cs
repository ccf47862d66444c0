/*
 * Builds the IecVarAccess language-model objects and the tree nodes they publish.
 * CreateIecVarAccessLm creates a global variable list named from uniqueLmBaseName, adds an
 * IecVarAccess instance to it, and wraps the list in an LmIecVarAccess together with a
 * type-description factory bound to the application of lmForDeclarations. The two node methods
 * create branch and variable nodes attached to a father node.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    [TypeGuid("{90703F9F-2238-46FE-9EC1-2B1280D2B8DE}")]
    public class IecVarAccessLanguageModelCreationService : IIecVarAccessLanguageModelCreationService
    {
        /// <summary>
        /// Shared instance for internal callers; the public constructor stays available for other
        /// creators.
        /// </summary>
        internal static IecVarAccessLanguageModelCreationService Instance { get; } =
            new IecVarAccessLanguageModelCreationService();

        public ILmIecVarAccess CreateIecVarAccessLm(string applicationName, string instanceName, string uniqueLmBaseName, ILanguageModel lmForDeclarations, ILanguageModelBuilder3 lmb)
        {
            var gvl = new LmGvl(lmb, lmForDeclarations);
            gvl.CreateGlobalVarListAsContainer(uniqueLmBaseName);

            gvl.CreateIecVarAccessInstance();
            
            // The factory is keyed to the application GUID of lmForDeclarations, not to anything
            // taken from lmb.
            var typeDescFactory = new TypeDescFactory(lmForDeclarations.ApplicationGuid);

            var iecVarAccessLm = new LmIecVarAccess(gvl, applicationName, instanceName, uniqueLmBaseName, lmb, typeDescFactory);
            return iecVarAccessLm;
        }
        public IBranchTreeNode CreateBranchTreeNode(string displayName, IBranchTreeNode father)
        {
            var node = new BranchTreeNode(displayName, father);
            return node;
        }

        public IVariableNode CreateVariableNode(string displayName, string iecVarInstPath, IBranchTreeNode father, SymbolAccess access)
        {
            // The constructor takes father first, unlike this method's parameter order.
            var variable = new Nodes.VariableNode(father, displayName, iecVarInstPath, access);
            return variable;
        }
    }
}
