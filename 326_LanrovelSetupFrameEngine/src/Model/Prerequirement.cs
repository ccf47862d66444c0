/*
 * Data holder for a bundle prerequisite: its id and display name.
 */
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Model
{
    public class Prerequirement : IPrerequirement
    {
        public string DisplayName { get; set; }

        public string Id { get; set; }
    }
}
