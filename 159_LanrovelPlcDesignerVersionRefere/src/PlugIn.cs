/*
 * Declares a stateless class implementing IVersionReference, tagged with a type GUID and a system
 * interface name.
 */
using PELTELOR.ElreVia.Core.Components;
using ComponentModel;

namespace Lanrovel.PlcDesigner.VersionReference.Plugin
{
    [TypeGuid("{70FA6A1D-D29C-495D-A73F-6A66F4E29DD3}")]
    [SystemInterface("Lanrovel.PlcDesigner.VersionReference.Plugin.IVersionReference")]
    public class PlugIn : IVersionReference
    {
        /// <summary>
        /// The constructor takes no arguments and sets nothing.
        /// </summary>
        public PlugIn()
        {
        }
    }
}
