// Stand-in for the IDE platform's engine (the host, not rebuilt): the level-10 engine that the object manager (596)
// asks for where the HTML5 control editor (505) keeps its control texts in a project (IEngine10 adds no members to
// IEngine3 here).
namespace PELTELOR.ElreVia.Engine
{
   public partial class ConsoleEngine : Core.IEngine10
   {
   }
}
