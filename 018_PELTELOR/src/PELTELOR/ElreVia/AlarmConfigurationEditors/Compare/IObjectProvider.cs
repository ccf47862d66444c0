/*
 * Hands out one object to read from and one object to modify.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare
{
	interface IObjectProvider
	{
		PELTELOR.ElreVia.Core.Objects.IObject GetToRead();
		PELTELOR.ElreVia.Core.Objects.IObject GetToModify();
	}
}
