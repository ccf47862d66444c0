/*
 * A plain model of a prerequisite that holds only an id and a display name.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using Contracts;

    public class Prerequirement : IPrerequirement
    {
        public string DisplayName { get; set; }

        public string Id { get; set; }
    }
}
