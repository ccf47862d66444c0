/*
 * Records which tool, by name and version, last modified a device application. The optional
 * ToolInformation text can be set after construction.
 */
using System;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    public class ModificationToolData
    {
        public ModificationToolData(string toolName, Version toolVersion)
        {
            ToolName = toolName;
            ToolVersion = toolVersion;
        }

        public string ToolName { get; private set; }

        public Version ToolVersion { get; private set; }

        public string ToolInformation { get; set; }
    }
}
