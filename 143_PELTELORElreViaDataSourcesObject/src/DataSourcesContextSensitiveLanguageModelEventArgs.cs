namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Event arguments of event <code>IDataSourcesEvents.ContextSensitiveLanguageModelRequested</code>
	/// </summary>
    [ReleasedClass]
	public class DataSourcesContextSensitiveLanguageModelEventArgs : EventArgs
	{
		/// <summary>Initializes an instance of DataSourcesContextSensitiveLanguageModelEventArgs</summary>
		/// <param name="lmBuilder">The language model builder which can be used to create additional languange elements</param>
		/// <param name="dataSources">The datasources for which language elements should be created</param>
		/// <exception cref="System.ArgumentNullException"><code>lmBuilder == null</code></exception>
		/// <exception cref="System.ArgumentNullException"><code>dataSources == null</code></exception>
		public DataSourcesContextSensitiveLanguageModelEventArgs(ILanguageModelBuilder6 lmBuilder, IEnumerable<IDataSourceObject> dataSources, int projectHandleDatasources, Guid objectGuidDatasources)
		{
			// Both references are checked before any field is set, so a thrown exception leaves no
			// partly initialized instance behind.
			if (lmBuilder == null)
				throw new ArgumentNullException("lmBuilder");
			if (dataSources == null)
				throw new ArgumentNullException("dataSources");

			// The list starts empty; handlers add their language models to it through
			// LanguageModelList, and the raiser reads them after the event returns.
			_languageModelList = new List<ILanguageModel>();
			_languageModelBuilder = lmBuilder;
			// The enumerable is stored, not copied, so a lazily evaluated sequence is enumerated
			// again on each use by a handler.
			_dataSources = dataSources;
			// Handle and guid are not validated; they identify the object or objects the request
			// relates to, and may be zero or empty.
			_nProjectHandleDataSources = projectHandleDatasources;
			_guidObjectDataSources = objectGuidDatasources;
		}

		/// <summary>
		/// added additional languagemodels
		/// </summary>
		public IList<ILanguageModel> LanguageModelList
		{
			// Returns the live list rather than a copy; this is how handlers contribute results,
			// so wrapping it read-only would silently drop their additions.
			get { return _languageModelList; }
		}
		private List<ILanguageModel> _languageModelList;

		/// <summary>
		/// The <code>ILanguageModelBuilder6</code> as specified in the constructor
		/// </summary>
		public ILanguageModelBuilder6 LanguageModelBuilder
		{
			get { return _languageModelBuilder; }
		}
		private ILanguageModelBuilder6 _languageModelBuilder;

        /// <summary>Project handle of the object(s)</summary>
        public int ProjectHandleDataSources
        {
            get
            {
                return _nProjectHandleDataSources;
            }
        }
        private int _nProjectHandleDataSources;

        /// <summary>Guid of the object(s)</summary>
        public Guid ObjectGuidDataSources
        {
            get
            {
                return _guidObjectDataSources;
            }
        }
        private Guid _guidObjectDataSources;

		/// <summary>
		/// DataSources for which the gobal variable lists should be created.
		/// </summary>
		public IEnumerable<IDataSourceObject> DataSources
		{
			get { return _dataSources; }
		}
		private IEnumerable<IDataSourceObject> _dataSources;
	}
}
