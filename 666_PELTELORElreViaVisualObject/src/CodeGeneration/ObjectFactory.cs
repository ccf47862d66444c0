/*
 * Implements ICodegenerationObjectFactory by building the concrete visualization helpers. The blob
 * id initialization gets the language-model helper taken from the context at construction, the
 * multiple-usage instances get the stored context, and the dynamic instances list gets the context
 * passed to the call.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class ObjectFactory : ICodegenerationObjectFactory
    {
        internal ObjectFactory(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");

            _context = context;
            _lmHelp = context.LMHelp;
        }

        public VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName)
        {
            return new VisuBlobElemIdInitialization(_lmHelp, varName);
        }

        public MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider namesProv)
        {
             return new MultipleUsageInstances(namesProv, _context);
        }

        /// <summary>
        /// Uses the context given as argument, not the one stored in this factory.
        /// </summary>
        public DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext context, ComplexElementInitialization_Base complexElementInit)
        {
            return new DynamicInstancesList(context, complexElementInit);
        }

        private LanguageModelHelper _lmHelp;
        private CodeGenContext _context;
   }
}
