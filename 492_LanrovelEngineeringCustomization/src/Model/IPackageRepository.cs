namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization for the package repository.
	/// </summary>
	public interface IPackageRepository
	{
		/// <summary>
		/// Gets the name of the additional application based companies folder in which software packages are located.
		/// </summary>
		string AdditionalFolderName { get; }
	}
}
