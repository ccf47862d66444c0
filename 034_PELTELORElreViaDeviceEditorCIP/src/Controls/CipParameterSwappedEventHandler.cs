using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// Class CIPParameterSwappedEventHandler
    /// </summary>
    public delegate void CipParameterSwappedEventHandler(object sender, System.EventArgs e);
}
