namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    /// <summary>
    /// Unknown is listed first, so it is the default value of an uninitialized field of this type.
    /// </summary>
    internal enum ApplicationTemplateType
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        Unknown,

        /// <summary>
        /// Lanrovel system template
        /// </summary>
        Lanrovel,

        /// <summary>
        /// User defined package
        /// </summary>
        User,
    }
}
