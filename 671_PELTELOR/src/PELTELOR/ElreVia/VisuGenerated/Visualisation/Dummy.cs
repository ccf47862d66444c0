using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    /// <summary>
    /// Exception is thrown if a referenced visualization doesn't exist.
    /// </summary>
    [Serializable()]
    internal sealed class ReferencedVisualizationNotFoundException : VisuGeneratedException
    {
        /// <summary>
        /// Raised by DummyVisualization.Update, so a missing screen is reported to the user instead
        /// of passing silently.
        /// </summary>
        public ReferencedVisualizationNotFoundException()
        {
        
        }
    }

    /// <summary>
    /// Exception is thrown if a referenced Visualization still exist but was excluded from build
    /// </summary>
    [Serializable()]
    internal sealed class VisualizationExcludedFromBuildException : VisuGeneratedException
    {
        public VisualizationExcludedFromBuildException()
        { }
    }

    /// <summary>
    /// Dummy used if a visualization cannot be loaded (e.g. missing target support package, because the reason is not relevant).
    /// </summary>
    internal sealed class DummyVisualization : IVisualisationIEC, IVisualElementIEC
    {   
        private IVisuStructPoint _visualizationSize;
        /// <summary>
        /// A single instance is created once and thrown again on every Update.
        /// </summary>
        private ReferencedVisualizationNotFoundException _updateException = new ReferencedVisualizationNotFoundException();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="createArguments"></param>
        internal DummyVisualization(IVisualisationFactoryCreateArguments createArguments)
        {
            _visualizationSize = ((IVisuGeneratedAssemblyObjectFactory)createArguments.AssemblyObjectFactory).CreateIVisuStructPoint(0, 0, createArguments.GlobalContext);
        }

        #region IVisualisation Members

        /// <summary>
        /// used to initialize an array in memory. Which IVisu... is used is defined by dwFlags and dwParam.
        /// This method is called in InitVisualisation() from the client, because the client needs an array of structures
        /// and solves this by allocating some memory and call this method with the correct objectId in dwFlags and the pointer
        /// in dwParam. this method should cast the dwParam into a new type and then fill this memory with the same content as
        /// for example GetElementArray() would return.
        /// 
        /// this is done instead of editing addresses the client has because after that the garbage collector could easily move
        /// the allocated arrays, it would be much more complicated and the data would have to be copied anyway.
        /// 
        /// the same applies for all methods that fill structures with data. for each method like GetPosition(...) there is
        /// also a SetPositionInternal(...) method needed.
        /// </summary>
        /// <param name="dwFlags">Must contain the optcode plus type flags.</param>
        /// <param name="dwParam">Must contain a pointer to a structure (e.g. IVisu_EleAreaVisualisations).</param>
        /// <param name="globalContext"></param>
        /// <returns></returns>
        public bool SetVisuFlagsInternal(long dwFlags, long dwParam, IGlobalContext globalContext)
        {
            // All methods except Update report success or return empty values, so callers carry on
            // without a real screen.
            return true;
        }

        /// <summary>
        /// Returns the size of this Visualisation
        /// </summary>
        /// <returns>size of this Visualisation</returns>
        public IVisuStructPoint GetSize(IGlobalContext globalContext)
        {
            return _visualizationSize;
        }

        public IVisualElementIEC[] GetElementArray(ShortWrapper nElementCount, IGlobalContext globalContext)
        {             
            // Callers receive null rather than an empty array and must check for it.
            return null;
        }

        public short[] GetElementIdArray(ShortWrapper nElementCount, IGlobalContext globalContext)
        {
            return null;
        }

        public IVisuTextTranslator GetTranslator(IGlobalContext globalContext)
        {
            return null;
        }

        public string GetName(bool bFullName, IGlobalContext globalContext)
        {
            return string.Empty;
        }

        public string GetNamespace(IGlobalContext globalContext)
        {
            return string.Empty;
        }

        public IVisuStructClientData GetClientData(IGlobalContext globalContext)
        {
            return null;
        }

        public bool SetClientData(IVisuStructClientData pClientData, IGlobalContext globalContext)
        {
            // nothing to do here
            return true;
        }

        public bool ContainsPoint(IVisuStructPoint pt, IGlobalContext globalContext)
        {
            // Never contains a point, so it never receives pointer input.
            return false;
        }

        public bool Paint(long dwFlags, IGlobalContext globalContext)
        {
            return true;
        }

        public bool GetTextProperties(IVisuStructFont font, LongWrapper dwOptAlignment, LongWrapper dwFlags, IGlobalContext globalContext)
        {
            return true;
        }

        public IVisuStructSimpleRectangle GetSurroundingRect(IGlobalContext globalContext)
        {
            return null;        
        }

        public short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
        {
            return 0;
        }

        public bool Destruct(IGlobalContext globalContext)
        {
            return true;
        }

        /// <summary>
        /// Always throws; this is how a missing or excluded screen becomes a visible error.
        /// </summary>
        public bool Update(IGlobalContext globalContext)
        {
            // In case of problem with referenced or excluded visualizations 
            // we have to cause an error, because we need to inform the user!
            throw _updateException;
        }

        public bool Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
        {
            return true;
        }

        #endregion

        #region IVisualElement Members

        public char[] GetText(IGlobalContext globalContext)
        {
            return null;
        }

        public bool SetStaticState(IGlobalContext globalContext)
        {
            return true;
        }

        public bool GetUpdateRects(short elemIndex, IGlobalContext globalContext)
        {
            return true;
        }

        /// <summary>
        /// Retrieves the tooltip for the current location of the cursor
        /// </summary>
        /// <param name="globalContext">Context of the execution.</param>
        /// <returns>the tooltip-text</returns>
        public char[] GetTooltip(IGlobalContext globalContext)
        {
            return null;
        }

        public bool HandleInput(IVisuStructEvent pEvent, IGlobalContext globalContext)
        {
            // Returning false means the input is not handled here.
            return false;
        }

        #endregion

    }
}
