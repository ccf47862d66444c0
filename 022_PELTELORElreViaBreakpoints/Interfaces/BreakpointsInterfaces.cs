// The breakpoint manager's contracts (namespace PELTELOR.ElreVia.Breakpoints), declared by no part: written from
// the breakpoint manager of 022 (BPManager, BP, BreakpointHelper) that implements them and from the IEC text
// editor (506) that calls them. Only the members that 506 calls.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Breakpoints
{
   /// <summary>A breakpoint: its position in the object's text and whether it is enabled.</summary>
   [ReleasedInterface]
   public interface IBP
   {
      long Position { get; }

      int Length { get; }

      bool IsEnabled { get; }
   }

   [ReleasedInterface]
   public interface IBP5 : IBP
   {
      string Condition { get; }
   }

   /// <summary>A breakpoint was set, cleared or changed.</summary>
   public class BPEventArgs : EventArgs
   {
      public BPEventArgs(IBP bp)
      {
         Breakpoint = bp;
      }

      public IBP Breakpoint { get; }
   }

   public delegate void BPEventHandler(object sender, BPEventArgs e);

   /// <summary>Paints the symbol of a breakpoint.</summary>
   [ReleasedInterface]
   public interface IBPHelper
   {
      [Obsolete("Use IBPHelper2.PaintBreakpoint, which takes the instance path.")]
      void PaintBreakpoint(IBP bp, Graphics g, Rectangle rect);
   }

   [ReleasedInterface]
   public interface IBPHelper2 : IBPHelper
   {
      void PaintBreakpoint(IBP bp, string stInstancePath, Graphics g, Rectangle rect);
   }

   /// <summary>The breakpoints of the online applications and the statement they stopped at.</summary>
   [ReleasedInterface]
   public interface IBPManager7
   {
      event BPEventHandler BreakpointSet;

      event BPEventHandler BreakpointCleared;

      event BPEventHandler BreakpointChanged;

      event EventHandler CurrentStatementChanged;

      IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid);

      IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath);

      bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths);

      bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength);

      bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop);

      IBPHelper CreateBreakpointHelper();
   }

   /// <summary>An editor view whose positions the breakpoint manager adjusts before it sets a breakpoint.</summary>
   [ReleasedInterface]
   public interface IHasModifiableBreakpoints
   {
      long ModifyPositionForBreakpoint(long nPosition);

      void SelectPositionForBreakpoint(long nPosition, int nLength);
   }
}
