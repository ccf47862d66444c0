/*
 * User interface section: a menu collection plus menu sets for three roles. CreateChild maps the
 * three role names onto the same MenuSetT type while keeping each name, and each role getter finds
 * its set by that name. Changing a role name therefore means changing both the switch case and its
 * getter.
 */
using System;

namespace Iodd
{
    public class UserInterfaceT : ElementT
    {
        public const string ConstUserInterface = "UserInterface";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Because all three role sets are MenuSetT, one type check covers all of them.
            if (typeOfChild == typeof(MenuCollectionT) ||
                typeOfChild == typeof(MenuSetT))
            {
                return true;
            }

            return false;
        }

        public UserInterfaceT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "MenuCollection":
                    newElement = new MenuCollectionT(this);
                    break;
                // The role sets share MenuSetT; passing childElementName keeps them apart for the
                // getters below.
                case "ObserverRoleMenuSet":
                case "MaintenanceRoleMenuSet":
                case "SpecialistRoleMenuSet":
                    newElement = new MenuSetT(this, childElementName);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstUserInterface;

        public MenuCollectionT MenuCollection => GetFirstChildWith("MenuCollection") as MenuCollectionT;

        /// <summary>
        /// Each role getter returns null when that role's set is absent.
        /// </summary>
        public MenuSetT ObserverRoleMenuSet => GetFirstChildWith("ObserverRoleMenuSet") as MenuSetT;

        public MenuSetT MaintenanceRoleMenuSet => GetFirstChildWith("MaintenanceRoleMenuSet") as MenuSetT;

        public MenuSetT SpecialistRoleMenuSet => GetFirstChildWith("SpecialistRoleMenuSet") as MenuSetT;
    }
}
