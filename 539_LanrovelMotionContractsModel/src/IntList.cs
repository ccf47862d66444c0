/// <summary>
/// Stores ints in an array that starts with 16 slots and doubles in size whenever it fills up. Add
/// returns each item's index, and ToArray copies out only the items that have been added.
/// </summary>
internal class IntList
{

    private int[] items;
    private int count;

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public int this[int index]
    {
        get
        {
            return this.items[index];
        }
    }

    public IntList()
    {
        this.items = new int[16];
    }

    public int Add(int value)
    {
        if ((this.count == this.items.Length))
        {
            int[] b = new int[(this.count * 2)];
            System.Array.Copy(this.items, 0, b, 0, this.count);
            this.items = b;
        }
        this.items[this.count] = value;
        // Returns the slot that was just written, then bumps count, so the first Add returns 0 and
        // the seventeenth returns 16.
        return this.count++;
    }

    public int[] ToArray()
    {
        int[] b = new int[this.count];
        System.Array.Copy(this.items, 0, b, 0, this.count);
        return b;
    }
}
