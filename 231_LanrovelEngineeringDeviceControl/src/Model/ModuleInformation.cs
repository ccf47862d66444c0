using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Provides information about the device components in a controller device.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IEnumerable&lt;Component&gt;" />
    public class ModuleInformation : IEnumerable<Component>
    {
        /// <summary>
        /// Components are keyed by InstanceId. Because Component equality also uses InstanceId,
        /// each component in this collection is distinct.
        /// </summary>
        private readonly Dictionary<uint, Component> components = new Dictionary<uint, Component>();

        /// <summary>
        /// Gets the components.
        /// </summary>
        public IEnumerable<Component> Components => components.Values;

        /// <summary>
        /// Adds the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <exception cref="System.IO.InvalidDataException">Component without an instance id is invalid.</exception>
        public void Add(Component component)
        {
            // Components without an id are rejected, because the id is the dictionary key.
            if (!component.InstanceId.HasValue)
            {
                throw new InvalidDataException("Component without an instance id is invalid");
            }

            // Dictionary.Add throws ArgumentException when the id is already present, so a second
            // component with the same id is rejected instead of replacing the first.
            components.Add(component.InstanceId.Value, component);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<Component> GetEnumerator()
        {
            // The Values enumerator implements IEnumerator<Component>, so this cast always
            // succeeds. Enumerating while Add is being called throws InvalidOperationException.
            return (IEnumerator<Component>)components.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
