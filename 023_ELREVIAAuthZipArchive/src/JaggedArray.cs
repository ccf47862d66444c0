/*
 * Helpers for a large logical array stored as a jagged array of equal-sized chunks. Logical index
 * i lives in chunk i >> chunkShift at offset i & chunkMask, so every method needs chunkMask to
 * select exactly the bits below chunkShift. Ranges that stay inside one chunk are passed to the
 * flat Array methods. Other ranges are split at chunk boundaries, or handled element by element
 * using the same index mapping. Sort wraps an in-place quicksort that works through that mapping.
 */
namespace ELREVIA.AuthZipArchive
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///  Array helpers for chunked (jagged) arrays, modelled on the operations of <see cref="Array"/>.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class JaggedArray
    {
        /// <summary>
        /// Copies a logical range into a flat array in three parts: a leading partial chunk, any
        /// whole chunks, and a tail. Example with chunkShift 4 (chunk size 16, mask 15),
        /// sourceIndex 20 and length 30: the range starts in chunk 1 at offset 4. Twelve elements
        /// come from chunk 1, sixteen from chunk 2, and the last 2 from chunk 3.
        /// </summary>
        static internal void Copy<T>(T[][] sourceArray, int sourceIndex, Array destinationArray, int destinationIndex, int length, int chunkShift, int chunkMask)
        {
            // An empty source with nothing to copy returns here, before sourceArray[0] is indexed,
            // which would throw.
            if (sourceArray.Length == 0 && length == 0)
                return;

            int sourceChunkIndex = sourceIndex >> chunkShift;
            int sourceOffset = sourceIndex & chunkMask;

            int chunkSize = 1 << chunkShift;
            // The range fits in its first chunk when it needs no more than the space left after
            // sourceOffset.
            if (length <= chunkSize - sourceOffset)
            {
                // In only one chunk
                Array.Copy(sourceArray[sourceChunkIndex], sourceOffset, destinationArray, destinationIndex, length);
            }
            else
            {
                // In more than one chunk
                Array.Copy(sourceArray[sourceChunkIndex++], sourceOffset, destinationArray, destinationIndex, chunkSize - sourceOffset);
                destinationIndex += chunkSize - sourceOffset;
                length -= chunkSize - sourceOffset;

                // Whole chunks left after the leading part. The remainder, if any, is copied from
                // the start of the chunk that follows them.
                int fullChunks = length / chunkSize;
                for (int i = 0; i < fullChunks; i++)
                {
                    Array.Copy(sourceArray[sourceChunkIndex++], 0, destinationArray, destinationIndex, chunkSize);
                    destinationIndex += chunkSize;
                    length -= chunkSize;
                }

                // A range ending exactly on a chunk boundary leaves length at 0, so the chunk past
                // the range is never indexed.
                if (length > 0)
                    Array.Copy(sourceArray[sourceChunkIndex], 0, destinationArray, destinationIndex, length);
            }
        }

        /// <summary>
        /// Copies element by element between two jagged arrays with the same chunk layout. When
        /// both are the same array, the copy direction is chosen so overlapping ranges copy
        /// correctly.
        /// </summary>
        static internal void Copy<T>(T[][] sourceArray, int sourceIndex, T[][] destinationArray, int destinationIndex, int length, int chunkShift, int chunkMask)
        {
            if (sourceArray == destinationArray)
            {
                // Same array; overlapping copying between chunks is complex, so do it simple.
                if (sourceIndex == destinationIndex)
                    return;

                // When the destination lies above the source, a forward copy would overwrite
                // source elements before reading them. Example: source 0, destination 1, length 3
                // would spread element 0 into slots 1 to 3. Copying from the top down reads each
                // element first.
                if (sourceIndex < destinationIndex)
                {
                    // Copy in reverse order
                    for (int relativeIndex = length - 1; relativeIndex >= 0; relativeIndex--)
                        destinationArray[(destinationIndex + relativeIndex) >> chunkShift][(destinationIndex + relativeIndex) & chunkMask] =
                            sourceArray[(sourceIndex + relativeIndex) >> chunkShift][(sourceIndex + relativeIndex) & chunkMask];

                    return;
                }
            }

            // Copy in normal order
            for (int relativeIndex = 0; relativeIndex < length; relativeIndex++)
                destinationArray[(destinationIndex + relativeIndex) >> chunkShift][(destinationIndex + relativeIndex) & chunkMask] =
                    sourceArray[(sourceIndex + relativeIndex) >> chunkShift][(sourceIndex + relativeIndex) & chunkMask];
        }

        /// <summary>
        /// Moves a range within one jagged array. The direction is chosen so overlapping source and
        /// destination ranges keep their original values.
        /// </summary>
        static internal void Shift<T>(T[][] array, int sourceIndex, int destinationIndex, int length, int chunkShift, int chunkMask)
        {
            if (sourceIndex == destinationIndex)
                return;

            int sourceChunkIndex = sourceIndex >> chunkShift;
            int sourceChunkIndexLast = (sourceIndex + length - 1) >> chunkShift;
            int destinationChunkIndex = destinationIndex >> chunkShift;
            int destinationChunkIndexLast = (destinationIndex + length - 1) >> chunkShift;

            // Both ranges lie within single chunks, possibly the same chunk. Array.Copy keeps the
            // original values when source and destination overlap.
            if (sourceChunkIndex == sourceChunkIndexLast && destinationChunkIndex == destinationChunkIndexLast)
            {
                // In only one chunk a side. Use an optimized copy.
                Array.Copy(array[sourceChunkIndex], sourceIndex & chunkMask, array[destinationChunkIndex], destinationIndex & chunkMask, length);
            }
            else if (sourceIndex < destinationIndex)
            {
                // Shift upwards, copy in reverse order (high to low)
                for (int relativeIndex = length - 1; relativeIndex >= 0; relativeIndex--)
                    array[(destinationIndex + relativeIndex) >> chunkShift][(destinationIndex + relativeIndex) & chunkMask] =
                        array[(sourceIndex + relativeIndex) >> chunkShift][(sourceIndex + relativeIndex) & chunkMask];
            }
            else
            {
                // Shift downwards, copy in normal order (low to high)
                for (int relativeIndex = 0; relativeIndex < length; relativeIndex++)
                    array[(destinationIndex + relativeIndex) >> chunkShift][(destinationIndex + relativeIndex) & chunkMask] =
                        array[(sourceIndex + relativeIndex) >> chunkShift][(sourceIndex + relativeIndex) & chunkMask];
            }
        }

        /// <summary>
        /// Returns the logical index of a matching element, or the bitwise complement of the index
        /// where value would be inserted, as Array.BinarySearch does. The range must be sorted by
        /// the same comparer. Example: [1,3,5] searched for 4 ends with lo 2 and returns ~2, which
        /// is -3.
        /// </summary>
        static internal int BinarySearch<T>(T[][] array, int index, int length, T value, IComparer<T>? comparer, int chunkShift, int chunkMask)
        {
            if (comparer == null)
                comparer = Comparer<T>.Default;

            int lo = index;
            int hi = index + length - 1;
            int mid;
            while (lo <= hi)
            {
                // Adding half the difference to lo keeps the midpoint from overflowing, which lo +
                // hi could do.
                mid = lo + ((hi - lo) >> 1);
                int order = comparer.Compare(array[mid >> chunkShift][mid & chunkMask], value);
                if (order == 0)
                    return mid;
                if (order < 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }

            // The result is negative whenever no match is found, including for an empty range,
            // where lo equals index.
            return ~lo;
        }

        /// <summary>
        /// Clears a logical range in the same three parts as Copy. The chunk index stays on the
        /// first chunk until the pre-increments below advance it.
        /// </summary>
        static internal void Clear<T>(T[][] array, int index, int length, int chunkShift, int chunkMask)
        {
            int sourceChunkIndex = index >> chunkShift;
            int sourceOffset = index & chunkMask;

            int chunkSize = 1 << chunkShift;
            if (length <= chunkSize - sourceOffset)
            {
                // In only one chunk
                Array.Clear(array[sourceChunkIndex], sourceOffset, length);
            }
            else
            {
                // In more than one chunk
                Array.Clear(array[sourceChunkIndex], sourceOffset, chunkSize - sourceOffset);
                length -= chunkSize - sourceOffset;

                int fullChunks = length / chunkSize;
                for (int i = 0; i < fullChunks; i++)
                {
                    Array.Clear(array[++sourceChunkIndex], 0, chunkSize);
                    length -= chunkSize;
                }

                if (length > 0)
                    Array.Clear(array[++sourceChunkIndex], 0, length);
            }
        }

        /// <summary>
        /// A null comparer falls back to Comparer&lt;T&gt;.Default. Ranges shorter than 2 are
        /// already sorted.
        /// </summary>
        static internal void Sort<T>(T[][] array, int index, int length, IComparer<T>? comparer, int chunkShift, int chunkMask)
        {
            if (comparer == null)
                comparer = Comparer<T>.Default;

            if (length < 2)
                return;

            // Another option to improve upon this would be to sort every chunk and use SingleSegmentSort to merge. It is more complex though.
            try
            {
                QuickSort<T>(array, index, index + length - 1, comparer, chunkShift, chunkMask);
            }
            catch (IndexOutOfRangeException e)
            {
                // The partition scans have no bounds checks. If a comparer is inconsistent, i or j
                // can leave the range and raise IndexOutOfRangeException, which is reported as an
                // ArgumentException. Any other exception thrown during the sort is wrapped in
                // InvalidOperationException.
                throw new ArgumentException(ExceptionMessages.Arg_BogusIComparer, e);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(ExceptionMessages.InvalidOperation_IComparerFailed, e);
            }
        }

        /// <summary>
        /// Hoare-style quicksort with a median-of-three pivot. It recurses into the smaller
        /// partition and loops over the larger one, so recursion depth stays logarithmic in the
        /// range length.
        /// </summary>
        static private void QuickSort<T>(T[][] array, int left, int right, IComparer<T> comparer, int chunkShift, int chunkMask)
        {
            // Adapted from Array.QuickSort from .NET Framework Comparer wrappers. Exceptions are caught outside to avoid repeated code.
            do
            {
                int i = left;
                int j = right;
                int num = i + ((j - i) >> 1);
                // These three conditional swaps order the left, middle and right elements, putting
                // the median in the middle. They also leave values at both ends that stop the
                // scans below.
                SwapIfGreaterWithItems(array, comparer, i, num, chunkShift, chunkMask);
                SwapIfGreaterWithItems(array, comparer, i, j, chunkShift, chunkMask);
                SwapIfGreaterWithItems(array, comparer, num, j, chunkShift, chunkMask);

                // The pivot value is copied out because the swaps below may move the element
                // stored at num.
                T y = array[num >> chunkShift][num & chunkMask];
                do
                {
                    while (comparer.Compare(array[i >> chunkShift][i & chunkMask], y) < 0)
                        i++;
                    while (comparer.Compare(y, array[j >> chunkShift][j & chunkMask]) < 0)
                        j--;

                    // Crossed pointers mean the partition is complete.
                    if (i > j)
                        break;
                    // When i equals j, nothing is swapped, but both pointers still move past that
                    // element.
                    if (i < j)
                    {
                        T val = array[i >> chunkShift][i & chunkMask];
                        array[i >> chunkShift][i & chunkMask] = array[j >> chunkShift][j & chunkMask];
                        array[j >> chunkShift][j & chunkMask] = val;
                    }
                    i++;
                    j--;
                }
                while (i <= j);

                {
                    // Recursing on the shorter side and then narrowing left or right to the longer
                    // side replaces the second recursive call.
                    if (j - left <= right - i)
                    {
                        if (left < j)
                            QuickSort(array, left, j, comparer, chunkShift, chunkMask);
                        left = i;
                    }
                    else
                    {
                        if (i < right)
                            QuickSort(array, i, right, comparer, chunkShift, chunkMask);
                        right = j;
                    }
                }
            }
            while (left < right);
        }

        /// <summary>
        /// The a != b check skips comparing an element with itself, which happens for a two-element
        /// range where num equals left.
        /// </summary>
        static private void SwapIfGreaterWithItems<T>(T[][] array, IComparer<T> comparer, int a, int b, int chunkShift, int chunkMask)
        {
            if (a != b && comparer.Compare(array[a >> chunkShift][a & chunkMask], array[b >> chunkShift][b & chunkMask]) > 0)
            {
                T val = array[a >> chunkShift][a & chunkMask];
                array[a >> chunkShift][a & chunkMask] = array[b >> chunkShift][b & chunkMask];
                array[b >> chunkShift][b & chunkMask] = val;
            }
        }
    }
}
