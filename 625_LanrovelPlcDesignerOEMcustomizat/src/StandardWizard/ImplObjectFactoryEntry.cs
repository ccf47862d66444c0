/*
 * Pairs a factory with its GUID, so a combo box can show the factory while the selection still
 * carries both values.
 */
using PELTELOR.ElreVia.ImplementationObject;
using System;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// Entry for the combo box containing the available ImplementationObject factories
    /// </summary>
    internal class ImplObjectFactoryEntry
    {
        private Guid _factoryGuid;
        private IImplementationObjectFactory _factory;

        public ImplObjectFactoryEntry(Guid factoryGuid, IImplementationObjectFactory factory)
        {
            _factoryGuid = factoryGuid;
            _factory = factory;
        }

        public Guid FactoryGuid
        {
            get { return _factoryGuid; }
        }

        public IImplementationObjectFactory Factory
        {
            get { return _factory; }
        }

        public override string ToString()
        {
            // This override supplies the display text, so the entry shows the factory's Name; a
            // null factory throws here.
            return _factory.Name;
        }
    }
}
