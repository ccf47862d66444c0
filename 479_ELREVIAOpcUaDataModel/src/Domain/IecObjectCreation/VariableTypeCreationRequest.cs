/*
 * Describes one variable type to generate and compares by value, so a HashSet holds each distinct
 * request once, both where requests are collected and where processed ones are tracked.
 */
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using System;
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    internal sealed class VariableTypeCreationRequest : IEquatable<VariableTypeCreationRequest>
    {
        public VariableTypeCreationRequest(string fullTypeName, string propertyTypeName, string valueTypeName, OpcDimensionality? valueDimensionality)
        {
            FullTypeName = fullTypeName;
            PropertyTypeName = propertyTypeName;
            ValueTypeName = valueTypeName;
            ValueDimensionality = valueDimensionality;
        }

        public string FullTypeName { get; }

        public string PropertyTypeName { get; }

        public string ValueTypeName { get; }

        /// <summary>
        /// A null dimensionality counts as not an array.
        /// </summary>
        public bool ValueIsArray => ValueDimensionality != null && ValueDimensionality.IsArray;

        public OpcDimensionality? ValueDimensionality { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as VariableTypeCreationRequest);
        }

        /// <summary>
        /// ValueDimensionality is compared only through ValueIsArray, so two array requests with
        /// the same names but different dimensions are equal.
        /// </summary>
        public bool Equals(VariableTypeCreationRequest other)
        {
            return other != null &&
                   FullTypeName == other.FullTypeName &&
                   PropertyTypeName == other.PropertyTypeName &&
                   ValueTypeName == other.ValueTypeName &&
                   ValueIsArray == other.ValueIsArray;
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal requests share a bucket;
            // unchecked lets the multiplications wrap instead of throwing.
            unchecked
            {
                var hashCode = -1716788373;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FullTypeName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PropertyTypeName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ValueTypeName);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(ValueIsArray);
                return hashCode;
            }
        }
    }
}
