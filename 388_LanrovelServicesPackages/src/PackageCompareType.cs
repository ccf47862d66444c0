/*
 * Ways of comparing packages; InstallationState starts with PackageIdentification.
 */
namespace Lanrovel.Services.Packages {
    public enum PackageCompareType {
        None,
        PackageIdentification,
        OnlineIdentificationAttributes
    }
}
