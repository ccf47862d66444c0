/*
 * Declares an internal enum with three application template kinds.
 */
namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    enum ApplicationTemplateType
    {
        /// <summary>
        /// Value zero, so an unassigned field of this type defaults to Unknown.
        /// </summary>
        Unknown,
        Lanrovel,
        User
    }
}
