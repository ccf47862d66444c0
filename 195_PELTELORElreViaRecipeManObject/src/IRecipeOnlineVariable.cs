using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// <para>This interface provides access to the recipe variables that are instantiated as <see cref="PELTELOR.ElreVia.Core.Online.IOnlineVarRef"/> for monitoring.</para>
    /// <para>For each <see cref="IRecipeVariable">recipe variable</see> an instance of this class exists that provides the <see cref="PELTELOR.ElreVia.Core.Online.IOnlineVarRef">online variable reference</see>
    /// for a <see cref="IRecipeVariable"/>.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeOnlineVariable
    {
        /// <summary>
        /// <para>Gets the online variable reference to use the <see cref="IOnlineVarRef"/> Online Object mechanism to access online variable data.</para>
        /// </summary>
        IOnlineVarRef OnlineVarRef { get; }

        /// <summary>
        /// <para>Suspends online variable monitoring.</para>
        /// </summary>
        void SuspendMonitoring();

        /// <summary>
        /// <para>Resumes online variable monitoring.</para>
        /// </summary>
        void ResumeMonitoring();

        /// <summary>
        /// <para>Gets the recipe variable.</para>
        /// </summary>
        IRecipeVariable3 RecipeVariable { get; }
    }
}
