using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// Class CIPParameterChangedEventHandler
    /// </summary>
    public delegate void CipParameterChangedEventHandler(object sender, System.EventArgs e);
}
