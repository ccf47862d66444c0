// The static element buffer's contract: in no part; written from its implementer (666's StaticElementBuffer in
// StaticElementOptimizer.cs) and its callers (664's element painters, 661's offline painter, 666's static command buffer).
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Collects the paint commands of the static elements of a visualization.
	/// </summary>
	public interface IStaticElementBuffer
	{
		void AddBuffer(byte[] buffer, int iSize, int iCommandCount);

		byte[] ByteArray { get; }

		int CommandCount { get; }
	}
}
