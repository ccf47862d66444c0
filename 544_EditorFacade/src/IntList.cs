/*
 * Stores ints in an array that starts with 16 slots and doubles when full. Add returns each
 * value's index, and ToArray copies out only the used part.
 */
using System;

internal class IntList
{
    private int[] items;
    private int count;

    public int Count
    { get { return count; } }
    public int this[int index]
    {
        get
        {
            return items[index];
        }
    }
    ///<summary>
    ///初始容量
    ///</summary>
    public IntList()
    {
        items = new int[16];
    }
    ///<summary>
    ///添加值
    ///</summary>
    public int Add(int value)
    {
        if (count == items.Length)
        {
            int[] newItems = new int[count * 2];
            System.Array.Copy(items, 0, newItems, 0, count);
            items = newItems;
        }
        items[count] = value;
        // Returns the slot just written and then increments count, so the first Add returns 0 and
        // the seventeenth triggers growth to 32.
        return count++;
    }
    ///<summary>
    ///转换为数组
    ///</summary>
    public int[] ToArray()
    {
        int[] result = new int[count];
        System.Array.Copy(items, 0, result, 0, count);
        return result;
    }
}
