using PELTELOR.ElreVia.DeviceEditor;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyLogicalIOEditorPage : IEditorPage2
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        void Reload();
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="bCommit"></param>
        void Save(bool bCommit);
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyCodeObject AuxObject { get; }
    }
}
