// Stand-in for the IDE platform host (not rebuilt): language-model types that plug-in parts name.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A compiled IEC type, handed through by the host's compiler.</summary>
   public partial interface ICompiledType { }
}
