// Stand-in for the settings of a network variable list, which the GVL object (part 413) implements. It stays here,
// not with the GVL contracts of part 413 whose namespace it has, because the stand-in's NVL object interfaces
// (More37/ApplicationObjectHost.cs) name it. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLObject
{
   [ReleasedInterface]
   public interface INetVarProperties
   {
      System.Guid guidTaskStartSlot { get; set; }
      System.Guid guidTaskEndSlot { get; set; }
      bool Acknowledge { get; set; }
      bool Checksum { get; set; }
      bool Enabled { get; }
      // The file the receiver reads the sender's list from (read by the IEC exchange plug-in, 507).
      string ImportFileName { get; }
      string EventVariable { get; set; }
      string Interval { get; set; }
      string ListIdentifier { get; set; }
      string MinimumGap { get; set; }
      bool PackVariables { get; set; }
      string ProtocolName { get; set; }
      string TaskName { get; set; }
      bool TransmitCyclic { get; set; }
      bool TransmitOnChange { get; set; }
      bool TransmitOnEvent { get; set; }
      bool GetParameterValue(string stParameterName, out string stValue);
      bool HasEqualSettings(INetVarProperties nwProps);
   }
}
