/*
 * Represents a module that belongs to one device and holds its submodules and parameters. Both
 * lists start empty and grow only through AddSubModule and AddParameters. Each read of SubModules
 * or Parameters builds a new read-only collection from the current list. Two modules are equal
 * when their Name and ModuleReference match and their devices are equal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    public class TpfModuleItem : ITpfModuleItem, ITpfSelectableItem
    {
        private readonly List<ITpfSubmoduleItem> submodules = new List<ITpfSubmoduleItem>();
        private readonly List<ITpfParameterItem> parameters = new List<ITpfParameterItem>();

        internal TpfModuleItem(TpfDeviceItem device, string name, bool isSelected, string moduleReference)
        {
            Device = device;
            Name = name;
            IsSelected = isSelected;
            ModuleReference = moduleReference;
        }

        public bool IsSelected { get; private set; }

        public Level Level { get { return Level.Module; } }

        public string Name { get; private set; }

        public string ModuleReference { get; private set; }

        public Lanrovel.Engineering.ReadOnlyCollection<ITpfSubmoduleItem> SubModules
        { 
            get { return new Engineering.ReadOnlyCollection<ITpfSubmoduleItem>(submodules); } 
        }

        public ITpfDeviceItem Device { get; private set; }

        public Lanrovel.Engineering.ReadOnlyCollection<ITpfParameterItem> Parameters
        {
            get { return new Engineering.ReadOnlyCollection<ITpfParameterItem>(parameters); }
        }

        public override string ToString()
        {
            // base.ToString() is object's version and returns the full type name, so a module
            // named "M1" gives "Lanrovel.Implementations.TCI.TPF.Elements.TpfModuleItem:M1".
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", base.ToString(), this.Name);
        }

        public override bool Equals(object obj)
        {
            ITpfModuleItem other = obj as ITpfModuleItem;
            if (other == null)
            {
                return false;
            }
            if (this.Name != other.Name)
            {
                return false;
            }
            if (this.ModuleReference != other.ModuleReference)
            {
                return false;
            }
            // A module whose Device is null is never equal to anything, not even to itself.
            if (this.Device == null)
            {
                return false;
            }
            // The device decides the result, and other.Device is passed on even when it is null.
            return this.Device.Equals(other.Device);
        }

        public override int GetHashCode()
        {
            // Both fields are compared by Equals, so equal modules hash alike. A null Name or
            // ModuleReference throws NullReferenceException here, and the int sum wraps around in
            // the default unchecked context.
            return this.Name.GetHashCode() + this.ModuleReference.GetHashCode();
        }

        internal void AddParameters(IEnumerable<ITpfParameterItem> parameterItems)
        {
            // Items are appended in order without any duplicate check, and a null sequence makes
            // AddRange throw ArgumentNullException.
            this.parameters.AddRange(parameterItems);
        }

        public void AddSubModule(ITpfSubmoduleItem subModule)
        {
            this.submodules.Add(subModule);
        }
    }
}
