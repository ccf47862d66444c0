/*
 * Registry linking GUIDs to IBackEndQueries instances, and creator of WebUIModule objects. Each
 * module registers under its own GUID, and Helper looks the instance up again from the GUID in a
 * request header.
 */
using System;
using System.Collections.Generic;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Winforms;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    public static class WebUIFactory
    {
        private static readonly Dictionary<Guid, IBackEndQueries> BackEndQueriesContainer = new Dictionary<Guid, IBackEndQueries>();

        public static IWebUiModule GetWebUIModuleInstance()
        {
            return new WebUIModule();
        }

        /// <summary>
        /// A reused GUID and an instance already registered under any GUID are both rejected with
        /// an exception.
        /// </summary>
        internal static void Register(Guid guid, IBackEndQueries backEndQueries)
        {
            if (BackEndQueriesContainer.ContainsKey(guid))
            {
                throw new Exception("BackendQueries instance is already registered");
            }

            if (BackEndQueriesContainer.ContainsValue(backEndQueries))
            {
                throw new Exception("This instance of IBackEndQueries is already registered. Everytime a new instance should be registered.");
            }

            BackEndQueriesContainer[guid] = backEndQueries;
        }

        internal static T Retrieve<T>(Guid guid)
        {
            // An unknown GUID makes the indexer throw KeyNotFoundException; Helper turns that into
            // null.
            return (T)BackEndQueriesContainer[guid];
        }
    }
}
