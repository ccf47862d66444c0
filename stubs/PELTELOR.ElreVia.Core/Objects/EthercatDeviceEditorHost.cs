// Stand-in for the IDE platform host (not rebuilt): the members that the EtherCAT device editor (035) calls in
// another form than the host stand-in holds: looking a change of the project structure up by its node,
// progress steps without a unit or item text, a REAL value as IEC text, and the parts of a scanned direct address.
// Called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>How PSChangedEventArgs.FindChanges compares the node of a change with the node asked for.</summary>
   [Flags]
   public enum FindChangesFlags
   {
      None = 0,
      /// <summary>Nodes match when their object guids are equal (else only the same node matches).</summary>
      FindByObjectGuid = 1,
      /// <summary>Only the changes of the nodes below the node asked for match (the CIP gateway manager, 034).</summary>
      LowerLevels = 2
   }

   public partial class PSChangedEventArgs
   {
      /// <summary>The changes of this event with the given action whose affected node is the given node.</summary>
      public IPSChange[] FindChanges(IPSNode node, FindChangesFlags flags, PSChangeAction action)
      {
         var found = new List<IPSChange>();
         foreach (IPSChange change in Changes ?? new IPSChange[0])
         {
            bool bSameNode = (flags & FindChangesFlags.FindByObjectGuid) != 0
               ? change.AffectedNode != null && node != null && change.AffectedNode.ObjectGuid == node.ObjectGuid
               : ReferenceEquals(change.AffectedNode, node);
            if ((flags & FindChangesFlags.LowerLevels) == FindChangesFlags.LowerLevels)
            {
               // only the changes of nodes below the node
               bSameNode = false;
               for (IPSNode parent = change.AffectedNode?.ParentNode; parent != null && node != null && !bSameNode; parent = parent.ParentNode)
               {
                  bSameNode = (flags & FindChangesFlags.FindByObjectGuid) != 0 ? parent.ObjectGuid == node.ObjectGuid : ReferenceEquals(parent, node);
               }
            }
            if (bSameNode && change.Action == action)
            {
               found.Add(change);
            }
         }
         return found.ToArray();
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class ProgressCallbackSteps
   {
      extension(IProgressCallback callback)
      {
         /// <summary>Starts the next task of nMaximum steps that have no unit.</summary>
         public void NextTask(string stTask, int nMaximum) => callback.NextTask(stTask, nMaximum, string.Empty);

         /// <summary>One step of the current task, with no item text.</summary>
         public void TaskProgress() => callback.TaskProgress(string.Empty);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class EthercatLanguageModelExtensions
   {
      extension(IConverterToIEC converter)
      {
         /// <summary>A REAL or LREAL value as IEC literal text.</summary>
         public string GetReal(object value, TypeClass typeClass) => converter.GetLiteralText(value, typeClass);
      }

      extension(IScanner scanner)
      {
         /// <summary>
         /// Reads the location (I, Q, M), size (X, B, W, D, L; none is a bit) and address components of a scanned
         /// direct address such as %IX1.2; an address left open (%I*) is incomplete.
         /// </summary>
         public void GetDirectVariable(IToken token, out DirectVariableLocation location, out DirectVariableSize size, out int[] components, out bool bIncomplete)
         {
            string stText = scanner.GetTokenText(token).Trim().TrimStart('%').ToUpperInvariant();
            location = stText[0] == 'I' ? DirectVariableLocation.Input : stText[0] == 'Q' ? DirectVariableLocation.Output : DirectVariableLocation.Flag;
            int nStart = 1;
            size = DirectVariableSize.Bit;
            if (stText.Length > 1 && "XBWDL".IndexOf(stText[1]) >= 0)
            {
               size = (DirectVariableSize)Enum.Parse(typeof(DirectVariableSize), stText[1].ToString());
               nStart = 2;
            }
            string stAddress = stText.Substring(nStart);
            bIncomplete = stAddress.Contains("*");
            components = bIncomplete ? new int[0] : Array.ConvertAll(stAddress.Split('.'), int.Parse);
         }
      }
   }
}
