namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter
{
	/// <summary>
	/// Detail text for an entry, and whether that entry is incomplete.
	/// </summary>
	public interface IDetailAdapter
	{
		string Details { get;}
		bool Incomplete { get;}
	}
}
