/*
 * Immutable key pairing a command name with a view name, with value equality over both strings.
 */
namespace Lanrovel.Motion.Contracts.Session {
    public readonly struct CommandViewPair {

        public CommandViewPair(string commandName, string viewName) {
            CommandName = commandName;
            ViewName = viewName;
        }

        public string CommandName { get; }

        public string ViewName { get; }

        public override bool Equals(object obj) {
            if (obj == null)
                return false;

            // Only a boxed CommandViewPair matches; an object of any other type gives false.
            CommandViewPair? pair = obj is CommandViewPair commandViewPair
                ? commandViewPair
                : (CommandViewPair?)null;

            if (pair == null)
                return false;

            return pair.Value.CommandName == CommandName && pair.Value.ViewName == ViewName;
        }

        public override int GetHashCode() {
            // A null name falls back to the default struct hash, XOR-combined with the command
            // name when only ViewName is null. Equal pairs always hash alike. Because XOR is
            // symmetric, ("a", "b") and ("b", "a") share a hash, but Equals still tells them
            // apart.
            if (CommandName == null)
                return base.GetHashCode();
            if (ViewName == null)
                return base.GetHashCode() ^ CommandName.GetHashCode();
            return CommandName.GetHashCode() ^ ViewName.GetHashCode();
        }

        public static bool operator ==(CommandViewPair a, CommandViewPair b) {
            // This resolves to the static object.Equals, which boxes both operands and then calls
            // the override above.
            return Equals(a, b);
        }

        public static bool operator !=(CommandViewPair a, CommandViewPair b) {
            return !Equals(a, b);
        }

    }
}
