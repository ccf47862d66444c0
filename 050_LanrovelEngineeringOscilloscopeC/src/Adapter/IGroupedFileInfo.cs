/*
 * Adds a group name to the file name and time stamp from IFileInfo.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	public interface IGroupedFileInfo : IFileInfo
	{
		string GroupName
		{
			get;
		}
	}
}
