/*
 * Exposes localized strings looked up by key from an embedded resource set. One ResourceManager is
 * created lazily and shared by all lookups, and an optional Culture value, when set, replaces the
 * thread's UI culture for every lookup.
 */
namespace Lanrovel.Datalogger.Implementation.Services
{
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Stays null until Culture is set; a null culture passed to GetString makes the lookup use
        /// the current thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

         /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first access and reused afterwards, so every property
                // below reads from the same instance.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name is resolved against the resources embedded in this class's own
                    // assembly.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Engineering.Core.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ReadError
        {
            get
            {
                // GetString returns null when the key is absent from the resolved culture and all
                // its fallbacks.
                return ResourceManager.GetString("ReadError", resourceCulture);
            }
        }

        internal static string WriteError
        {
            get
            {
                return ResourceManager.GetString("WriteError", resourceCulture);
            }
        }
    }
}
