namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Representing the device identity object.
    /// </summary>
    [Serializable]
    public class DeviceIdentity : IDeviceIdentity
    {
        /// <summary>
        /// Firmware version.
        /// </summary>
        private string firmwareVersion;

        /// <summary>
        /// Hardware type.
        /// </summary>
        private string hardwareType;

        /// <summary>
        /// List of module identities.
        /// </summary>
        private List<ModuleIdentity> listModuleIdentities;

        /// <summary>
        /// Device system name.
        /// </summary>
        private string deviceSystemName;

        /// <summary>
        /// Device pdb id.
        /// </summary>
        private string pdbId;

        /// <summary>
        /// Initializes a new instance of the DeviceIdentity class.
        /// </summary>
        public DeviceIdentity()
        {
            // Only this constructor sets the strings to empty. The other constructors leave some
            // of them null, and Equals compares those nulls as they are.
            this.firmwareVersion = string.Empty;
            this.hardwareType = string.Empty;
            this.deviceSystemName = string.Empty;
            this.listModuleIdentities = new List<ModuleIdentity>();
        }

        /// <summary>
        /// Initializes a new instance of the DeviceIdentity class.
        /// </summary>
        /// <param name="hardwareType">Hardware type.</param>
        /// <param name="firmwareVersion">Firmware version.</param>
        public DeviceIdentity(string hardwareType, string firmwareVersion)
        {
            this.firmwareVersion = firmwareVersion;
            this.hardwareType = hardwareType;
            this.listModuleIdentities = new List<ModuleIdentity>();
        }

        /// <summary>
        /// Initializes a new instance of the DeviceIdentity class.
        /// </summary>
        /// <param name="pdbId">Device pdb id.</param>
        public DeviceIdentity(string pdbId) 
        {
            // HardwareType, FirmwareVersion and DeviceSystemName stay null here. PdbId is not part
            // of Equals, so two identities that differ only in PdbId compare equal.
            this.pdbId = pdbId;
            this.listModuleIdentities = new List<ModuleIdentity>();
        }
        
        /// <summary>
        /// Gets or sets DeviceSystemName.
        /// </summary>
        public string DeviceSystemName { get { return this.deviceSystemName; } set { this.deviceSystemName = value; } }

        /// <summary>
        /// Gets or sets HardwareType.
        /// </summary>
        public string HardwareType { get { return this.hardwareType; } set { this.hardwareType = value; } }

        /// <summary>
        /// Gets or sets FirmwareVersion.
        /// </summary>
        public string FirmwareVersion { get { return this.firmwareVersion; } set { this.firmwareVersion = value; } }

        /// <summary>
        /// Gets ModuleIdentities.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<ModuleIdentity> ModuleIdentities { get { return this.listModuleIdentities; } }

        /// <summary>
        /// Gets or sets the pdb id.
        /// </summary>
        public string PdbId 
        {
            get
            {
                return this.pdbId;
            }
            set
            {
                this.pdbId = value;
            }
        }
        
        /// <summary>
        /// Is Module valid.
        /// </summary>
        /// <param name="moduleHardwareType">Module hardware type</param>
        /// <returns>true if valid.</returns>
        public bool ContainsModule(string moduleHardwareType)
        {
            foreach (ModuleIdentity moduleIdentity in this.listModuleIdentities)
            {
                // Equals is called on the module's HardwareType, so a module whose HardwareType is
                // null throws NullReferenceException.
                if (moduleIdentity.HardwareType.Equals(moduleHardwareType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds module identity to the vector.
        /// </summary>
        /// <param name="moduleIdentity">module identity</param>
        public void AddModuleIdentity(ModuleIdentity moduleIdentity)
        {
            this.listModuleIdentities.Add(moduleIdentity);
        }

        /// <summary>
        /// Equals method of Object class overridden for this class.
        /// </summary>
        /// <param name="value">Value to compare with.</param>
        /// <returns>Returns true/false based on the equaliy.</returns>
        public override bool Equals(object value)
        {
            // Check if object is null and is of device identity type, if not then return false.
            if ((value == null) || (this.GetType() != value.GetType()))
            {
                return false;
            }

            // The exact-type check above guarantees that this cast is never null.
            DeviceIdentity objectToCompare = value as DeviceIdentity;

            // Check if type and name are same, if yes then return object comparison, otherwise false.
            return (string.Compare(this.HardwareType, objectToCompare.HardwareType, StringComparison.Ordinal) == 0) &&
                   (string.Compare(this.FirmwareVersion, objectToCompare.FirmwareVersion, StringComparison.Ordinal) == 0) &&
                   (string.Compare(this.DeviceSystemName, objectToCompare.DeviceSystemName, StringComparison.Ordinal) == 0) &&
                   (CompareLists(this.ModuleIdentities, objectToCompare.ModuleIdentities));
        }
        
        /// <summary>
        /// GetHashCode overrides.
        /// </summary>
        /// <returns>hashCode</returns>
        public override int GetHashCode()
        {
            // A constant hash keeps Equals and GetHashCode consistent, because the compared fields
            // are mutable. The cost is that every instance falls into the same bucket of a
            // hash-based collection.
            return 0;
        }

        /// <summary>
        /// Function to compare the two list of modules to check if they are equal.
        /// </summary>
        /// <param name="objModule1">The first list object.</param>
        /// <param name="objModule2">The second list object.</param>
        /// <returns>True if they are equal else false.</returns>
        private static bool CompareLists(List<ModuleIdentity> objModule1, List<ModuleIdentity> objModule2)
        {
            // Equal counts are required. Each module of the first list needs its own module of
            // the same HardwareType in the second list. Matches are used up, so duplicates are
            // counted: [A, A] does not equal [A, B].
            if (objModule1 == null || objModule2 == null || objModule1.Count != objModule2.Count)
            {
                return false;
            }

            List<ModuleIdentity> unmatched = new List<ModuleIdentity>(objModule2);

            foreach (ModuleIdentity objectOfModuleIdentity in objModule1)
            {
                bool foundMatch = false;

                for (int i = 0; i < unmatched.Count; i++)
                {
                    ModuleIdentity objectOfModuleIdentityToCompare = unmatched[i];
                    if (objectOfModuleIdentity.HardwareType == objectOfModuleIdentityToCompare.HardwareType)
                    {
                        foundMatch = true;
                        unmatched.RemoveAt(i);
                        break;
                    }
                }

                if (foundMatch == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
