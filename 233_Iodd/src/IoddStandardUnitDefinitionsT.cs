namespace Iodd
{
    using System;

    /// <summary>
    /// Root element of the IO-Link standard unit definitions file (IODD-StandardUnitDefinitions1.1.xml):
    /// the unit codes that device descriptions refer to, with abbreviation and text id.
    /// </summary>
    public class IoddStandardUnitDefinitionsT : RootElementBase
    {
        public const string ConstIoddStandardUnitDefinitions = "IODDStandardUnitDefinitions";

        public IoddStandardUnitDefinitionsT()
        {
            _elementName = ConstIoddStandardUnitDefinitions;
        }

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(UnitCollectionT);
        }

        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case UnitCollectionT.ConstUnitCollection: return new UnitCollectionT(this);
                case DocumentInfoT.ConstDocumentInfo: return new DocumentInfoT(this);
                case ExternalTextCollectionT.ConstExternalTextCollection: return new ExternalTextCollectionT(this);
                default: return base.CreateChild(childElementName);
            }
        }

        public UnitCollectionT UnitCollection => GetFirstChildWith(UnitCollectionT.ConstUnitCollection) as UnitCollectionT;
    }
}
