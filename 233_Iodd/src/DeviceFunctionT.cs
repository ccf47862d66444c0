/*
 * Represents the function block of a device description, a container for six kinds of child:
 * features, datatypes, variables, process data, events and the user interface. CreateChild maps
 * each child element name to its class. One property per kind returns the first child stored under
 * that name, or null.
 */
namespace Iodd
{
    using System;

    public class DeviceFunctionT : ElementT
    {
        public const string ConstDeviceFunction = "DeviceFunction";

        /// <summary>
        /// Accepts exactly the six classes CreateChild creates; any other class yields false.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if ((typeOfChild == typeof(FeaturesT)) ||
                (typeOfChild == typeof(DatatypeCollectionT)) ||
                (typeOfChild == typeof(VariableCollectionT)) ||
                (typeOfChild == typeof(ProcessDataCollectionT)) ||
                (typeOfChild == typeof(EventCollectionT)) ||
                (typeOfChild == typeof(UserInterfaceT)))
            {
                return true;
            }
            return false;
        }

        public DeviceFunctionT(ElementT parentElement) : base(parentElement) { }

        /// <summary>
        /// Each recognised name builds its matching collection, which the property of the same name
        /// later finds. Unknown names go to the base class.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "Features":
                    return new FeaturesT(this);
                case "DatatypeCollection":
                    return new DatatypeCollectionT(this);
                case "VariableCollection":
                    return new VariableCollectionT(this);
                case "ProcessDataCollection":
                    return new ProcessDataCollectionT(this);
                case "EventCollection":
                    return new EventCollectionT(this);
                case "UserInterface":
                    return new UserInterfaceT(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Falls back to DeviceFunction when no element name is held.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDeviceFunction);
            }
        }

        /// <summary>
        /// If several Features children exist, only the first is returned; the other collection
        /// getters behave the same way.
        /// </summary>
        public FeaturesT Features
        {
            get { return this.GetFirstChildWith("Features") as FeaturesT; }
        }

        public DatatypeCollectionT DatatypeCollection
        {
            get { return this.GetFirstChildWith("DatatypeCollection") as DatatypeCollectionT; }
        }

        /// <summary>
        /// Null when absent or when the first match is not a VariableCollectionT.
        /// </summary>
        public VariableCollectionT VariableCollection
        {
            get { return this.GetFirstChildWith("VariableCollection") as VariableCollectionT; }
        }

        public ProcessDataCollectionT ProcessDataCollection
        {
            get { return this.GetFirstChildWith("ProcessDataCollection") as ProcessDataCollectionT; }
        }

        public EventCollectionT EventCollection
        {
            get { return this.GetFirstChildWith("EventCollection") as EventCollectionT; }
        }

        public UserInterfaceT UserInterface
        {
            get { return this.GetFirstChildWith("UserInterface") as UserInterfaceT; }
        }
        #endregion
    }
}
