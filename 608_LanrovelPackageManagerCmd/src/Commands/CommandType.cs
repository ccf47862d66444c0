namespace Lanrovel.PackageManagerCmd.Commands
{
    /// <summary>
    /// Whether a command is listed in the public usage text; internal commands show up only with
    /// the "internal" usage.
    /// </summary>
    enum CommandType
    {
        public_command,
        internal_command
    }
}
