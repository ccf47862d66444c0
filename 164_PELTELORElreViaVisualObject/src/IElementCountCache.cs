namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IElementCountCache
	{
		/// <exclude />
		bool TryGetElementCount(int nProjectHandle, System.Guid gdObjectGuid, out int iCount);

		/// <exclude />
		void StoreElementCount(int nProjectHandle, System.Guid gdObjectGuid, int iCount);

	}
}
