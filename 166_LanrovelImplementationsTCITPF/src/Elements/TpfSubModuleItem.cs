/*
 * Represents a submodule that belongs to one module and holds its parameters. The list starts
 * empty and grows through AddParameters. Each read of Parameters builds a new read-only collection
 * from it. SubModuleReference and IsSelected take no part in equality: two submodules are equal
 * when their names match and their modules are equal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    public class TpfSubModuleItem : ITpfSubmoduleItem, ITpfSelectableItem
    {
        private readonly List<ITpfParameterItem> parameters = new List<ITpfParameterItem>();

        public TpfSubModuleItem(TpfModuleItem module, string name, string subModuleReference, bool isSelected)
        {
            Module = module;
            Name = name;
            SubModuleReference = subModuleReference;
            IsSelected = isSelected;
        }

        public bool IsSelected { get; private set; }

        public Level Level { get { return Level.SubModule; } }

        public string Name { get; private set; }

        public string SubModuleReference { get; private set; }

        public ITpfModuleItem Module { get; private set; }

        public Lanrovel.Engineering.ReadOnlyCollection<ITpfParameterItem> Parameters
        {
            get { return new Engineering.ReadOnlyCollection<ITpfParameterItem>(parameters); }
        }

        public override string ToString()
        {
            // base.ToString() returns the full type name, so a submodule named "S1" yields
            // "...Elements.TpfSubModuleItem:S1".
            return string.Format(CultureInfo.InvariantCulture,"{0}:{1}", base.ToString(), this.Name);
        }

        public override bool Equals(object obj)
        {
            ITpfSubmoduleItem other = obj as ITpfSubmoduleItem;
            if (other == null)
            {
                return false;
            }
            if (this.Name != other.Name)
            {
                return false;
            }
            // A submodule with a null Module never equals anything, including itself.
            if (this.Module == null)
            {
                return false;
            }
            // The module comparison goes through TpfModuleItem.Equals when Module is that type, so
            // the device is compared as well.
            return this.Module.Equals(other.Module);
        }

        public override int GetHashCode()
        {
            // Uses only Name, which Equals compares; a null name hashes to zero.
            return this.Name == null ? 0 : this.Name.GetHashCode();
        }


        internal void AddParameters(IEnumerable<ITpfParameterItem> parameterItems)
        {
            // Items are appended in the order given, and duplicates are kept.
            this.parameters.AddRange(parameterItems);
        }
    }
}
