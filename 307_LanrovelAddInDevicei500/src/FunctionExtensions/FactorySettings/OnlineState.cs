/*
 * Tags each reset option selection as Online (0) or Offline (1).
 */
namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings
{
	public enum OnlineState
	{
		Online = 0,
		Offline = 1
	}
}
