// Contracts of the input action factories that no part declares: written from their caller, the hotkeys editor's
// list of keyboard actions (661), which hands the edited object to a factory before it asks for availability.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An input action factory that takes the guid of the object whose actions it offers.</summary>
    public interface IActionFactoryAdditional
    {
        void SetObjectGuid(Guid gdObject);
    }

    /// <summary>An input action factory that takes the meta object whose actions it offers.</summary>
    public interface IActionFactoryAdditional2
    {
        void SetObjectAsMetaObject(IMetaObject metaObject);
    }
}
