namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// A filter of packages the user can select.
    /// </summary>
    public interface ISelectablePackagesFilter : IPackagesFilter
    {
        string Id { get; }

        string Text { get; }

        bool IsDefault { get; }

        bool IsResetFilter { get; }
    }
}
