using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

    /// <summary>
    /// Instances of this class are used to represent a parameter in this API.
    /// Properties:
    /// - Index, SubIndex ... as seen on CAN bus, can in fact be interpreted not only by a control device, but also by user.
    /// - HandleConnection ... A connection is an object that is used to communicate with a control device over a given complete driver.
    /// - DataType ... the objects OK datatypes
    /// </summary>
    [Serializable, DataContract]
    public class Parameter {

        /// <summary>
        /// A connection is an object that is used to communicate with a control device over a given complete driver.
        /// </summary>
        [DataMember]
        public uint HandleConnection { get; set; }

        /// <summary>
        /// Index as seen on CAN bus, can in fact be interpreted not only by a control device, but also by user.
        /// </summary>
        [DataMember]
        public UInt16 Index { get; set; }

        /// <summary>
        /// Subindex as seen on CAN bus, can in fact be interpreted not only by a control device, but also by user.
        /// </summary>
        [DataMember]
        public byte SubIndex { get; set; }

        /// <summary>
        /// Object's OK datatype 
        /// </summary>
        [DataMember]
        public UInt16 DataType { get; set; }

        /// <summary>
        /// Generates an unique string from Index, SubIndex and DataType
        /// </summary>
        public string Id {
            get {
                // The format is invariant and every field is printed in decimal. For example,
                // Index 4096, SubIndex 2 and DataType 7 give "pari4096s2d7". HandleConnection is
                // not part of the Id.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "pari{0:D}s{1:D}d{2:D}", Index, SubIndex, DataType);
            }
        }

        /// <summary>
        ///  constructor
        /// </summary>
        /// <param name="handleConnection"></param>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <param name="dataType"></param>
        public Parameter(uint handleConnection, UInt16 index, byte subIndex, UInt16 dataType) {
            HandleConnection = handleConnection;
            Index = index;
            SubIndex = subIndex;
            DataType = dataType;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="parameter"></param>
        public Parameter(Parameter parameter) {
            HandleConnection = parameter.HandleConnection;
            Index = parameter.Index;
            SubIndex = parameter.SubIndex;
            DataType = parameter.DataType;
        }
        /// <summary>
        /// This converts a driver-layer parameter into the service contract type by copying the
        /// same four fields.
        /// </summary>
        public Parameter(Driver.Contracts.DrvParameter parameter) {
            HandleConnection = parameter.HandleConnection;
            Index = parameter.Index;
            SubIndex = parameter.SubIndex;
            DataType = parameter.DataType;
        }

        /// <summary>
        /// Implementation of interface Equal
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(Object obj) {
            Parameter objAsPersonDriverParamId = obj as Parameter;
            if (objAsPersonDriverParamId == null) return false;

            // Comparing Id is implied by the three field checks that follow. HandleConnection also
            // takes part in equality, so the same object on two connections is two different
            // parameters.
            if (Id != objAsPersonDriverParamId.Id) return false;
            if (Index != objAsPersonDriverParamId.Index) return false;
            if (SubIndex != objAsPersonDriverParamId.SubIndex) return false;
            if (DataType != objAsPersonDriverParamId.DataType) return false;
            if (HandleConnection != objAsPersonDriverParamId.HandleConnection) return false;

            return true;
        }

        /// <summary>
        /// Implementation of interface GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() {
            // The hash uses only Id and leaves out HandleConnection. That is consistent with
            // Equals, but parameters that differ only by connection will share a hash bucket.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Implementation of interface ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return Id;
        }
    }
}
