// Written for the build: the strongly-typed class for Resource.resx, which the first commit names
// (Defines.GetDisplayName) but does not hold. Only the members the compiled files call.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
