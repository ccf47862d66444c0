using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Defines the lifetime of the marked class.
    /// The lifetime of this attribute is defined by the given lifetime.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    internal sealed class LifetimeAttribute : Attribute
    {
        #region Fields
        /// <summary>
        /// Attribute that marks a class with its instance mode. The parameterless form means
        /// Static.
        /// </summary>
        private readonly InstanceMode lifetime;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LifetimeAttribute"/> class.
        /// </summary>
        public LifetimeAttribute()
        {
            this.lifetime = InstanceMode.Static;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LifetimeAttribute"/> class.
        /// </summary>
        /// <param name="lifetime">The lifetime of this attribute.</param>
        public LifetimeAttribute(InstanceMode lifetime)
        {
            this.lifetime = lifetime;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the lifetime of the marked class.
        /// </summary>
        public InstanceMode Lifetime
        {
            get
            {
                InstanceMode result = this.lifetime;
                return result;
            }
        }
        #endregion
    }

    /// <summary>
    /// Marks an interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
    internal sealed class InterfaceMarkerAttribute : Attribute
    {
    }

    /// <summary>
    /// Holds the command line arguments of the application.
    /// </summary>
    internal static class CommandLineArguments
    {
        #region Fields
        /// <summary>
        /// Process-wide argument store. It is not synchronised, so Add while other threads read is
        /// unsafe.
        /// </summary>
        private static readonly List<string> arguments = new List<string>();
        #endregion

        #region Properties

        /// <summary>
        /// Gets all arguments.
        /// </summary>
        public static ReadOnlyCollection<string> Arguments
        {
            get
            {
                // Each call wraps the current list in a new collection.
                var result = new ReadOnlyCollection<string>(arguments);
                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified arguments.
        /// </summary>
        /// <param name="args">Commandline arguments</param>
        public static void Add(string[] args)
        {
            // Add replaces the stored arguments rather than appending. A null args throws after
            // the list has already been cleared.
            arguments.Clear();
            arguments.AddRange(args);
        }

        /// <summary>
        /// Determines whether the specified parameter exist in list.
        /// </summary>
        /// <param name="argument">The parameter.</param>
        /// <returns>Determines whether the specified parameter exist in list.</returns>
        public static bool Contains(string argument)
        {
            var result = IndexOf(argument) >= 0;
            return result;
        }

        /// <summary>
        /// Determine index of argument in arguments list.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>position of argument in list (index); -1 if there is no such argument.</returns>
        public static int IndexOf(string argument)
        {
            var result = -1;
            for (var index = 0; index < arguments.Count; index++)
            {
                // Matching ignores case, so "/Debug" and "/debug" are the same argument. Only the
                // first match is returned.
                if (string.Compare(arguments[index], argument, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = index;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an argument from the current list by a specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        /// Null or the found argument in list.
        /// </returns>
        public static string GetArgument(int index)
        {
            // An out-of-range index returns null instead of throwing, for example
            // GetArgument(IndexOf(x) + 1) for a missing value.
            var result = (index >= 0 && index < arguments.Count) ? arguments[index] : null;
            return result;
        }
        #endregion
    }
}
