// What a safety network variable list tells the safety checker: the sender's and receiver's safety address,
// content hash and network items, the sender a receiver belongs to, and the editor positions (NVLPositions)
// a finding points at. The NVL objects (639) implement it, the checker's NVL checks (637) read it.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SafetyChecker
{
   /// <summary>The places of an NVL editor a checker finding can point at.</summary>
   public enum NVLPositions
   {
      DeclarationTable,
      SafetyAddress,
      SNVLPort,
      SNVLPeerIPAddress,
      AssocSNDVersion,
      CheckerDeclContent,
      CheckerNVLGroupNo,
      CheckerAssociatedSender,
      CheckerAssociatedReceivers,
      CheckerAssociatedListidents,
      c_ReceiverRuntimeVersion,
      c_ReceiverSNVLFeatures,
      c_ReceiverHashValue,
      c_SenderRuntimeVersion,
      c_SenderSNVLFeatures,
      c_SenderHashValue,
      c_SenderSNVLDataStructure,
      c_SenderSNVLDynamicLength,
      c_SenderSNVLReceiverLength,
      c_SenderSNVLReceiverPath,
      c_SenderSNVLSenderPath,
   }

   public interface ISafetyCodeCheckerInformation
   {
      IMetaObject CIMetaObject { get; }
   }

   public interface ISafetyNVLNetworkConfigCheckerInformation : ISafetyCodeCheckerInformation
   {
      IList CISNVLNetworkItems { get; }

      long GetPositionForNetVarItem(NVLPositions editorPosition, int tableRow = 0);
   }

   public interface ISafetyNVLSndCheckerInformation : ISafetyNVLNetworkConfigCheckerInformation
   {
      ushort CISafetyAddress { get; }

      List<byte> CIContentHash { get; }

      ushort CISNVLIdentGroup { get; }

      uint CIMaxNumberOfReceivers { get; }
   }

   public interface ISafetyNVLRecCheckerInformation : ISafetyNVLNetworkConfigCheckerInformation
   {
      ushort CISafetyAddress { get; }

      List<byte> CIContentHash { get; }

      Guid CIAssociatedSender { get; }

      bool CIIsAssociatedSenderValid();
   }

   public interface INetVarListIdentPairCheckerInformation
   {
      string CIListIdentifierEven { get; }

      string CIListIdentifierOdd { get; }
   }

   public interface INetVarNetworkConfigItemCheckerInformation
   {
      string CIIPAddress { get; }

      string CIPort { get; }

      INetVarListIdentPairCheckerInformation CIAssociatedListIdent { get; }
   }
}
