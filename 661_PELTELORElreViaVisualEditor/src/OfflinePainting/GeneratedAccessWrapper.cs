using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Online;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    /// <summary>
    /// Provides access to the factory for vector graphic diagrams using generated code of the target.
    /// </summary>
    internal class GeneratedAccessWrapper
    {
        /// <summary>
        /// Provides access to the methods and data of the instance.
        /// </summary>
        private IGeneratedVisualizationInstance2 _instance;

        /// <summary>
        /// Provides access to the methods and data of the global context.
        /// </summary>
        private IVisuGlobalContextAccess7 _globalContext;

        /// <summary>
        /// Provides access to the methods and data of the client data.
        /// </summary>
        private IVisuStructClientData2 _clientData;

        /// <summary>
        /// Provides access to the methods and data of the global client data.
        /// </summary>
        private IVisuStructGlobalClientData2 _globalClientData;

        /// <summary>
        /// Provieds access to the methods and data of the visualization data.
        /// </summary>
        private IVisualizationData2 _visualizationData;

        /// <summary>
        /// Allows the resetting of the command buffer.
        /// </summary>
        private IResettable _resettableCommandBuffer;

        /// <summary>
        /// Allows the resetting of the drawing context.
        /// </summary>
        private IResettable _resettableDrawingContext;

        /// <summary>
        /// Provides access to the default text properties.
        /// </summary>
        private IVisuStructTextProperties _defaultTextProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneratedAccessWrapper"/> class.
        /// </summary>
        /// <param name="instance">Instance which provides access to generated code.</param>
        public GeneratedAccessWrapper(IGeneratedVisualizationInstance instance)
        {
            // Each required interface is resolved once here, so the other members use the fields
            // without further checks. A missing interface stops construction: Debug.Fail reports
            // it in debug builds, and an InvalidOperationException is thrown in all builds.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // This is checked before the casts below, so a null context is reported as an argument
            // error rather than as a missing interface.
            if (instance.GlobalContext == null)
            {
                throw new ArgumentNullException("instance.GlobalContext");
            }

            this._instance = instance as IGeneratedVisualizationInstance2;
            if (this._instance == null)
            {
                Debug.Fail("Instance of IGeneratedVisualizationInstance2 necessary for offline painting");
                throw new InvalidOperationException("Instance of IGeneratedVisualizationInstance2 necessary for offline painting");
            }

            this._globalContext = instance.GlobalContext as IVisuGlobalContextAccess7;
            if (this._globalContext == null)
            {
                Debug.Fail("Instance of IVisuGlobalContextAccess7 necessary for offline painting");
                throw new InvalidOperationException("Instance of IVisuGlobalContextAccess7 necessary for offline painting");
            }

            // The client has to be fetched first, because the global client data, the paint buffer
            // and the drawing context are all read from it or from its global data.
            Object client = this._instance.CreateOrGetClient();
            this._clientData = client as IVisuStructClientData2;
            if (this._clientData == null)
            {
                Debug.Fail("Instance of IVisuStructClientData2 necessary for offline painting");
                throw new InvalidOperationException("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
            }

            Object globalClientData = this._clientData.Get_globaldata();
            this._globalClientData = globalClientData as IVisuStructGlobalClientData2;
            if (this._globalClientData == null)
            {
                Debug.Fail("Instance of IVisuStructGlobalClientData2 necessary for offline painting");
                throw new InvalidOperationException("Instance of IVisuStructGlobalClientData2 necessary for offline painting");
            }

            object visualizationDataObject = this._instance.VisualizationData;
            this._visualizationData = visualizationDataObject as IVisualizationData2;
            if (this._visualizationData == null)
            {
                Debug.Fail("Instance of IVisualizationData2 necessary for offline painting");
                throw new InvalidOperationException("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
            }

            // The paint buffer and the drawing context are kept only as IResettable.
            // ResetCommandBuffer and ResetDrawingContext rely on these casts succeeding here.
            this._resettableCommandBuffer = this._clientData.Get_paintbuffer() as IResettable;
            if (this._resettableCommandBuffer == null)
            {
                Debug.Fail("Paintbuffer must implement IResettable");
                throw new InvalidOperationException("Paintbuffer must implement IResettable");
            }

            this._resettableDrawingContext = this._globalClientData.Get_drawingcontext() as IResettable;
            if (this._resettableDrawingContext == null)
            {
                Debug.Fail("DrawingContext must implement IResettable");
                throw new InvalidOperationException("DrawingContext must implement IResettable");
            }

            IDeeplyCloneable dummyTextPropertiesObject = this._globalContext.GetVisuDummyTextProperties() as IDeeplyCloneable;
            if (dummyTextPropertiesObject == null)
            {
                Debug.Fail("IVisuStructTextProperties must implement IDeeplyCloneable");
                throw new InvalidOperationException("IVisuStructTextProperties must implement IDeeplyCloneable");
            }

            // A private clone of the context's dummy text properties is taken once, at
            // construction. It is the snapshot that ResetDummyTextProperties restores.
            this._defaultTextProperties = (IVisuStructTextProperties)dummyTextPropertiesObject.Clone(this._globalContext);
        }

        /// <summary>
        /// Adds an IEC&lt;-&gt;Box mapping to the internal container.
        /// </summary>
        /// <param name="elemIEC">IEC element. May be null.</param>
        /// <param name="elem">Corresponding .NET box element.</param>
        /// <remarks>Will be called for each element in a visualization.</remarks>
        public void AddMapping(IVisualElementIEC elemIEC, IVisualElem elem)
        {
            this._visualizationData.AddMapping(elemIEC, elem);
        }

        /// <summary>
        /// Sets the client paint version.
        /// </summary>
        /// <param name="iVersion">Version of client paint.</param>
        public void SetClientPaintVersion(int iVersion)
        {
            this._globalClientData.Set_clientpaintversion(iVersion);
        }

        /// <summary>
        /// Invalidates the infinite rectangle
        /// </summary>
        public void InvalidateInfiniteRectangle()
        {
            // An unbounded rectangle is added to the current update list, so the whole area counts
            // as changed instead of single rectangles.
            IVisuFbSimpleRectangleList rectList = this._globalClientData.Get_currentupdaterects();
            Debug.Assert(rectList != null, "rectList != null");
            rectList.Addinfinite(this._globalContext);
        }

        /// <summary>
        /// Gets the client data.
        /// </summary>
        public IVisuStructClientData2 ClientData
        {
            get { return this._clientData; }
        }

        /// <summary>
        /// Sets whether or not VisualizationIsOnline is set.
        /// </summary>
        /// <param name="bOnline">New value of VisualizationIsOnline</param>
        public void SetVisualizationOnline(bool bOnline)
        {
            this._globalContext.SetVisuGlobalsVisualizationOnline(bOnline);
        }

        /// <summary>
        /// Sets value of IsStaticElementDrawing in global context.
        /// </summary>
        public void SetStaticElementDrawing(bool bStatic)
        {
            // Some global contexts lack IVisuGlobalContextAccess3. On those, switching static
            // drawing off is silently ignored and switching it on throws.
            IVisuGlobalContextAccess3 globalContext = _globalContext as IVisuGlobalContextAccess3;
            if (globalContext != null)
            {
                globalContext.SetVisuGlobalsStaticElementDrawing(bStatic);
            }
            else
            {
                if (bStatic)
                {
                    Debug.Fail("Instance of IVisuGlobalContextAccess3 necessary for static element drawing");
                    throw new InvalidOperationException("Instance of IVisuGlobalContextAccess3 necessary for static element drawing");
                }
            }
        }

        public void SetUseWString(bool bUseWstring)
        {
            this._globalContext.SetVisuGlobalsbWString(bUseWstring);
        }

        public void SetUseUTF8String(bool bUseUTF8String)
        {
            _globalContext.SetVisuGlobalsbUTF8String(bUseUTF8String);
        }

        /// <summary>
        /// Resets the command buffer in the client struct.
        /// </summary>
        internal void ResetCommandBuffer()
        {
            this._resettableCommandBuffer.Reset(this._globalContext);
        }

        /// <summary>
        /// Resets the dummy text properties in the global context.
        /// </summary>
        internal void ResetDummyTextProperties()
        {
            // A new clone is made on every reset. Handing over the snapshot itself would let later
            // changes through the context alter it, and every following reset would then restore
            // the altered values.
            IVisuStructTextProperties clonedDefaultTextProperties = (IVisuStructTextProperties)((IDeeplyCloneable)this._defaultTextProperties).Clone(this._globalContext);
            this._globalContext.SetVisuDummyTextProperties(clonedDefaultTextProperties);
        }

        /// <summary>
        /// Resets the drawing context in the client struct.
        /// </summary>
        internal void ResetDrawingContext()
        {
            this._resettableDrawingContext.Reset(this._globalContext);
        }
    }
}
