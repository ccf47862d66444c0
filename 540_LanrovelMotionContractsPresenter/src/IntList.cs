/// <summary>
/// Holds a growing list of ints in an array that starts at 16 slots and doubles when full; Add
/// returns the index it wrote to, and ToArray copies out only the filled slots.
/// </summary>
internal class IntList
{
    private int[] items;
    private int count;

    public int Count => count;

    public int this[int index] => items[index];

    public IntList()
    {
        items = new int[16];
    }

    public int Add(int value)
    {
        if (count == items.Length)
        {
            // Capacity goes 16, 32, 64; count is never zero here because capacity starts at 16.
            int[] destinationArray = new int[count * 2];
            System.Array.Copy(items, 0, destinationArray, 0, count);
            items = destinationArray;
        }

        items[count] = value;
        var num = count;
        count = num + 1;
        return num;
    }

    public int[] ToArray()
    {
        var destinationArray = new int[count];
        System.Array.Copy(items, 0, destinationArray, 0, count);
        return destinationArray;
    }
}
