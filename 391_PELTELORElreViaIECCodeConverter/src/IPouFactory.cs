/*
 * Maps a signature and converter context to an IPou, whose GetObjectCast then yields the cast
 * text.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IPouFactory
    {
        IPou GetPou(ISignature signature, IConverterContext converterContext);
    }
}
