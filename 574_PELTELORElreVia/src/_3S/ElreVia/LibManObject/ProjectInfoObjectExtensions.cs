namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.ProjectInfoObject;

    /// <summary>
    /// Library specific project info object extensions.
    /// </summary>
    public static class ProjectInfoObjectExtensions
    {
        /// <summary>
        /// Name of the IsExternallyImplemented library property.
        /// </summary>
        public const string NamePropertyIsExternallyImplemented = nameof(IsExternallyImplemented);

        /// <summary>
        /// Gets the type value for the given name if contained; otherwise default value of the type is returned.
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="projectInfoObject">project info object <see cref="IProjectInfoObject"/></param>
        /// <param name="name"> value name string identifier</param>
        /// <returns>The property value.</returns>
        public static T TryGetTypedValue<T>(this IProjectInfoObject projectInfoObject, string name)
        {
            if (projectInfoObject.ContainsValue(name))
            {
                var value = projectInfoObject.GetValue(name);
                // A value that is present but of another type gives default, the same as when it
                // is missing.
                if (value is T)
                {
                    return (T)value;
                }
            }

            return default;
        }

        /// <summary>
        /// Indicates, if library is externally implemented or not.
        /// </summary>
        /// <param name="self">The project info object instance.</param>
        /// <returns>indicator whether library is externally implemented.</returns>
        public static bool? IsExternallyImplemented(this IProjectInfoObject self)
        {
            // Returns null when the property is missing or not a bool, so "unknown" stays separate
            // from false.
            return self.TryGetTypedValue<bool?>(NamePropertyIsExternallyImplemented);
        }
    }
}
