using System;
using System.Collections.Generic;
using System.Drawing;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PlcDesigner.OpcUaMappingEditor.PlugIn.Loader;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Generator
{
    /// <summary>
    /// The mapping check before the code of an application is compiled, written from its caller in
    /// BackEnd: the mapping of each of the application's mapping objects that the given host
    /// queries serve is checked against its information model and data source, and each error
    /// becomes a compiler message.
    /// </summary>
    public static class OpcUaServerMappingFileGenerator
    {
        public static bool CheckMapping(Guid applicationGuid, IHostQueries hostQueries)
        {
            bool isValid = true;
            foreach (var mappingEditorObject in Helper.GetMappingEditorObjectsFromApplication(applicationGuid) ?? new List<Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage.IMappingEditorObject>())
            {
                var metaObject = mappingEditorObject.MetaObject;
                if (!BackEnd.IsBackEndLoaded(metaObject.ProjectHandle, metaObject.ObjectGuid))
                {
                    continue;
                }

                var backEnd = BackEnd.GetBackEnd(metaObject.ProjectHandle, metaObject.ObjectGuid);
                if (backEnd.BackEndHostQueries != hostQueries)
                {
                    continue;
                }

                var projectService = backEnd.ProjectService;
                if (hostQueries.CompilerCheckIfMappingIsValid(projectService.MappingModelProject.MappingModel, projectService.InformationModelProject,
                    new List<IDataSourceProject> { projectService.DataSourceProject }, out string[] errors))
                {
                    continue;
                }

                isValid = false;
                foreach (var error in errors)
                {
                    APEnvironment.MessageStorage.AddMessage(MappingMessageCategory.Singleton, new CompilerMessage(error, Severity.Error, metaObject.ObjectGuid));
                }
            }

            return isValid;
        }

        [TypeGuid("{3F0C8E2A-6D4B-4B7E-8C55-2E9A1D7F4B60}")]
        private sealed class MappingMessageCategory : IMessageCategory
        {
            internal static readonly MappingMessageCategory Singleton = new MappingMessageCategory();

            public Icon Icon => null;

            public string Text => "OPC UA mapping";
        }
    }
}
