/*
 * Combines both earlier document contracts and adds initialization from a
 * TextDocumentInitializationContext.
 */
namespace PELTELOR.ElreVia.TextDocument
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute] public interface ITextDocument3 : ITextDocument2, ITextDocument
    {
        void Initialize(TextDocumentInitializationContext initializationContext);
    }
}
