namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Messages of a serialized data model
    /// </summary>
    [ReleasedInterface]
    public interface IDataModelMessage
    {
        /// <summary>Text of message</summary>
        string Text
        {
            // Read only: messages are fixed once the data model has been created.
            get;
        }

        /// <summary>Severity of message</summary>
        Severity Severity
        {
            get;
        }
    }
  
    /// <summary>
    /// Container for a complete data model.
    /// This is an xml file or a byte stream for serializing
    /// a data source into an online data model.
    /// </summary>
    [ReleasedInterface]
    public interface IDataModelInformation : IVariablesAndDataTypes
    {
        /// <summary>Additional information about data model</summary>
        DataModelInformationFlags Flags
        {
            // A bit field; test single bits such as ProvidesStructuredNames with a mask rather
            // than checking for equality.
            get;
        }

        /// <summary>Messages of this data model</summary>
        IEnumerable<IDataModelMessage> Messages
        {
            // Collects the messages of serializing the model; check their severity before trusting
            // FillObject.
            get;
        }

        /// <summary>Fill the contents of this information
        /// into the datasource <paramref name="dso"/>.
        /// </summary>
        /// <param name="dso">Datasource</param>
        void FillObject(IDataSourceObject dso);
    }

}
