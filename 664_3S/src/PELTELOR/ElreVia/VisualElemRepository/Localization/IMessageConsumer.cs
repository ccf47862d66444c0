/*
 * Declares the sink that receives each import or export text message together with its Severity.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization {
    [ReleasedInterface]
    public interface IMessageConsumer {
        void ProcessMessage( string stMessage, Severity eSeverity);
    }
}
