using System.IO;
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
    /// <summary>
    /// The resources of the PROFINET device import: the device description template (ProfinetDevice_Template.devdesc.xml,
    /// embedded beside this class) and the texts of its command (Template.resx).
    /// </summary>
    internal static class Template
    {
        private static readonly ResourceManager s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.ImportDevice.Template", typeof(Template).Assembly);

        /// <summary>The device description every imported PROFINET device starts from.</summary>
        internal static string ProfinetDevice_Template_devdesc
        {
            get
            {
                using (Stream stream = typeof(Template).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.ProfinetIO.ImportDevice.ProfinetDevice_Template.devdesc.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        internal static string CommandName => s_resourceManager.GetString("CommandName");

        internal static string CommandDesc => s_resourceManager.GetString("CommandDesc");

        internal static string CommandToolTip => s_resourceManager.GetString("CommandToolTip");
    }
}
