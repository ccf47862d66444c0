/*
 * Stands in for a visualization element that has no usable implementation: every query answers
 * false, null or 0, the generic-access setters do nothing, and only client data storage and
 * painting have behavior. The constructor builds the surrounding rectangle only when an error
 * rectangle is requested. Paint draws the not-available marker only in that case, only when
 * SetClientData has supplied client data, and only when the context passed in is an
 * IVisuGlobalContextProxy. Drawing therefore depends on SetClientData being called before Paint.
 */
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
    /// <summary>
    /// Diese Klasse stellt einen Platzhalter fuer ein nicht verwendbares
    /// Visualisierungselement zur Verfuegung.
    /// </summary>
    internal sealed class DummyVisualElementIec : IVisualElementIECGenericAccess
    {
        // declarations


        /// <summary>
        /// Die Instanz spannt um die Position des nicht instanziierten visu-Elementes ein Rechteck auf.
        /// </summary>
        private readonly IVisuStructSimpleRectangle _surroundingRect;


        /// <summary>
        /// Set by SetClientData and read by GetClientData and Paint; it stays null until
        /// SetClientData runs, and while it is null Paint draws nothing.
        /// </summary>
        private IVisuStructClientData _pClientData;

        /// <summary>
        /// Fixed at construction; when false, _surroundingRect stays null and Paint never draws.
        /// </summary>
        private readonly bool _bDrawErrorRect;


        #region Constructors

        internal DummyVisualElementIec(Rectangle surroundingRect, IVisuGeneratedAssemblyObjectFactory objectFactory, IGlobalContext globalContext, bool bDrawErrorRect)
        {
            _bDrawErrorRect = bDrawErrorRect;
            if(bDrawErrorRect)
            {
                // Corner coordinates are narrowed to short for the point structures; a rectangle
                // at (10, 20) sized 100 by 50 gives the points (10, 20) and (110, 70), the
                // top-left and bottom-right corners.
                short siX = (short) surroundingRect.X;
                short siY = (short) surroundingRect.Y;
                IVisuStructPoint pointOne = objectFactory.CreateIVisuStructPoint( siX, siY, globalContext);
                siX = (short) (surroundingRect.X + surroundingRect.Width);
                siY = (short) (surroundingRect.Y + surroundingRect.Height);
                IVisuStructPoint pointTwo = objectFactory.CreateIVisuStructPoint( siX, siY, globalContext);

                _surroundingRect = objectFactory.CreateIVisuStructSimpleRectangle( pointOne, pointTwo, globalContext);
            }
            
        }

        #endregion

        #region IVisualIEC Members

        public IVisuStructClientData GetClientData(IGlobalContext globalContext)
        {
            return _pClientData;
        }

        public bool SetClientData(IVisuStructClientData pClientData, IGlobalContext globalContext)
        {
            _pClientData = pClientData;
            // Returns false even though the client data has been stored.
            return false;
        }

        public bool ContainsPoint(IVisuStructPoint pt, IGlobalContext globalContext)
        {
            return false;
        }

        public bool Paint(long dwFlags, IGlobalContext globalContext)
        {
            if(_bDrawErrorRect)
            {
                // Drawing needs the proxy interface; with any other context type the call is
                // skipped without notice.
                IVisuGlobalContextProxy os = globalContext as IVisuGlobalContextProxy;

                if(os != null && _pClientData != null)
                {
                    os.VisuFctDrawElementNotAvailable(_pClientData, _surroundingRect, globalContext);
                }
            }



            return false;
        }

        public bool GetTextProperties(IVisuStructFont font, LongWrapper dwOptAlignment, LongWrapper dwFlags, IGlobalContext globalContext)
        {
            return false;
        }

        public IVisuStructSimpleRectangle GetSurroundingRect(IGlobalContext globalContext)
        {
            // Returns null even when an error rectangle was built; that rectangle is used only for
            // painting.
            return null;
        }

        public short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
        {
            return 0;
        }

        public bool Destruct(IGlobalContext globalContext)
        {
            return false;
        }

        public bool Update(IGlobalContext globalContext)
        {
            return false;
        }

        public bool Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
        {
            return false;
        }

        public char[] GetText(IGlobalContext globalContext)
        {
            return null;
        }

        public bool SetStaticState(IGlobalContext globalContext)
        {
            return false;
        }

        public bool GetUpdateRects(short elemIndex, IGlobalContext globalContext)
        {
            return false;
        }

        public char[] GetTooltip(IGlobalContext globalContext)
        {
            return null;
        }

        public bool HandleInput(IVisuStructEvent pEvent, IGlobalContext globalContext)
        {
            return false;
        }

        #endregion

        #region IVisualElementIECGenericAccess Members

        public void CreateAnimationInstances(Hashtable ids, IGlobalContext globalContext)
        {
        }

        public void CreateMultipleUsageInstances(Hashtable ids, IGlobalContext globalContext)
        {
        }

        public void SetErrorState(long dwErrorCode)
        {
        }

        public void SetValuesGeneric(Hashtable values)
        {
        }

        public void SetErrorText(string stError)
        {
        }

        #endregion
    }
}
