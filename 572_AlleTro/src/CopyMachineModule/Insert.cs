/*
 * Names two insert sources: clipboard and file.
 */
namespace AlleTro.CopyMachineModule
{
	public enum Insert
	{
		clipboard,
		file
	}
}
