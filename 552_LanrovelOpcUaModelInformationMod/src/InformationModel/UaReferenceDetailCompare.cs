/*
 * An equality comparer for reference details. Two details are equal when their reference type
 * string, node class, name, modelling rule and data type all match. The inherited IsForward,
 * ReferenceType and Value are ignored.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaReferenceDetailCompare : IEqualityComparer<UaReferenceDetail>
    {
        public bool Equals(UaReferenceDetail x, UaReferenceDetail y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null))
            {
                return false;
            }

            if (ReferenceEquals(y, null))
            {
                return false;
            }

            // The exact runtime types must match, so an instance of a subclass never equals a
            // plain UaReferenceDetail.
            if (x.GetType() != y.GetType())
            {
                return false;
            }

            return x.ReferenceTypeString == y.ReferenceTypeString && x.NodeClass == y.NodeClass && x.Name == y.Name &&
                   x.ModellingRule == y.ModellingRule && x.DataType == y.DataType;
        }

        public int GetHashCode(UaReferenceDetail obj)
        {
            if (ReferenceEquals(obj, null))
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Hashes the same five fields that Equals compares. HashCode.Combine counts each null
            // field as 0.
            return HashCode.Combine(obj.ReferenceTypeString, obj.NodeClass, obj.Name, obj.ModellingRule,
                obj.DataType);
        }
    }
}
