namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Xml;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface describes the whole device user management on the plc.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceUserManagement
    {
        /// <summary>
        /// returns the device to which this um object belongs
        /// </summary>
        IScriptOnlineDevice online_device { get; }


        /// <summary>
        /// Provides access to the user user collection
        /// </summary>           
        IScriptDeviceUserList users { get; }

        /// <summary>
        /// Provides access to the user group collection
        /// </summary>           
        IScriptDeviceGroupList groups { get; }

        /// <summary>
        /// Reloads the stored password configuration from the project archive
        /// </summary>
        void reload_from_project();

        /// <summary>
        /// Stores the current password configuration to the project archive
        /// </summary>
        void store_to_project();

        /// <summary>
        /// Uploads the password configuration from the plc
        /// </summary>
        void upload();

        /// <summary>
        /// Downloads the current password configuration to the plc
        /// </summary>
        void download();

        /// <summary>
        /// Reloads the device user configuration from a provided xml string or
        /// loads xml from a file with the given file name.
        /// </summary>
        void load(string xml_or_file_name);

        /// <summary>
        /// Reloads the device user configuration from a provided xml element.
        /// </summary>
        void load(XmlElement element);

        /// <summary>
        /// Returns a string containing the current configuration as an XML string.
        /// </summary>
        string save();

        /// <summary>
        /// Saves the current configuration to the specified file.
        /// </summary>
        void save(string file_name);

        /// <summary>
        /// Stores the current configuration to the given XmlWriter. You must call the XmlWriter.Close()
        /// explicitly on the XmlWriter.
        /// </summary>
        void save(XmlWriter writer);
    }
}
