// Safety contracts that the first commit names and no part declares, written from their callers in
// 637, 639 and 638 itself: the code, implementation and application objects, the declaration table
// entry, the safety auto-declare service, and the event arguments and handlers of the safety objects.
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.Safety
{
   /// <summary>An object of a safety application that carries code (POUs, GVLs, tasks, NVLs, the application).</summary>
   [ReleasedInterface]
   public interface ISafetyCodeObject : IObject
   {
      /// <summary>The object's safety code.</summary>
      byte[] Code { get; set; }

      /// <summary>Writes the object's code from its content.</summary>
      void GenerateCode();

      /// <summary>Rebuilds the object's content from its code.</summary>
      void BuildObjectFromCode();

      /// <summary>Whether the object's presentation still matches its code.</summary>
      bool CheckPresentationBaseConsistency();

      uint ContentCRC { get; }

      uint OverallCRC { get; }

      string ObjectName { get; }

      string ObjectVersion { get; set; }

      string ObjectComment { get; set; }

      /// <summary>The object's properties as printed.</summary>
      System.Collections.Generic.List<string> PropertiesForPrinting { get; }
   }

   /// <summary>The implementation (body) of a safety POU.</summary>
   [ReleasedInterface]
   public interface ISafetyImplementationObject : IImplementationObject
   {
   }

   /// <summary>The safety application: the object below which the safety POUs, GVLs, tasks and NVLs live.</summary>
   [ReleasedInterface]
   public interface ISafetyApplicationObject : ISafetyCodeObject
   {
      /// <summary>The parameters the application's code is checked with (the checker's NVL checks read them).</summary>
      ICheckerParams CheckerParams { get; }

      /// <summary>The binary path of a symbolic path in the application's code.</summary>
      int[] GetBinaryInstancePath(string stSymbolicPath);

      /// <summary>The code parts of the application as they are downloaded, by their index.</summary>
      System.Collections.Generic.Dictionary<int, byte[]> GetDownloadInfo();

      /// <summary>Takes the values of a monitoring cycle.</summary>
      void UpdateMonitoredValues(ulong ulCurrentCycle);
   }

   /// <summary>One line of a safety declaration table.</summary>
   [ReleasedInterface]
   public interface ISafetyDeclarationTableEntry : ISafetyTableEntry
   {
      string Name { get; set; }

      string Type { get; set; }

      string Scope { get; set; }

      string InitialValue { get; set; }

      string Comment { get; set; }
   }

   /// <summary>Declares the unknown identifiers of a safety editor.</summary>
   [ReleasedInterface]
   public interface ISafetyAutoDeclareService
   {
      /// <summary>Declares the expression in the POU of the editor; the declaration text, or null when nothing was declared.</summary>
      string Invoke(ISafetyPOUEditorExtension pouEditorExt, bool bInvokedByCommand, string stPreselectedType, string stExpression);
   }

   /// <summary>Tells that the interface or implementation of a safety POU changed, with its old state.</summary>
   [ReleasedClass]
   public class EmbeddedObjectChangedEventArgs : EventArgs
   {
      public EmbeddedObjectChangedEventArgs(object oldEmbeddedObject, bool bErrorOccured)
      {
         OldEmbeddedObject = (IEmbeddedObject)oldEmbeddedObject;
         ErrorOccured = bErrorOccured;
      }

      /// <summary>The embedded object as it was before the change.</summary>
      public IEmbeddedObject OldEmbeddedObject { get; }

      /// <summary>Set when the change could not be applied in full.</summary>
      public bool ErrorOccured { get; }
   }

   [ReleasedDelegate]
   public delegate void EmbeddedObjectChangedEventHandler(object sender, EmbeddedObjectChangedEventArgs e);

   /// <summary>Tells that a safety NVL sender changed.</summary>
   [ReleasedClass]
   public class SafetyNVLSenderChangedEventArgs : EmbeddedObjectChangedEventArgs
   {
      public SafetyNVLSenderChangedEventArgs(object oldEmbeddedObject, bool bErrorOccured, ISafetyNVLSenderObject oldSender)
         : base(oldEmbeddedObject, bErrorOccured)
      {
         OldSenderObject = oldSender;
      }

      public ISafetyNVLSenderObject OldSenderObject { get; }
   }

   /// <summary>Tells that a safety NVL receiver changed.</summary>
   [ReleasedClass]
   public class SafetyNVLReceiverChangedEventArgs : EmbeddedObjectChangedEventArgs
   {
      public SafetyNVLReceiverChangedEventArgs(object oldEmbeddedObject, bool bErrorOccured, ISafetyNVLReceiverObject oldReceiver)
         : base(oldEmbeddedObject, bErrorOccured)
      {
         OldReceiverObject = oldReceiver;
      }

      public ISafetyNVLReceiverObject OldReceiverObject { get; }
   }

   /// <summary>Tells that the task list of a safety task changed.</summary>
   [ReleasedClass]
   public class TaskListChangedEventArgs : EventArgs
   {
   }

   /// <summary>Tells that a monitoring cycle completed.</summary>
   [ReleasedClass]
   public class MonitoringCycleCompletedEventArgs : EventArgs
   {
      public MonitoringCycleCompletedEventArgs(ulong ulCurrentCycle)
      {
         CurrentCycle = ulCurrentCycle;
      }

      /// <summary>The number of the cycle that completed.</summary>
      public ulong CurrentCycle { get; }
   }
}
