/*
 * Holds a variable id, a subindex and a byte value, with no behaviour of its own.
 */
namespace Iodd.Abstractions
{
	public class Condition
	{
		public string VariableId { get; set; }
		public byte SubIndex { get; set; }
		public byte Value { get; set; }
	}
}
