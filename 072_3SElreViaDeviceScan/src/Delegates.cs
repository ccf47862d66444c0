using System;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Notifies changes in the configured devices eg when the identification triggers a change in the selection of the target device because a Multi Drop configuration was found.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedDelegateAttribute]
    public delegate void ScanViewEventHandler(object sender, EventArgs e);
}
