using System;

namespace Iodd
{
    /// <summary>
    /// Represents the IODev MenuSet
    /// subelements are only MenuItems
    ///
    /// </summary>
    public class MenuSetT : ElementT
    {
        /// <summary>
        /// Constant Observer Role MenuSet XML element name.
        /// </summary>
        public const string ConstObserverRoleMenuSet = "ObserverRoleMenuSet";

        /// <summary>
        /// Constant Maintenance Role MenuSet XML element name.
        /// </summary>
        public const string ConstMaintenanceRoleMenuSet = "MaintenanceRoleMenuSet";

        /// <summary>
        /// Constant Specialist Role MenuSet constant XML element name.
        /// </summary>
        public const string ConstSpecialistRoleMenuSet = "SpecialistRoleMenuSet";

        /// <summary>
        /// Constant Identification constant XML element name.
        /// </summary>
        public const string ConstIdentificationMenu = "IdentificationMenu";

        /// <summary>
        /// Constant parameter constant XML element name.
        /// </summary>
        public const string ConstParameterMenu = "ParameterMenu";

        /// <summary>
        /// Constant observation constant XML element name.
        /// </summary>
        public const string ConstObservationMenu = "ObservationMenu";

        /// <summary>
        /// Constant diagnosis XML constant element name.
        /// </summary>
        public const string ConstDiagnosisMenu = "DiagnosisMenu";

        /// <summary>
        /// Create a child of type UiMenuRefSimpleT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // All four menu slots are the same type, so one check covers them.
            if (typeOfChild == typeof(UiMenuRefSimpleT))
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of MenuSetT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public MenuSetT(ElementT parentElement) : base(parentElement) { }

        /// <summary>
        /// Constructor to create an instance of MenuSetT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        /// <param name="name">XML element name.</param>
        public MenuSetT(ElementT parentElement, string name) : base(parentElement, name) { }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                // The four menu kinds share one class and differ only by element name, which is
                // passed through so each property below finds its own child.
                case ConstIdentificationMenu:
                case ConstParameterMenu:
                case ConstObservationMenu:
                case ConstDiagnosisMenu:
                    child = new UiMenuRefSimpleT(this, childElementName);
                    break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Yields null if the element is absent or was created as another type.
        /// </summary>
        public UiMenuRefSimpleT IdentificationMenu => GetFirstChildWith(ConstIdentificationMenu) as UiMenuRefSimpleT;

        public UiMenuRefSimpleT ParameterMenu => GetFirstChildWith(ConstParameterMenu) as UiMenuRefSimpleT;

        public UiMenuRefSimpleT ObservationMenu => GetFirstChildWith(ConstObservationMenu) as UiMenuRefSimpleT;

        public UiMenuRefSimpleT DiagnosisMenu => GetFirstChildWith(ConstDiagnosisMenu) as UiMenuRefSimpleT;
    }
}
