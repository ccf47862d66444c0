namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Implementor for the IUptoDateTest interface that uses the regular precompile information loading as condition.
	/// </summary>
	internal class DefaultUpToDateTest : IUptoDateTest
	{
		internal DefaultUpToDateTest()
		{ }

		#region IUptoDateTest Members

		/// <see cref="IUptoDateTest::IsUpToDate"/>
		public bool IsUpToDate()
		{
			// Reports only the global precompile flag, so it stays false until the full precompile
			// information has been loaded.
			return APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate;
		}
		#endregion
	}
}
