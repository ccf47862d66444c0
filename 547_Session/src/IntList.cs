/// <summary>
/// Appends ints to an array that starts at 16 slots; Add returns each value's index, and ToArray
/// copies out only the used slots.
/// </summary>
internal class IntList {
	private int[] items;

	private int count;

	public int Count {
		get {
			return count;
		}
	}

	public int this[int index] {
		get {
			return items[index];
		}
	}

	public IntList() {
		items = new int[16];
	}

	public int Add(int value) {
		// A full array doubles in size before the write, e.g. 16 slots become 32.
		if (count == items.Length) {
			int[] array = new int[count * 2];
			System.Array.Copy(items, 0, array, 0, count);
			items = array;
		}
		items[count] = value;
		return count++;
	}

	public int[] ToArray() {
		int[] array = new int[count];
		System.Array.Copy(items, 0, array, 0, count);
		return array;
	}
}
