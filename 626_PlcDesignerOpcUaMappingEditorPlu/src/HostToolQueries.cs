using System;
using System.Globalization;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    /// <summary>
    /// The tool side that the plug-in hands to the mapping editor's back end, written from its
    /// callers in BackEnd: the operations the web view may offer are the back end's own.
    /// </summary>
    public class HostToolQueries : IToolQueries
    {
        private readonly BackEnd backEnd;

        public HostToolQueries(BackEnd backEnd)
        {
            this.backEnd = backEnd;
        }

        public CssStyleType StyleType => CssStyleType.Compact;

        public string GetToolLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public string[] GetListOfEnabledOperations() => backEnd.GetEnabledOperations();

        public event EventHandler<EventArgs> ListOfEnabledOperationsChanged;

        public void FireListOfEnabledOperationsChanged() => ListOfEnabledOperationsChanged?.Invoke(this, EventArgs.Empty);
    }
}
