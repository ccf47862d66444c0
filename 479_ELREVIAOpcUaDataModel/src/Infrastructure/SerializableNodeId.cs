/*
 * Wraps an OPC UA ExpandedNodeId so the archive framework can store it as one value named "Value".
 * On save the value is the node id's string from Format, and on load it is parsed back with
 * ExpandedNodeId.Parse. The overloads that take version info or a reporter ignore those arguments
 * and delegate to the plain ones. BeforeSerialize and AfterDeserialize do nothing.
 */
namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using Opc.Ua;
    using System;

    [TypeGuid("{7574C16F-4EAD-4389-98E0-CFED834BD2D0}")]
    [StorageVersion("4.0.0.0")]
    public struct SerializableNodeId : IArchivable3
    {
        public ExpandedNodeId NodeId { get; set; }

        public SerializableNodeId(ExpandedNodeId nodeId)
        {
            NodeId = nodeId;
        }

        public string[] SerializableValueNames { get { return _SerializableValueNames; } }

        public void AfterDeserialize()
        {
        }

        public void BeforeSerialize()
        {
        }

        public object GetSerializableValue(string stValueName)
        {
            if (stValueName == "Value")
            {
                return NodeId.Format(); 
            }
            // Any name other than "Value" throws.
            throw new NotImplementedException();
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            if (stValueName == "Value")
            {
                // The value must be a string, or the cast throws. Because this is a struct, only
                // the instance the call is made on changes, and when the call goes through
                // IArchivable3 that instance is the boxed copy.
                NodeId = ExpandedNodeId.Parse((string)value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return SerializableValueNames;
        }

        public object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return GetSerializableValue(stValueName);
        }

        public void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
        {
            SetSerializableValue(stValueName, value);
        }

        /// <summary>
        /// This is the only name listed, and it matches the single name the get and set methods
        /// handle.
        /// </summary>
        readonly static string[] _SerializableValueNames = new string[] { "Value" };
    }
}
