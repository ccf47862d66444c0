/*
 * Carries the owner object and use case that are passed to ITextDocument3.Initialize. Both are
 * plain read-write properties with no checks, so an unset UseCase reads as Temporary, the enum's
 * zero value.
 */
namespace PELTELOR.ElreVia.TextDocument
{
    [PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute] public class TextDocumentInitializationContext
    {
        private PELTELOR.ElreVia.Core.Objects.IObject m_ownerObject;
        private TextDocumentUseCase m_useCase;
        public PELTELOR.ElreVia.Core.Objects.IObject OwnerObject
        {
            get { return m_ownerObject; }
            set { m_ownerObject = value; }
        }
        public TextDocumentUseCase UseCase
        {
            get { return m_useCase; }
            set { m_useCase = value; }
        }
    }
}
