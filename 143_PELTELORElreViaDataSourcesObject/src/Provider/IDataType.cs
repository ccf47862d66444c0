namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Datatype interface describing attributes of a type
    /// </summary>
    [ReleasedInterface]
    public interface IDataType
    {
        /// <summary>Name of the data type</summary>
        string Name { get; }

        /// <summary>Size of the datatype, 0 if variable size</summary>
        int Size { get; }
    }

    /// <summary>
    /// Array datatype with its description
    /// </summary>
    [ReleasedInterface]
    public interface IArrayType : IDataType
    {
        /// <summary>Base type of the array</summary>
        IDataType Base { get; }

        /// <summary>Describes the dimensions of an array</summary>
        IArrayDimension[] Dimensions { get; }

        /// <summary>Count of dimensions of the array</summary>
        int MemberCount { get; }
    }

    /// <summary>
    /// Array dimension description
    /// </summary>
    [ReleasedInterface]
    public interface IArrayDimension
    {
        /// <summary>Lower bound. See array declaration in ST</summary>
        int LowerBound { get; }

        /// <summary>Upper bound. see array declaration in ST</summary>
        int UpperBound { get; }
    }


    /// <summary>
    /// Enumeration datatype containing all enumerations
    /// </summary>
    [ReleasedInterface]
    public interface IEnumerationType : IDataType
    {
        /// <summary>Contains all enumerations. This is enumerable, if the source system allows unnamed enumerations.</summary>
        IEnumerable<IEnumerationValue> Enumerations { get; }

        /// <summary>Count of enumerations</summary>
        int ValueCount { get; }

        /// <summary>
        /// Optional base type.
        /// </summary>
        IDataType BaseType { get; }
    }

    /// <summary>
    /// Single enumeration value with its assigned name
    /// </summary>
    [ReleasedInterface]
    public interface IEnumerationValue
    {
        /// <summary>Name of the enumeration item</summary>
        string Name { get; }

        /// <summary>Value of the enumeration item</summary>
        long Value { get; }
    }
}
