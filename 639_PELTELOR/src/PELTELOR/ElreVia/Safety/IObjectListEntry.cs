// One object of a safety application's object list, as the application hands its objects out.
namespace PELTELOR.ElreVia.Safety
{
   public interface IObjectListEntry
   {
      string Name { get; }

      string Domain { get; }

      string Type { get; }

      string Version { get; }

      uint ContentCrc { get; }
   }
}
