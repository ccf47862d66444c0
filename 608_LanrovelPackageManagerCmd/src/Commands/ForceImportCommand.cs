/*
 * Defines the ForceImport command, an ImportCommand built with false passed to the base
 * constructor; its description says the module file version is not verified.
 */
namespace Lanrovel.PackageManagerCmd.Commands
{
	class ForceImportCommand : ImportCommand
	{
		public ForceImportCommand()
			: base(false)
		{ }

		public override string Name
		{
			get
			{
				return "ForceImport";
			}
		}

		public override string Description
		{
			get
			{
				return "Imports a file into a package file without verifying the module file version.";
			}
		}
	}
}
