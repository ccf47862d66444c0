/*
 * Carries the arguments for running an input action on an integrated visualisation. Most
 * properties read straight through to the VisualisationFactoryCreateArguments given at
 * construction, and the visualisation is fixed then too. ClientData, VisualElementIEC and
 * VisualElem are settable slots that start null until a caller assigns them.
 */
using System;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.Input
{
    internal sealed class IntegratedVisuInputActionExecuteArguments : IIntegratedVisuInputActionExecuteArguments2
    {
        #region Construction

        /// <summary>
        /// Neither argument is checked, so a null createArguments only fails later, when a
        /// pass-through property is read.
        /// </summary>
        internal IntegratedVisuInputActionExecuteArguments(VisualisationFactoryCreateArguments createArguments, IVisualisationIEC visualisationIEC)
        {
            _createArguments = createArguments;
            _visualisationIEC = visualisationIEC;
        }

        #endregion

        #region IIntegratedVisuInputActionExecuteArguments

        public Guid OnlineApplication
        {
            get { return _createArguments.OnlineApplication; }
        }

        public IGeneratedVisualizationInstance GeneratedVisualizationInstance
        {
            get { return _createArguments.VisualizationInstance; }
        }
        
        /// <summary>
        /// Stays null until set. Because the object is mutable, one instance can carry different
        /// client data from one execution to the next.
        /// </summary>
        public IVisuStructClientData ClientData
        {
            get { return _pCurrentClientData; }
            set { _pCurrentClientData = value; }
        }

        public IVisualisationIEC Visualisation
        {
            get { return _visualisationIEC; }
        }

        public IVisualElementIEC VisualElementIEC
        {
            get { return _visualElementIEC; }
            set { _visualElementIEC = value; }
        }

        public IVisualElem VisualElem
        {
            get { return _visualElem; }
            set { _visualElem = value; }
        }

        public IGeneratedAssemblyObjectFactory ObjectFactory
        {
            get { return _createArguments.AssemblyObjectFactory; }
        }

        public IEnumValueLookup EnumValueLookup
        {
            get { return _createArguments.EnumValueLookup; }
        }

        public int VisuProjectHandle
        {
            get { return _createArguments.VisuContainingProjectHandle; }
        }

        public Guid VisuObjectGuid
        {
            get { return _createArguments.VisualObject; }
        }

        #endregion

        #region Private data members

        /// <summary>
        /// Values are not copied at construction; each pass-through getter reads this object at the
        /// time of the call.
        /// </summary>
        private VisualisationFactoryCreateArguments _createArguments;

        private IVisuStructClientData _pCurrentClientData;
        private IVisualisationIEC _visualisationIEC;
        private IVisualElementIEC _visualElementIEC;
        private IVisualElem _visualElem;

        #endregion
    }
}
