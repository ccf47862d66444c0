/*
 * Connects the back end to the hosting front end through events. Most internal methods create an
 * event-args object and raise the matching event so a subscribed host can fill it in. They then
 * read the answer back, with a fixed fallback when nobody subscribes. Transaction begin, import,
 * export, enabled operations, available base models and file selection all work this way.
 * Transaction end and the change notifications only raise their event. Public methods let the host
 * push state back: the PLC application name, a symbol-configuration change on the data-source
 * container, a front-end reload through the information-model queries, and a mapping validity
 * check.
 */
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using System;
using System.Collections.Generic;
using System.Linq;
using static Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries.MappingQueries;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    public class HostQueries : IHostQueries
    {
        /// <summary>
        /// Shared back-end entry point supplied by the constructor; the properties and methods
        /// below reach the other query objects through it.
        /// </summary>
        private BackEndQueries CurrentBackEndQueries { get; }

        /// <summary>
        /// The cast requires DataSourceContainer to be a DataSourceContainerQueries; any other type
        /// makes this property throw InvalidCastException.
        /// </summary>
        private DataSourceContainerQueries CurrentDataSourceContainerQueries => (DataSourceContainerQueries)this.CurrentBackEndQueries.DataSourceContainer;

        /// <summary>
        /// Set by the host through SetPlcApplicationName; the internal setter also lets other
        /// back-end code change it.
        /// </summary>
        internal String PlcApplicationName { get; set; }

        public HostQueries(BackEndQueries backEndQueries)
        {
            this.CurrentBackEndQueries = backEndQueries;
        }

        //FRONTEND
        public event EventHandler<EventArgsBeginTransactionModifyBackend> OnBeginTransactionModifyBackend;
        public event EventHandler<EventArgsEndTransactionModifyBackend> OnEndTransactionModifyBackend;
        public event EventHandler<EventArgsExportUaModel> OnExportUaModel;
        public event EventHandler<EventArgsImportUaModel> OnImportUaModel;

        //FRONTEND
        public event EventHandler<System.EventArgs> NewBaseModelFromFileAdded;
        public event EventHandler<EventArgsGetAvailableBaseModelFromController> GetAvailableBaseModelsFromController;
        public event EventHandler<EventArgsGetEnabledOperations> GetEnabledOperations;
        public event EventHandler<EventArgsSelectFileNameLoadNewBaseModel> SelectFileNameLoadNewBaseModel;

        /// <summary>
        /// With no subscriber the answer is false; otherwise it is whatever IsOnline value the
        /// handlers leave on the shared args.
        /// </summary>
        internal bool IsOnline()
        {
            if (GetEnabledOperations == null)
            {
                return false;
            }

            EventArgsGetEnabledOperations args = new EventArgsGetEnabledOperations();

            this.GetEnabledOperations(this, args);

            return args.IsOnline;
        }

        /// <summary>
        /// Casts to the concrete information-model queries and fires its import-completed
        /// notification again, so listeners of that event run as they do after an import.
        /// </summary>
        public void ReloadFrontEnd()
        {

            ((InformationModelQueries)CurrentBackEndQueries.InformationModelQueries).FireImportInformationModelOperationCompleted();
        }


        internal bool ImportUaModel()
        {
            // The result defaults to false, so with no subscriber, or a handler that never sets
            // the flag, the import counts as unsuccessful.
            EventArgsImportUaModel eventArgsImportUaModel = new EventArgsImportUaModel
            {
                IsOperationSuccessful = false //assume Operation will not be successful (i.e. will be cancelled)
            };

            this.OnImportUaModel?.Invoke(this, eventArgsImportUaModel);

            return eventArgsImportUaModel.IsOperationSuccessful;
        }

        internal bool ExportUaModel()
        {
            // Same default as ImportUaModel: false unless a handler reports success.
            EventArgsExportUaModel eventArgsExportUaModel = new EventArgsExportUaModel
            {
                IsOperationSuccessful = false //assume Operation will not be successful (i.e. will be cancelled)
            };

            this.OnExportUaModel?.Invoke(this, eventArgsExportUaModel);

            return eventArgsExportUaModel.IsOperationSuccessful;
        }

        internal void BeginBackendTransaction(out Boolean resultIsModifyPossible)
        {
            // With no subscriber nothing can refuse the change, so modification is allowed.
            if (OnBeginTransactionModifyBackend == null)
            {
                resultIsModifyPossible = true;
                return;
            }


            EventArgsBeginTransactionModifyBackend eventArgsBeginTransactionModifyBackend = new EventArgsBeginTransactionModifyBackend();

            // All handlers share one args object, so the last handler to set
            // ResultIsModifyPossible decides the result.
            this.OnBeginTransactionModifyBackend(this, eventArgsBeginTransactionModifyBackend);

            resultIsModifyPossible = eventArgsBeginTransactionModifyBackend.ResultIsModifyPossible;
        }

        internal void EndBackendTransaction(Boolean commit)
        {
            // Closes what BeginBackendTransaction opened by passing the commit flag to the host;
            // without a subscriber nothing happens.
            this.OnEndTransactionModifyBackend?.Invoke(this, new EventArgsEndTransactionModifyBackend(commit));
        }

        public event EventHandler InformationModelChanged;

        public event EventHandler MappingModelChanged;

        public event EventHandler BaseModelChanged;

        /// <summary>
        /// Returns null both when no host handles the query and when the handler leaves
        /// EnabledOperations unset, so callers cannot tell these cases apart.
        /// </summary>
        internal String[] GetListOfEnabledOperations()
        {
            if (this.GetEnabledOperations != null) //invoke
            {
                EventArgsGetEnabledOperations args = new EventArgsGetEnabledOperations();

                this.GetEnabledOperations(this, args);

                if (args.EnabledOperations != null)
                {
                    return args.EnabledOperations;
                }
            }

            return null;
        }

        internal BaseModelDataControllerWithDependencies[] GetBaseModelDataController()
        {
            if (this.GetAvailableBaseModelsFromController != null) //invoke
            {
                EventArgsGetAvailableBaseModelFromController args = new EventArgsGetAvailableBaseModelFromController();

                this.GetAvailableBaseModelsFromController(this, args);

                return args.AvailableBaseModels;
            }
            // Without a subscriber an empty array is returned rather than null; with one, whatever
            // the handler put in AvailableBaseModels is passed through unchanged.
            return System.Array.Empty<BaseModelDataControllerWithDependencies>();
        }

        internal EventArgsSelectFileNameLoadNewBaseModel.State GetSelectFileNameLoadNewBaseModel(out String fullFileName)
        {
            // An out parameter must be assigned on every path, so it starts as null for the
            // not-handled return.
            fullFileName = null;

            if (this.SelectFileNameLoadNewBaseModel == null)
            {
                return EventArgsSelectFileNameLoadNewBaseModel.State.FileSelectDialogNotHandled;
            }

            EventArgsSelectFileNameLoadNewBaseModel args = new EventArgsSelectFileNameLoadNewBaseModel();

            this.SelectFileNameLoadNewBaseModel?.Invoke(this, args);

            // The file name and the returned state both come from the handler.
            fullFileName = args.FileName;

            return args.FileNameSelectState;
        }

        /// <summary>
        /// This and the change notifications below send EventArgs.Empty and do nothing when no one
        /// listens.
        /// </summary>
        internal void NewBaseModelAdded()
        {
            this.NewBaseModelFromFileAdded?.Invoke(this, System.EventArgs.Empty);
        }

        internal void OnInformationModelChanged()
        {
            this.InformationModelChanged?.Invoke(this, System.EventArgs.Empty);
        }

        internal void OnMappingModelChanged()
        {
            this.MappingModelChanged?.Invoke(this, System.EventArgs.Empty);
        }

        internal void OnBaseModelChanged()
        {
            this.BaseModelChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public void SetPlcApplicationName(string plcApplicationName)
        {
            this.PlcApplicationName = plcApplicationName;
        }

        public void InformWebViewSymbolConfigurationChanged()
        {
            CurrentDataSourceContainerQueries.SetSymbolConfigurationChanged();
        }

        public Boolean CompilerCheckIfMappingIsValid(MappingModel mappingModel, InformationModelProject informationModelProject, List<IDataSourceProject> symbolConfigurationProjects, out String[] errorMessages)
        {
            // The static MappingQueries check runs on the shared mapping-queries instance, cast to
            // its concrete type; each invalid item it reports is reduced to its error message,
            // keeping their order.
            Boolean result = MappingQueries.CompilerCheckIfMappingIsValid((MappingQueries)this.CurrentBackEndQueries.MappingQueries, mappingModel, informationModelProject, symbolConfigurationProjects, out InvalidMappingItem[] unvalidMappingItems);

            errorMessages = unvalidMappingItems.Select(unvalidMappingItem => unvalidMappingItem.ErrorMessage).ToArray();

            return result;
        }
    }
}
