namespace Iodd
{
    using System;

    /// <summary>
    /// Root element of the IO-Link standard definitions file: the standard variables that device
    /// descriptions refer to.
    /// </summary>
    public class IoddStandardDefinitionsT : RootElementBase
    {
        public const string ConstIoddStandardDefinitions = "IODDStandardDefinitions";

        public IoddStandardDefinitionsT()
        {
            _elementName = ConstIoddStandardDefinitions;
        }

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(VariableCollectionT);
        }

        internal override ElementT CreateChild(string childElementName)
        {
            return childElementName == "VariableCollection" ? new VariableCollectionT(this) : base.CreateChild(childElementName);
        }

        public VariableCollectionT VariableCollection => GetFirstChildWith("VariableCollection") as VariableCollectionT;
    }
}
