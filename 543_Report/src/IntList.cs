/*
 * Keeps ints in a growing array, plus two field-only classes that link tree nodes.
 */
using System;

internal class IntList {
    int[] buffer;
    int count;
    public int Count {
        get { return count; }
    }
    public int this[int index] {
        get { return buffer[index]; }
    }

    public IntList() { buffer = new int[16]; }
    public int Add(int x) {
        if (count == buffer.Length) {
            // Doubles capacity when full, so the 17th add grows 16 slots to 32.
            int[] newBuffer = new int[count * 2];
            Array.Copy(buffer, 0, newBuffer, 0, count);
            buffer = newBuffer;
        }
        buffer[count] = x;
        // Returns the new item's index, taken before count increments.
        return count++;
    }
    /// <summary>
    /// Copies only the first count slots, leaving out spare capacity.
    /// </summary>
    public int[] ToArray() {
        int[] ret = new int[count];
        Array.Copy(buffer, 0, ret, 0, count);
        return ret;
    }
}

internal sealed class NodePair {
    internal TreeNode First;
    internal TreeNode Second;
}
internal sealed class TreeNode {
    internal bool Marked;
    internal ushort Rank;
    internal TreeNode Left;
    internal TreeNode Right;
}
