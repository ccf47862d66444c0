/*
 * Holds an append-only integer list that doubles its array when full, and plain binary-tree node
 * types: TreeNode carries a terminal flag and a 16-bit code, and NodePair holds two nodes labelled
 * Zero and One.
 */
using System;
using System.Drawing.Drawing2D;

class GrowableIntList {
    private int[] _items;
    private int _count;

    public int Count {
        get { return _count; }
    }

    public int this[int index] { get { return _items[index]; } }

    public GrowableIntList() { _items = new int[16]; }

    /// <summary>
    /// Returns the index the value was stored at; capacity grows 16, 32, 64 as needed.
    /// </summary>
    public int Add(int value) {
        if (_count == _items.Length) {
            int[] newTable = new int[_count * 2];
            Array.Copy(_items, 0, newTable, 0, _count);
            _items = newTable;
        }

        _items[_count] = value;
        return _count++;
    }

    public int[] ToArray() {
        int[] newArray = new int[_count];
        Array.Copy(_items, 0, newArray, 0, _count);
        return newArray;
    }
}

sealed class TreeNode {
    internal bool IsTerminal;
    internal ushort Code;
    internal TreeNode Left;
    internal TreeNode Right;
}

sealed class NodePair {
    internal TreeNode Zero;
    internal TreeNode One;
}
