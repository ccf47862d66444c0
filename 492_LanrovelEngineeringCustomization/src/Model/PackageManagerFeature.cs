namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Specifies features of <see cref="IPackageManager"/> that can be configured.
	/// </summary>
	public enum PackageManagerFeature
	{
		/// <summary>
		/// Specifies the 'search' features of the package manager.
		/// </summary>
		Search,

		/// <summary>
		/// Specifies the 'import' features of the package manager.
		/// </summary>
		Import,

		/// <summary>
		/// Specifies the 'export' features of the package manager.
		/// </summary>
		Export,
	}
}
