using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// An additional check of an element's configuration that the code generator runs when the
    /// element's description names it ("type guid;path 1;path 2[;check type]"): the host creates
    /// the check by its type guid, the generator initializes it with that text and reports the
    /// message it returns.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualElemAdditionalCheck
    {
        void Initialize(string stCheckInformation, IVisualElem elem, IVisualObject visObj);

        /// <summary>The message to report, or null when the configuration passes.</summary>
        IMessage Check();
    }
}
