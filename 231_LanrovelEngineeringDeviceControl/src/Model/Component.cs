using System;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Describes a function device component.
    /// </summary>
    public class Component
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Component" /> class.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        /// <param name="instanceId">Instance id of the component.</param>
        public Component(string name, uint instanceId)
        {
            // InstanceId is nullable but is always set here. A Component built through this
            // constructor therefore always has an id, which ModuleInformation.Add requires.
            Name = name;
            InstanceId = instanceId;
        }

        /// <summary>
        /// Gets or sets the communication path of the component.
        /// </summary>
        /// <remarks>
        /// If the component is a device component, the communication path holds the device id. 
        /// If the component is not a device component, the communication path holds the instance path:
        /// e. g. the instance path of the DS402 component 'CiA402_1' which is connected to an HDD of the device with id 42 would hold the following communication path: 
        /// 42/0/4101/535
        /// </remarks>
        public string CommunicationPath { get; set; }

        /// <summary>
        /// Gets the instance id of the component.
        /// </summary>
        public uint? InstanceId { get; }

        /// <summary>
        /// Gets or sets the instance path of the component.
        /// </summary>
        /// <remarks>
        /// e. g. the instance path of the DS402 component 'CiA402_1' which is connected to an HDD looks like this: 
        /// 0/4101/535
        /// </remarks>
        public string InstancePath { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is a device component.
        /// </summary>
        public bool IsDeviceComponent => Type.Equals(101u);

        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the parent instance id of the component.
        /// </summary>
        public uint? ParentInstanceId { get; set; }

        /// <summary>
        /// Gets or sets the type of the component.
        /// </summary>
        public uint Type { get; set; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare to this instance.</param>
        public override bool Equals(object obj)
        {
            // Equality and the hash code depend only on InstanceId. Name, Type and the two paths
            // are ignored, so two components with the same id count as equal even if everything
            // else differs. Because CommunicationPath, InstancePath and Type can be changed,
            // equality stays stable while the component sits in a set.
            if (obj is Component component)
            {
                return component.InstanceId.Equals(InstanceId);
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode() => InstanceId.GetHashCode();
    }
}
