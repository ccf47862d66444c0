/*
 * Declares the host-side contract: calls that notify or reload the front end and set the PLC
 * application name, a compile-time check of a mapping against its information model and symbol
 * configurations, and a set of events. Several events carry argument objects with settable
 * results, so a raiser can read whether modification may begin, which base models are available,
 * which operations are enabled or which file was chosen once the handlers return. The begin and
 * end transaction events bracket a back-end change, and the end event says whether to commit.
 */
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using System;
using System.Collections.Generic;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries
{
    public interface IHostQueries
    {
        void InformWebViewSymbolConfigurationChanged();
        void SetPlcApplicationName(string plcApplicationName);
        void ReloadFrontEnd();


        #region Compiler Check if mapping is correct
        /// <summary>
        /// The reasons go to errorMessages; because it is an out parameter, every implementation
        /// must assign it, even when the mapping is valid.
        /// </summary>
        bool CompilerCheckIfMappingIsValid(MappingModel mappingModel,
            InformationModelProject informationModelProject,
            List<IDataSourceProject> symbolConfigurationProjects,
            out string[] errorMessages);
         #endregion

        #region Events
        event EventHandler<EventArgsBeginTransactionModifyBackend> OnBeginTransactionModifyBackend;

        event EventHandler<EventArgsEndTransactionModifyBackend> OnEndTransactionModifyBackend;

        event EventHandler<EventArgsExportUaModel> OnExportUaModel;

        event EventHandler<EventArgsImportUaModel> OnImportUaModel;

        event EventHandler<System.EventArgs> NewBaseModelFromFileAdded;

        event EventHandler<EventArgsGetAvailableBaseModelFromController> GetAvailableBaseModelsFromController;

        event EventHandler<EventArgsGetEnabledOperations> GetEnabledOperations;

        event EventHandler<EventArgsSelectFileNameLoadNewBaseModel> SelectFileNameLoadNewBaseModel;

        event EventHandler InformationModelChanged;

        event EventHandler MappingModelChanged;

        event EventHandler BaseModelChanged;
        #endregion Events
    }
}
