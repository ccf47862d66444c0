/*
 * Paints visual elements offline, for an editor that has no running visualisation.
 * DummyVisualization stands in for a visualisation object: most interface calls return false, null
 * or empty values, and the only data it reports is a stored algorithm version. OfflinePaintHelper
 * builds a lookup of installed element descriptions when it is constructed. PaintElement then uses
 * that lookup to send each element either to OfflineHtml5Painter, which makes one HTML5-control
 * command from the element bounds and icon, or to the generated-assembly painter. Before each call
 * to the generated painter, the helper copies the renderer's current option flags into it.
 * UpdatePaintCommand wraps a single command in a stream and passes it back to the renderer's paint
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated;
using SizeF = System.Drawing.SizeF;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    #region DummyVisualisation

    /// <summary>
    /// in some cases we have to support the interface of a visu (if we simulate a visu by a visu object)
    /// </summary>
    internal class DummyVisualization : IVisualisationIEC, IVisualElementIEC
    {
        private DummyTranslator _translator = new DummyTranslator();
        private string _namespace = string.Empty;
        /// <summary>
        /// Only the algoVersion setter writes this value and only ElementInfo reads it; it stays 0
        /// until the setter is called.
        /// </summary>
        private int _algoVersion;
        #region Constructors

        internal DummyVisualization()
        {
        }

        internal DummyVisualization(string stNamespace)
        {
            // A null namespace is rejected here, while the parameterless constructor leaves the
            // namespace as an empty string.
            _namespace = stNamespace ?? throw new ArgumentNullException(paramName: "@stNamespace");
        }

        #endregion

        #region IVisualisationIEC Members

        public bool SetVisuFlagsInternal(long dwFlags, long dwParam, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public IVisuStructPoint GetSize(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IVisualElementIEC[] GetElementArray(PELTELOR.ElreVia.ConvertedIECCode.ShortWrapper nElementCount, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Returns an empty array; the nElementCount wrapper passed in is not written to.
            return new IVisualElementIEC[0];
        }

        /// <summary>
        /// returns an empty array of element indices
        /// </summary>
        /// <returns>empty array of IDs</returns>
        public short[] GetElementIdArray(PELTELOR.ElreVia.ConvertedIECCode.ShortWrapper nElementCount, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return new short[0];
        }

        public IVisuTextTranslator GetTranslator(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return _translator;
        }

        public string GetName(bool bFullName, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return "DummyVisu";
        }

        public string GetNamespace(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return _namespace;
        }

        /// <summary>
        /// This property has a setter and no getter, so callers can only store the version that
        /// ElementInfo reports later.
        /// </summary>
        public int algoVersion
        {
            set { _algoVersion = value; }
        }

        public IVisuStructClientData GetClientData(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return null;
        }

        public bool SetClientData(IVisuStructClientData pClientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool ContainsPoint(IVisuStructPoint pt, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool Paint(long dwFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool GetTextProperties(IVisuStructFont font, PELTELOR.ElreVia.ConvertedIECCode.LongWrapper dwOptAlignment, PELTELOR.ElreVia.ConvertedIECCode.LongWrapper dwFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public IVisuStructSimpleRectangle GetSurroundingRect(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return null;
        }

        public short ElementInfo(IVisu_StructElementInfo pData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // If the context does not implement IVisuGlobalContextAccess6, the method returns 0
            // instead of one of the context's status codes, because there is nothing to read those
            // codes from.
            if (!(globalContext is IVisuGlobalContextAccess6 gc))
                return 0;

            // Only a request for the size algorithm version is answered: _algoVersion goes into
            // dwparam1 and the context's handled-ok code is returned. Every other request gets the
            // context's unknown-service code.
            if (pData.Get_irequestedinfo() == gc.GetVisuEleminfoVisuSizeAlgorithmVersionValue())
            {
                pData.Set_dwparam1(_algoVersion);
                return gc.GetVisuEleminfoServiceHandledOkValue();
            }
            return gc.GetVisuEleminfoServiceUnknownValue();
        }

        public bool Destruct(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool Update(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool Initialize(IVisualisationIEC parentVisu, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        /// <summary>
        /// returns an empty text as char array
        /// </summary>
        public char[] GetText(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return new char[0];
        }

        public bool SetStaticState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public bool GetUpdateRects(short elemIndex, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        /// <summary>
        /// returns an empty tooltip
        /// </summary>
        /// <returns>tooltip</returns>
        public char[] GetTooltip(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return new char[0];
        }

        public bool HandleInput(IVisuStructEvent pEvent, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        #endregion
    }

    internal class DummyTranslator : IVisuTextTranslator
    {
        #region IVisuTextTranslator Members

        public IVisuStructElementTexts GetLanguageText(IVisuStructElementTexts pElementTexts, IVisuStructDynamicTexts pDynamicTexts, string stNamespace, char[] pstTextGuid, char[] pstTooltipGuid, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Returns the element texts it was given; the namespace, the text and tooltip GUIDs
            // and the dynamic texts are ignored.
            return pElementTexts;
        }

        #endregion
    }

    #endregion // DummyVisualisation

    internal class OfflinePaintHelper : IPaintHelper
    {
        /// <summary>
        /// The renderer supplies the option flags that PaintElement reads on every call, and it
        /// owns the paint cache that UpdatePaintCommand updates.
        /// </summary>
        private readonly OfflineRenderer _offlineRenderer;
        #region fields

        private readonly GeneratedAssemblyBasedOfflinePainter _painter;

        private readonly IHtml5VisualElementPainter _htmlPainter;

        /// <summary>
        /// Keys are built as name, tab, type name. PaintElement builds its lookup key in the same
        /// format, so the two formats must stay identical or every lookup will miss.
        /// </summary>
        private Dictionary<string/*Identifier: erdVisuElement.Name + 'TAB' + erdVisuElement.TypeName*/, IVisualElementIdentification> _htVisuElementsOfCurrentProfile = new Dictionary<string, IVisualElementIdentification>();

        #endregion

        public OfflinePaintHelper(int nProjectHandle, Guid gdVisu, IVisualElemTargetConstraint[] targetConstraints, OfflineRenderer offlineRenderer)
        {
            _offlineRenderer = offlineRenderer;
            // The generated painter also gets the renderer, the project handle, the visualisation
            // GUID and the target constraints.
            _painter = new GeneratedAssemblyBasedOfflinePainter(nProjectHandle, gdVisu, targetConstraints, offlineRenderer);
            _htmlPainter = new OfflineHtml5Painter();

            // The table is filled once, during construction. Repository changes made after that
            // are only seen if FillVisuElementsHashtable is called again.
            FillVisuElementsHashtable();
        }
        /// <summary>
        /// Forwards to the generated painter, which also sets the command count.
        /// </summary>
        internal byte[] GetPaintBuffer(out int cmdCount)
        {
            return _painter.GetPaintBuffer(out cmdCount);
        }

        #region properties

        public GeneratedAssemblyBasedOfflinePainter Painter
        {
            get
            {
                return _painter;
            }
        }

        #endregion

        internal void FillVisuElementsHashtable()
        {
            // If the repository reports no installed elements, the table is left as it was, which
            // after construction means it stays empty and PaintElement falls through to the generated painter.
            if (APEnvironment.VisualElementRepository.AllInstalledElements != null)
            {
                var elementDescriptions = APEnvironment.VisualElementRepository.AllInstalledElements;
                // If the field is null it is recreated; otherwise it is cleared, so a repeated
                // fill replaces the old entries instead of adding to them.
                if (null == _htVisuElementsOfCurrentProfile)
                    _htVisuElementsOfCurrentProfile = new Dictionary<string, IVisualElementIdentification>();
                else
                    _htVisuElementsOfCurrentProfile.Clear();

                if (null != elementDescriptions)
                {
                    foreach (var erdVisualElement in elementDescriptions)
                    {
                        string elementId = string.Format("{0}\t{1}", erdVisualElement.Name, erdVisualElement.TypeName);
                        // When two descriptions have the same key, the first one is kept. For
                        // example, two entries that both give "Lamp\tImage" leave only the first
                        // in the table.
                        if (_htVisuElementsOfCurrentProfile.ContainsKey(elementId) == false)
                            _htVisuElementsOfCurrentProfile.Add(elementId, erdVisualElement);
                    }
                }
            }
        }

        public IGeneratedPaintResult2 PaintVisuElementRaw(IVisualElem elem, SizeF scalingFactors)
        {
            if (elem == null)
                throw new ArgumentNullException(paramName: "elem");

            // The raw path skips the HTML5 lookup and does not refresh the painter flags from the
            // renderer options.
            return _painter.DrawElementRaw(elem, scalingFactors);
        }

        public IOfflinePaintCommandStream PaintElement(IVisualElem elem, SizeF scalingFactors)
        {
            if (elem == null)
                throw new ArgumentNullException(paramName: "elem");

            // An element named "Lamp" of type "Image" gives the key "Lamp\tImage", matching the
            // key format used when the table was filled.
            string elementId = string.Format("{0}\t{1}", elem.ElementName, elem.TypeName);
            if (_htVisuElementsOfCurrentProfile.TryGetValue(elementId, out IVisualElementIdentification visualElementIdentification))
            {
                // If the key is found but the entry is not an HTML5 identification, or there is no
                // HTML5 painter, control falls through to the generated painter below.
                if (visualElementIdentification is IHtml5VisualElementIdentification htmlElementIdentifacation && _htmlPainter != null)
                    return _htmlPainter.DrawElement(elem, htmlElementIdentifacation);
            }

            // The flags are read again on every call, so a change to the renderer options takes
            // effect on the next element painted. Each flag is tested with a bitwise AND against
            // the options value.
            _painter.MaintainPaintBuffer = (_offlineRenderer.EditorRendererOptionalActivities & OfflineEditorRendererOptionalActivities.MaintainPaintBuffer) != 0;
            _painter.UseOnline = (_offlineRenderer.EditorRendererOptionalActivities & OfflineEditorRendererOptionalActivities.UseOnlineMode) != 0;
           
            // Which draw entry point runs depends only on the MaintainPaintBuffer flag that was
            // just copied from the renderer.
            if (_painter.MaintainPaintBuffer)
                return _painter.DrawElement2(elem, scalingFactors);
            return _painter.DrawElement(elem, scalingFactors);

        }

        public void UpdatePaintCommand(IVisualElem elem, IVisualPaintCommand paintCommand)
        {
            // The single command is wrapped in a one-element stream, and the renderer invalidates
            // and updates its cache entry for this element.
            this._offlineRenderer.InvalidateAndUpdatePaintCache(elem, new OfflinePaintCommandStream(new[] { paintCommand }));
        }
    }

    [Core.Components.TypeGuid("{65E04EE9-2692-4F84-A06E-004F1305D07B}")]
    public class OfflineHtml5Painter : IHtml5VisualElementPainter
    {
        private readonly IOfflinePaintCommandFactoryEx3 pcf;
        public OfflineHtml5Painter()
        {
            // The painter uses the first factory the environment provides. The as cast gives null
            // if that factory does not implement IOfflinePaintCommandFactoryEx3, and the assert
            // only checks this in debug builds.
            var pcf2 = APEnvironment.CreateFirstVisualPaintCommandFactory();
            pcf = pcf2 as IOfflinePaintCommandFactoryEx3;
            Debug.Assert(pcf != null, "pcf != null");
        }
        public IOfflinePaintCommandStream DrawElement(IVisualElem elem, IHtml5VisualElementIdentification htmlVisualElementIdentification)
        {
            // get the bounds for drawing:
            var bounds = new Rectangle();
            // GetRect fills the rectangle that is passed by reference; the result is used as the
            // control's drawing area.
            elem.GetRect(ref bounds, true, true);
            // use the large icons of the visual element:
            Bitmap bmp = null;
            // An icon is taken, the first of the large icons, only when the identification also
            // implements IVisualElementIdentification. Otherwise bmp stays null and is passed on
            // as null.
            if (htmlVisualElementIdentification is IVisualElementIdentification visualElementIdentification)
                bmp = visualElementIdentification.LargeIcons[0].ToBitmap();

            // define the paint command: draw and return it all using the paint command stream. 
            var autoport = pcf.CreateDrawHTML5Control(bounds, bmp);
            // The result is a stream that holds exactly one HTML5-control command.
            return new OfflinePaintCommandStream(new[] { autoport });
        }
    }
}
