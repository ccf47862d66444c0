namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Describes a function device component type.
    /// </summary>
    public class ComponentType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentType" /> class.
        /// </summary>
        /// <param name="id">it't ID.</param>
        /// <param name="name">Name.</param>
        public ComponentType(uint id, string name)
        {
            // Equality and hashing use only Id, so two types with the same Id but different names
            // are treated as the same type.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        public uint Id { get; }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare to this instance.</param>
        public override bool Equals(object obj)
        {
            // A null or non-ComponentType argument falls through and returns false.
            if (obj is ComponentType component)
            {
                return component.Id.Equals(Id);
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();
    }
}
