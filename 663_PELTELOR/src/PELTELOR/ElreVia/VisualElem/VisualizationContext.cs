/*
 * Holds the identity of a visualization: its project handle, object guid, parent application guid
 * and language model context guid. The values are either passed in directly or derived from the
 * visualization's meta object stub. When derived, the application is the stub's parent, and the
 * context guid comes from the parent's precompile context.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.VisualElem
{
    internal class VisualizationContext
    {
        private int _iProjectHandleVisualization;
        private Guid _gdVisualization;
        private Guid _gdLanguageModelContext;
        private Guid _gdApplication;

        public VisualizationContext(int iProjectHandleVisualization, Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext)
        {
            // Only the visualization guid is checked; the application and context guids may be
            // Guid.Empty.
            if (gdVisualization == Guid.Empty)
                throw new ArgumentException("Invalid Visualization identification", "gdVisualization");

            _iProjectHandleVisualization = iProjectHandleVisualization;
            _gdVisualization = gdVisualization;
            _gdApplication = gdApplication;
            _gdLanguageModelContext = gdLanguageModelContext;
        }

        public VisualizationContext(IMetaObjectStub mosVisu)
        {
            if (mosVisu == null)
                throw new ArgumentNullException("mosVisu");

            _iProjectHandleVisualization = mosVisu.ProjectHandle;
            _gdVisualization = mosVisu.ObjectGuid;
            _gdApplication = mosVisu.ParentObjectGuid;
            _gdLanguageModelContext = GetLanguageModelContextGuid(mosVisu);
        }

        public int VisualizationProjectHandle{get { return _iProjectHandleVisualization; } }
        public Guid VisualizationObjectGuid { get { return _gdVisualization; } }
        public Guid ApplicationGuid { get { return _gdApplication; } }
        public Guid LanguageModelContextGuid {get{return _gdLanguageModelContext;}}

        /// <summary>
        /// If the parent has a precompile context that holds a signature for the visualization, the
        /// result is the visualization's own guid. If the context exists without that signature,
        /// the result is Guid.Empty. If there is no context at all, the result is again the
        /// visualization's own guid.
        /// </summary>
        private static Guid GetLanguageModelContextGuid(IMetaObjectStub mosVisu)
        {
            Debug.Assert(mosVisu != null);
            IPreCompileContext pPrecompContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosVisu.ParentObjectGuid);
            if (pPrecompContext != null)
            {
                if (null != pPrecompContext.GetSignature(mosVisu.ObjectGuid))
                    return mosVisu.ObjectGuid;
                else
                    return Guid.Empty;
            }

            return mosVisu.ObjectGuid;
        }
    }
}
