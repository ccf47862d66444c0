// Members of APEnvironment.cs moved here unchanged: they name the trend recording's runtime storage contracts (657), whose
// project references this one. Out for now (663's OutForNow.props).
namespace PELTELOR.ElreVia.VisualElem
{
	internal static partial class APEnvironment
	{
		/// <summary>
		/// The three limit factories return different interfaces. A caller chooses the limit kind
		/// by which method it calls, not by a parameter.
		/// </summary>
		public static PELTELOR.ElreVia.RuntimeStorage.IFileLimit CreateNoLimit()
		{
			return s_bag.Value.NoLimitProvider.Create();
		}

		public static PELTELOR.ElreVia.RuntimeStorage.ICountRecordsLimit CreateCountRecordsLimit()
		{
			return s_bag.Value.CountRecordsLimitProvider.Create();
		}

		public static PELTELOR.ElreVia.RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit()
		{
			return s_bag.Value.StorageSizeLimitProvider.Create();
		}

	}
}
