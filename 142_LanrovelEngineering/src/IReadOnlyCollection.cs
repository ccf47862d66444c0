using System.Collections.Generic;

namespace Lanrovel.Engineering
{
  /// <summary>
  /// A read-only, indexable view of a collection; it exposes no members that add or remove
  /// elements.
  /// </summary>
  public interface IReadOnlyCollection<TElement> : IEnumerable<TElement>
  {
    /// <summary>
    /// Copies all element into specified array.
    /// </summary>
    /// <param name="array">The destiniation array</param>
    /// <param name="index">The index where to start copying</param>
    void CopyTo(TElement[] array, int index);

    /// <summary>
    /// Gets the count of elements in a collection.
    /// </summary>
    int Count { get; }

    /// <summary>Determines whether the list contains a specific value.</summary>
    /// <param name="item">comparison item specifing the search parameters</param>
    /// <returns>
    /// <see langword="true" /> if <paramref name="item" /> is found in the 
    /// collection; otherwise, <see langword="false" />.
    /// </returns>
    bool Contains(TElement item);

    /// <summary>
    /// Determines the index of a specific item in the collection.
    /// </summary>
    /// <param name="item">comparison item specifing the search parameters</param>
    /// <returns>The index of <paramref name="item" /> if found in the list; otherwise, -1.</returns>
    int IndexOf(TElement item);

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    /// <param name="index">Index of the element you want to get.</param>
    /// <returns>Element</returns>
    TElement this[int index] { get; }

    /// <summary>
    /// Copies the elements of the collection to a new array.
    /// </summary>
    /// <returns>An array containing copies of the elements of the collection.</returns>
    TElement[] ToArray();
  }
}
