/*
 * Declares that symbol configuration objects require the IecVarAccess placeholder library,
 * reporting a display name from Strings and ISymbolConfigObject as the managed object type.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    [TypeGuidAttribute("{EEF95316-82E0-416A-898B-4A7A6672FC90}")]
    internal class SymbolConfigObjectRequiredLibraryConsumer : IRequiredLibraryConsumer
    {
        public string Consumer
        {
            get { return Strings.SymbolConfigObjectRequiredLibraryConsumer; }
        }

        public System.Type ManagedObjectType
        {
            get { return typeof(ISymbolConfigObject); }
        }

        public IEnumerable<IRequiredLibrary> RequiredLibraries
        {
            // Each read of this property creates a new placeholder requirement.
            get { return new IRequiredLibrary[] { CreateRequiredLibrary() }; }
        }

        private IRequiredPlaceholderLibrary CreateRequiredLibrary()
        {
            IRequiredPlaceholderLibrary result = APEnvironment.CreateRequiredPlaceholderLibrary();
            result.Placeholder = "IecVarAccess";
            result.DefaultResolution = "IecVarAccess, 3.3.1.20 (System)";
            return result;
        }
    }
}
