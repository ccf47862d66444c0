using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Specifies a component that can be started.
    /// </summary>
    internal interface IStartable
    {
        /// <summary>
        /// Starts the component.
        /// </summary>
        void StartUp();
    }

    /// <summary>
    /// Specifies the result of an operation.
    /// </summary>
    /// <typeparam name="TResultType">The type of the result.</typeparam>
    internal interface IResult<out TResultType>
    {
        /// <summary>
        /// Gets the result object.
        /// </summary>
        TResultType ResultObject { get; }

        /// <summary>
        /// Gets a value indicating whether the operation failed.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Gets the error object.
        /// </summary>
        object ErrorObject { get; }
    }

    /// <summary>
    /// Specifies the result of an operation together with its context.
    /// </summary>
    /// <typeparam name="TContextType">The type of the context.</typeparam>
    /// <typeparam name="TResultType">The type of the result.</typeparam>
    internal interface IContextResult<out TContextType, out TResultType> : IResult<TResultType>
    {
        /// <summary>
        /// Gets the context object.
        /// </summary>
        TContextType ContextObject { get; }
    }

    /// <summary>
    /// Defines how instances are created.
    /// </summary>
    internal enum InstanceMode
    {
        /// <summary>
        /// A single shared instance.
        /// </summary>
        Static = 0,

        /// <summary>
        /// A new instance for each request.
        /// </summary>
        Transient = 1
    }

    /// <summary>
    /// Defines the kind of the running application.
    /// </summary>
    internal enum ApplicationKind
    {
        /// <summary>
        /// No application.
        /// </summary>
        None = 0,

        /// <summary>
        /// Engineer.
        /// </summary>
        Engineer = 1,

        /// <summary>
        /// EASY Starter.
        /// </summary>
        EASYStarter = 2,

        /// <summary>
        /// PLC Designer.
        /// </summary>
        PLCDesigner = 3,

        /// <summary>
        /// Package Manager.
        /// </summary>
        PackageManager = 4,

        /// <summary>
        /// Navigator.
        /// </summary>
        Navigator = 5
    }

    /// <summary>
    /// Defines the problems of a connections file.
    /// </summary>
    [Flags]
    internal enum ConnectionFileProblems
    {
        /// <summary>
        /// No problem.
        /// </summary>
        None = 0,

        /// <summary>
        /// The connections file is not defined.
        /// </summary>
        ConnectionsFileNotDefined = 1,

        /// <summary>
        /// The connections file does not exist.
        /// </summary>
        ConnectionsFileNotExist = 2,

        /// <summary>
        /// The connections file has an invalid format.
        /// </summary>
        ConnectionsFileInvalidFormat = 4,

        /// <summary>
        /// The connections file could not be loaded.
        /// </summary>
        ConnectionsFileLoadingError = 8,

        /// <summary>
        /// A connection is invalid.
        /// </summary>
        ConnectionInvalid = 16
    }

    /// <summary>
    /// Specifies a read-only collection of elements.
    /// </summary>
    /// <typeparam name="TElement">The type of the element.</typeparam>
    internal interface IElementCollection<TElement> : IEnumerable<TElement>
    {
        /// <summary>
        /// Copies the elements to the specified array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The start index.</param>
        void CopyTo(TElement[] array, int index);

        /// <summary>
        /// Gets the number of elements.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Determines whether the collection contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        bool Contains(TElement item);

        /// <summary>
        /// Gets the index of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        int IndexOf(TElement item);

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        TElement this[int index] { get; }

        /// <summary>
        /// Copies the elements to a new array.
        /// </summary>
        TElement[] ToArray();
    }
}
