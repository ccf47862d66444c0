using System.Collections.Generic;
using System.Drawing;
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Common
{
    /// <summary>
    /// Written for the build: the overview page that the technology applications' interface pages share,
    /// which no part holds. A plain page that keeps what each application hands it: the index of its
    /// interface parameters, the ids of its own page and its signal-flow page, its picture and further indexes.
    /// </summary>
    public class ConsolidatedInterfaceControl : ParameterDialogBase
    {
        public ConsolidatedInterfaceControl(int interfaceIndex, string pdId, string signalFlowPdId, Image picture, List<int> additionalIndexes)
        {
            this.InterfaceIndex = interfaceIndex;
            this.PdId = pdId;
            this.SignalFlowPdId = signalFlowPdId;
            this.Picture = picture;
            this.AdditionalIndexes = additionalIndexes;
        }

        public int InterfaceIndex { get; }

        public string PdId { get; }

        public string SignalFlowPdId { get; }

        public Image Picture { get; }

        public List<int> AdditionalIndexes { get; }
    }
}
