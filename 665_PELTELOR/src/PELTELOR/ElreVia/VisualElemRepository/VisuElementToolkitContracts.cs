// The element toolkit's contract (PELTELOR.ElreVia.VisuElementToolkit, declared by no part), written from its callers:
// the conversion extension provider asks the toolkit plug-in, which the component manager creates (optional: the
// repository reports its absence), for the classes it adds to converted visualization code.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuElementToolkit
{
    public interface IVisuElementToolkit
    {
        bool IsExternallyImplemented(IConverterContext converterContext, ISignature signature, out Guid gdType);

        IAdditionalClass CreateVisualizationInstance(IConverterContext converterContext);

        IAdditionalClass CreatePaintResult(IConverterContext converterContext);

        IAssemblyAccessExtension GetAssemblyAccessExtension();
    }
}
