using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Extension methods for <see cref="ILibManItem"/>
    /// </summary>
    public static class ILibManItemExtensions
    {
        /// <summary>
        /// Tries to load an item
        /// </summary>
        /// <returns><c>null</c> on success or an exception</returns>
        public static System.Exception TryLoad(this ILibManItem lmi)
        {
            // Newer items load themselves without throwing; older items are wrapped so callers
            // receive any failure as a value, not an exception.
            if (lmi is ILibManItem2 ilmi2)
                return ilmi2.TryLoad();

            try
            {
                lmi.Load();
                return null;
            }
            catch (System.Exception x)
            {
                return x;
            }
        }

        /// <summary>
        /// Tries to load an item
        /// </summary>
        /// <param name="ctx">The library resolution context</param>
        /// <returns><c>null</c> on success or an exception</returns>
        public static System.Exception TryLoad(this ILibManItem lmi, ILibraryResolutionContext ctx)
        {
            // Only items implementing the context-aware interface use ctx; others ignore it and
            // load normally.
            if (lmi is ILibManItem4 ilmi4)
                return ilmi4.TryLoad(ctx);
            return TryLoad(lmi);
        }

        /// <summary>
        /// Gets the dependencies of the library item within a ILibraryResolutionContext
        /// </summary>
        /// <param name="ctx">ILibraryResolutionContext</param>
        public static ILibManItem[] GetDependencies(this ILibManItem lmi, ILibraryResolutionContext ctx)
        {
            // Without context support the dependencies are resolved without the given context.
            if (lmi is ILibManItem5 ilmi5)
                return ilmi5.GetDependencies(ctx);
            return lmi.GetDependencies();
        }
    }
}
