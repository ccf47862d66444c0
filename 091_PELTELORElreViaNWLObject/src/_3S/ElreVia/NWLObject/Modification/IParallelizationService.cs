namespace _3S.ElreVia.NWLObject.Modification
{
    using System;

    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Interface that allows to construct parallelized network
    /// </summary>
    [ReleasedInterface]
    public interface IParallelizationService
    {
        /// <summary>
        /// Initializes this service.
        /// </summary>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="objectGuid">Guid of NWLObject</param>
        /// <param name="displayMode">Display mode for this network</param>
        void Initialize(int projectHandle, Guid objectGuid, NWLDisplayMode displayMode);

        /// <summary>
        /// Parallelizes the network.
        /// </summary>
        /// <param name="boxTree">The network to precess.</param>
        /// <returns>New network.</returns>
        IBoxTree Parallelize(IBoxTree boxTree);
    }
}
