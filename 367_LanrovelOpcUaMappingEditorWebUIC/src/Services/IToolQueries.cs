/*
 * Exposes tool-wide settings: the CSS style, the language string and the enabled operations, whose
 * changes are announced with plain EventArgs.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IToolQueries
    {
        CssStyleType StyleType { get; }

        string GetToolLanguage();

        string[] GetListOfEnabledOperations();

        event EventHandler<EventArgs> ListOfEnabledOperationsChanged;
    }
}
