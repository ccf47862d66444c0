using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineDevice"/> with additional functionality
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.4.0")]
    public interface IScriptOnlineDevice3 : IScriptOnlineDevice2, IScriptOnlineDevice, IDisposable
    {
        /// <summary>
        /// download the current IEC source code to the device (test)
        /// </summary>
        /// <param name="bCompact">downloads the source - even if it is already present on targetsystem</param>
        /// <param name="additional_items">additionally downloaded items besides the source</param>
        void download_source(bool bCompact, params IScriptProjectArchiveCategory[] additional_items);

        /// <summary>
        /// download the current IEC source code to the device (test)
        /// </summary>
        /// <param name="additional_items">additionally downloaded items besides the source</param>
        void download_source(params IScriptProjectArchiveCategory[] additional_items);


        /// <summary>
        /// download the current IEC source code to the device (test)
        /// </summary>
        /// <param name="bCompact">downloads the source - even if it is already present on targetsystem</param>
        /// <param name="additional_items">additionally downloaded items besides the source</param>
        void download_source(bool bCompact, IEnumerable<IScriptProjectArchiveCategory> additional_items);

        /// <summary>
        /// download the current IEC source code to the device (test)
        /// </summary>
        /// <param name="additional_items">additionally downloaded items besides the source</param>
        void download_source(IEnumerable<IScriptProjectArchiveCategory> additional_items);


        /// <summary>
        /// upload the source code from the device
        /// </summary>
        /// <param name="archive_path">the path to which to write the source code archive</param>
        void upload_source(string archive_path);
    }
}
