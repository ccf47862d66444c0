/*
 * Creates the textual implementations of the code generation helper objects for blob element ids,
 * multiple-usage instances and dynamic instance lists. The context stored at construction goes
 * only to the multiple-usage instances. The dynamic instance list receives the context passed with
 * each call.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    class ObsoleteObjectFactory : ICodegenerationObjectFactory
    {
        private CodeGenContext _context;

        internal ObsoleteObjectFactory(CodeGenContext context)
        {
            // Checked only by a debug assertion. A null context would be passed on to
            // MultipleUsageInstances_Textual.
            Debug.Assert(context != null, "context != null");
            _context = context;
        }

        public VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName)
        {
            return new VisuBlobElemIdInitialization_Textual(varName);
        }

        public MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider dynInsts)
        {
            return new MultipleUsageInstances_Textual(dynInsts, _context);
        }


        public DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
        {
            return new DynamicInstancesList_Textual(cgContext, complexElementInit);
        }
    }
        
}
