// Stand-in for the settings of a network variable list, which the GVL object (part 413) implements. It stays here,
// not in the application object (part 122) whose namespace it has, because the stand-in's GVL and NVL object
// interfaces (More37/ApplicationObjectHost.cs) name it. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationObject
{
   [ReleasedInterface]
   public interface INetVarProperties
   {
      System.Guid guidTaskStartSlot { get; }
      System.Guid guidTaskEndSlot { get; }
      bool Acknowledge { get; }
      bool Checksum { get; }
      bool Enabled { get; }
      string EventVariable { get; }
      string Interval { get; }
      string ListIdentifier { get; }
      string MinimumGap { get; }
      bool PackVariables { get; }
      string ProtocolName { get; }
      string TaskName { get; }
      bool TransmitCyclic { get; }
      bool TransmitOnChange { get; }
      bool TransmitOnEvent { get; }
      bool GetParameterValue(string stParameterName, out string stValue);
      bool HasEqualSettings(INetVarProperties nwProps);
   }
}
