/*
 * Holds two integers together as a single value, with no logic of its own.
 */
using Unity;

internal struct IntPair
{
	public int FirstValue;
	public int SecondValue;
}
