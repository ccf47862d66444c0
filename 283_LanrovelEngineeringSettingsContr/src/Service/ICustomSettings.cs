/*
 * Contract for a settings store bound to a settable file, offering key checks, value lookup, and
 * per-key tag reading and writing.
 */
namespace Lanrovel.Engineering.Settings.Contracts.Service
{
    using System.IO;


    [Service]
    public interface ICustomSettings
    {
        FileInfo CustomSettingsFile { get; set; }


        bool HasSetting(string key);

        string GetValue(string key);
        string GetTag(string key);
        void SetTag(string key, string tag);
    }
}
