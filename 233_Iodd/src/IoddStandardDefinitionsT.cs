/*
 * Root element of the standard definitions file: CreateChild turns each known child name (variable
 * collection, document info, external text collection) into its typed element and hands any other
 * name to the base class. VariableCollection then finds the first child with that name, and
 * IsAllowedChildType admits only the variable collection type.
 */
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
            switch (childElementName)
            {
                case "VariableCollection": return new VariableCollectionT(this);
                case DocumentInfoT.ConstDocumentInfo: return new DocumentInfoT(this);
                case ExternalTextCollectionT.ConstExternalTextCollection: return new ExternalTextCollectionT(this);
                default: return base.CreateChild(childElementName);
            }
        }

        /// <summary>
        /// The "as" cast gives null when the first child with this name is not a
        /// VariableCollectionT.
        /// </summary>
        public VariableCollectionT VariableCollection => GetFirstChildWith("VariableCollection") as VariableCollectionT;
    }
}
