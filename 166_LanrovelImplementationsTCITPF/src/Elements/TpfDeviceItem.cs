/*
 * Represents one device parsed from a TPF subsystem: its name, references, selection flag, and the
 * modules and parameters the reader attaches after construction through the internal Add methods.
 * Equality is decided by device reference, and the comm reference is compared only when the other
 * device has one. The hash code follows the device reference, so equal devices hash alike.
 */
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    internal class TpfDeviceItem : ITpfDeviceItem
    {
        public TpfDeviceItem(ITpfSubsystemItem subsystem, string name, string deviceReference)
        {
            this.subsystem = subsystem;
            this.Name = name;
            this.DeviceReference = deviceReference;
        }

        public ITpfSubsystemItem SubsystemItem
        {
            get { return this.subsystem; }
        }

        public ReadOnlyCollection<ITpfModuleItem> Modules
        {
            get
            {
                // Each access builds a new ReadOnlyCollection over the module list, so callers
                // cannot add to it; modules arrive only through AddModule.
                return new ReadOnlyCollection<ITpfModuleItem>(this.modules);
            }
        }

        public ReadOnlyCollection<ITpfParameterItem> Parameters
        {
            get
            {
                return new ReadOnlyCollection<ITpfParameterItem>(this.parameters);
            }
        }

        public bool IsSelected { get; internal set; }

        public Level Level
        {
            get
            {
                return Level.Device;
            }
        }

        public string Name { get; private set; }

        public string DeviceReference { get; private set; }

        public string DeviceCommReference
        {
            get
            {
                return this.deviceCommReference;
            }

            internal set
            {
                // An absent value is stored as an empty string, so a device whose setter ran never
                // reports null. A device that was never given a comm reference keeps the field's
                // initial null.
                this.deviceCommReference = value ?? string.Empty;
            }
        }

        public override string ToString()
        {
            // base.ToString() yields the runtime type name, so a device named Axis1 with reference
            // R7 prints as that type name followed by :Axis1:R7.
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}",
                                 base.ToString(), this.Name, this.DeviceReference);
        }

        public override bool Equals(object obj)
        {
            var target = obj as ITpfDeviceItem;
            if (target == null)
            {
                return false;
            }

            if (this.DeviceReference != target.DeviceReference)
            {
                return false;
            }

            // When the other device carries no comm reference, a matching device reference is
            // enough for equality. An empty comm reference is not null, so it still goes through
            // the comparison below.
            if (target.DeviceCommReference == null)
            {
                return true;
            }

            if (this.DeviceCommReference != target.DeviceCommReference)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Uses only DeviceReference, which every pair of equal devices shares, so devices that
            // compare equal get the same hash code in hash-based collections.
            return this.DeviceReference.GetHashCode();
        }

        internal void AddParameters(IEnumerable<ITpfParameterItem> parameterItems)
        {
            this.parameters.AddRange(parameterItems);
        }

        internal void AddModule(ITpfModuleItem module)
        {
            this.modules.Add(module);
        }

        private string deviceCommReference;
        private readonly ITpfSubsystemItem subsystem;

        private readonly List<ITpfModuleItem> modules = new List<ITpfModuleItem>();
        private readonly List<ITpfParameterItem> parameters = new List<ITpfParameterItem>();
    }

}
