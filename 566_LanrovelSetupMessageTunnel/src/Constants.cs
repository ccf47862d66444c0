/*
 * Fixed file and folder names; the writer and watcher build the shared message file's path from
 * two of them.
 */
namespace Lanrovel.Setup.MessageTunnel
{
    public static class Constants
    {
        public const string FileName = "LogMessages.txt";

        public const string MonitorFolder = "Monitor_7FA38D1D-9749-4A8E-A23D-CEE9B5C45D6B";

        public const string CommandArgumentsContentFile = "DA65B5F1-2DAC-4E69-AA7A-5167EDCB3342.txt";
    }
}
