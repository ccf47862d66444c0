/*
 * Supplies one shared marker whose is_imagepool always returns false; its private constructor
 * leaves Singleton as the only instance.
 */
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
  internal class NoImagePoolObject : IScriptImagePoolMarker
  {
    private NoImagePoolObject() { }
    public bool is_imagepool {get { return false; }}
    internal static readonly NoImagePoolObject Singleton = new NoImagePoolObject();
  }
}
