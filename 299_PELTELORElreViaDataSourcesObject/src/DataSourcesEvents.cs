/*
 * Provides one process-wide event through which other components add language models for a data
 * sources object. The constructor stores the first instance as Singleton and throws on a second.
 * Raising the event packs the builder, data sources, project handle and object guid into event
 * args, lets each subscriber add models, and returns the list collected.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DataSourcesObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    [TypeGuid("{17A4F1E0-557C-4B1B-90E9-D115808894EC}")]
    [SystemInterface("PELTELOR.ElreVia.DataSourceObject.DataSourcesEvents")]
    public class DataSourcesEvents : IDataSourcesEvents
    {
        /// <summary>
        /// Stays null until the first instance is constructed.
        /// </summary>
        private static DataSourcesEvents s_singleton;

        public static DataSourcesEvents Singleton
        {
            get
            {
                return s_singleton;
            }
        }

        public DataSourcesEvents()
        {
            if (null != s_singleton)
                throw new InvalidOperationException("There may be only one instance of DataSourcesEvents");
            s_singleton = this;
        }


        public event EventHandler<DataSourcesContextSensitiveLanguageModelEventArgs> ContextSensitiveLanguageModelRequested;

        internal IEnumerable<ILanguageModel> RaiseContextSensitiveLanguageModelRequested(ILanguageModelBuilder6 lmBuilder, DataSourcesObject dataSourcesObject)
        {
            // With no subscribers, an empty array is returned without reading Datasources.
            if(null == ContextSensitiveLanguageModelRequested)
                return new ILanguageModel[0];
            
            IEnumerable<IDataSourceObject> dataSources = dataSourcesObject.Datasources;

            DataSourcesContextSensitiveLanguageModelEventArgs args = new DataSourcesContextSensitiveLanguageModelEventArgs(
                lmBuilder,
                dataSources,
                dataSourcesObject.MetaObject.ProjectHandle,
                dataSourcesObject.MetaObject.ObjectGuid);
            ContextSensitiveLanguageModelRequested(this, args);

            return args.LanguageModelList;
        }
    }
}
