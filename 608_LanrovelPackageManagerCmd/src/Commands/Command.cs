/*
 * Holds the state shared by every command-line command. Each subclass names itself, lists the
 * argument names it accepts and runs through Execute with a logger. This base stores the argument
 * and property values set beforehand, by name or by position, and exposes them to subclasses and
 * to ToString.
 */
namespace Lanrovel.PackageManagerCmd.Commands
{
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using System.Text;
    
    using Lanrovel.Commands.PackageManagement;
    using Lanrovel.Engineering;

    abstract class Command
    {
        private readonly Dictionary<String, String> arguments = new Dictionary<String, String>();
        private readonly Dictionary<String, String> properties = new Dictionary<String, String>();

        public abstract String Name { get; }

        public abstract ReadOnlyCollection<String> ArgumentNames { get; }

        public abstract String Description { get; }

        public abstract ExecuteResult Execute(ICommandLogger logger);

        public abstract IEnumerable<ExecuteResult> ExecutionResults
        {
            get;
        }

        /// <summary>
        /// Defaults to internal_command, which the public usage listing in Program skips, so a
        /// subclass must override this to appear there.
        /// </summary>
        public virtual CommandType Type
        {
            get { return CommandType.internal_command; }
        }


        /// <summary>
        /// Names not listed in ArgumentNames are dropped without error; setting the same name again
        /// overwrites the earlier value.
        /// </summary>
        public void SetArgument(String name, String value)
        {
            if (ArgumentNames.Contains(name))
            {
                this.arguments[name] = value;
            }
        }

        /// <summary>
        /// Maps a position onto ArgumentNames, so index 1 sets the second listed name; an index
        /// below zero or past the end is ignored.
        /// </summary>
        public void SetArgument(Int32 index, String value)
        {
            if (index >= 0 && index < ArgumentNames.Count)
            {
                SetArgument(ArgumentNames[index], value);
            }
        }

        /// <summary>
        /// A null or empty name or value is ignored, so a property once set cannot be cleared back
        /// to empty.
        /// </summary>
        public void SetProperty(String name, String value)
        {
            if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(value))
            {
                this.properties[name] = value;
            }
        }

        public IEnumerable<KeyValuePair<String, String>> Arguments
        {
            get
            {
                return this.arguments;
            }
        }

        /// <summary>
        /// Returns null for an argument that was never set.
        /// </summary>
        protected String GetArgument(String name)
        {
            String ret;
            if (!this.arguments.TryGetValue(name, out ret))
            {
                return null;
            }

            return ret;
        }

        public IEnumerable<KeyValuePair<String, String>> Properties
        {
            get { return this.properties; }
        }

        protected String GetProperty(String name)
        {
            String ret;
            if (!this.properties.TryGetValue(name, out ret))
            {
                return null;
            }

            return ret;
        }

        /// <summary>
        /// For a command named X with one argument a=1 this gives "Command: X -  a=1"; properties
        /// are not included.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Command: {0} - ", this.Name);
            foreach (var arg in this.Arguments)
            {
                sb.AppendFormat(" {0}={1}", arg.Key, arg.Value);
            }

            return sb.ToString();
        }
    }
}
