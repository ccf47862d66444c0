/*
 * Defines a ladder implementation object that combines the platform's object, archiving, cloning,
 * comparison and language-model snippet contracts. It carries a data model and an identification
 * model, which SetModels sets together in one call.
 */
using System;

namespace PELTELOR.ELREVIA.LadderObjectAP {
    [ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ILadderImplementationObject : ElreVia.ImplementationObject.IImplementationObject, ElreVia.Core.Objects.IEmbeddedObject, ElreVia.Core.Objects.IGenericObject, ElreVia.Core.Objects.IArchivable, ICloneable, IComparable, ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider {
        LadderObject.LadderDataModel DataModel { get; }

        LadderObject.Identification.IIdentificationModel IdentificationModel { get; }
        
        void SetModels(LadderObject.LadderDataModel dataModel, LadderObject.Identification.IIdentificationModel identificationModel);
    }
}
