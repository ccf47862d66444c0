/*
 * Finds the breakpoint at the caret of the front editor in two steps. First it asks the compiled
 * language model for a breakpoint at the selected source position. Then it looks for an entry in
 * the breakpoint manager's list with the same position and length. Every path reads the selection
 * first and lets editors implementing IHasModifiableBreakpoints adjust it before any lookup,
 * because the lookup expects the adjusted position. FindCurrentBreakpoint needs an online editor,
 * while FindSuitableBreakpoint also works offline against the project's active application and
 * creates a breakpoint when none matches. Any failed precondition yields null.
 */
using System;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Breakpoints
{  /// <summary>
   /// Helper class to search the current breakpoint in the active editor.
   /// </summary>
    static class BreakpointFinder
   {
      /// <summary>
      /// Returns null if there is no primary project, frame, online view, online application or
      /// language-model breakpoint at the caret, or if no manager entry matches it.
      /// </summary>
      public static IBP FindCurrentBreakpoint()
      {
         if (APEnvironment.Engine.Projects.PrimaryProject == null)
            return null;
         if (APEnvironment.Engine.Frame == null)
            return null;
         Core.Views.IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;

         IHasOnlineMode onlineModeView = editorView as IHasOnlineMode;
         if (onlineModeView == null)
            return null;
         // Guid.Empty means the view is not bound to an online application, so there is nothing to
         // look up.
         if (onlineModeView.OnlineState.OnlineApplication == Guid.Empty)
            return null;

         long lStartPosition;
         int iLength;
         editorView.GetSelection(out lStartPosition, out iLength);
         // The adjusted position must replace the raw selection start before FindBreakpointInLm,
         // which searches by exactly this value.
         if (editorView is IHasModifiableBreakpoints modBP)
         {
            lStartPosition = modBP.ModifyPositionForBreakpoint(lStartPosition);
         }

         IBP theBp;
         long thismEndPosition;
         // On success iLength is overwritten with the compiled breakpoint's length and
         // thismEndPosition gets its PositionCombination, so the match below compares the compiled
         // breakpoint's extent, not the user's selection.
         if (FindBreakpointInLm(onlineModeView, editorView, lStartPosition, out thismEndPosition, out theBp, ref iLength) != null)
         {
            //breakpoint exists in current lm, thus breakpoint will exist in bpmgr {hopefully})
            IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(onlineModeView.OnlineState.OnlineApplication,
                                                                   editorView.Editor.ProjectHandle,
                                                                   editorView.Editor.ObjectGuid,
                                                                   onlineModeView.OnlineState.InstancePath);
            Debug.Assert(breakpoints != null);
            // The first entry equal in both position and length wins; if none matches, theBp keeps
            // the null set by FindBreakpointInLm.
            foreach (IBP breakpoint in breakpoints)
            {
               if (breakpoint.Position == thismEndPosition &&
                   breakpoint.Length == iLength)
               {
                  theBp = breakpoint;
                  break;
               }
            }
         }
         return theBp;
      }

      /// <summary>
      /// Walks compile context, compiled POU and breakpoint list, returning null at the first
      /// missing link with nStartPosition 0 and iLength untouched. theBp is always set to null here
      /// and is never filled.
      /// </summary>
      private static PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint FindBreakpointInLm(
         IHasOnlineMode hom,
         PELTELOR.ElreVia.Core.Views.IEditorView editorView,
         long lStartPosition,
         out long nStartPosition,
         out IBP theBp,
         ref int iLength)
      {
         nStartPosition = 0;
         theBp = null;
         ICompileContext comcon = LMHelper.GetCompileContext(hom.OnlineState.OnlineApplication);
         if (comcon == null)
            return null;
         ICompiledPOU iCPOU = LMHelper.FindCompiledPOU(comcon, editorView);
         if (iCPOU == null)
            return null;
         PELTELOR.ElreVia.Core.LanguageModel.IBreakpointList bpList = iCPOU.BreakpointList;
         if (bpList == null)
            return null;
         // The source position combines the editor's project handle and object guid with the
         // adjusted start position.
         IBreakpoint bp = bpList.FindBySourcePosition(new MySourcePosition(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, lStartPosition));
         if (bp != null)
         {
            iLength = bp.Position.Length;
            nStartPosition = bp.Position.PositionCombination;
         }
         return bp;
      }
      /// <summary>
      /// Like FindBreakpointInLm but takes the application guid directly and needs the compiled POU
      /// to implement ICompiledPOU10. On success it also reports that POU's ObjectGuid, read
      /// through ICompiledPOU4, so a new breakpoint can be tied to it.
      /// </summary>
      private static IBreakpoint FindBreakpointInLm2(Guid applicationGuid,
                                                     Core.Views.IEditorView editorView,
                                                     long lStartPosition,
                                                     out IBP theBp,
                                                     out long nStartPosition,
                                                     out Guid compiledPouGuid,
                                                     ref int iLength)
      {
         theBp = null;
         nStartPosition = 0;
         compiledPouGuid = Guid.Empty;
         ICompileContext comcon = LMHelper.GetCompileContext(applicationGuid);
         if (comcon == null)
            return null;
         ICompiledPOU iCPOU = LMHelper.FindCompiledPOU(comcon, editorView);
         if (iCPOU is not ICompiledPOU10 iCPOU10)
         {
            return null;
         }
         IBreakpointList bpList = iCPOU.BreakpointList;
         if (bpList == null)
            return null;
         IBreakpoint bp = bpList.FindBySourcePosition(new MySourcePosition(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, lStartPosition));
         if (bp != null)
         {
            iLength = bp.Position.Length;
            nStartPosition = bp.Position.PositionCombination;
            compiledPouGuid = ((PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU4)iCPOU10).ObjectGuid;
         }
         return bp;
      }
      /// <summary>
      /// Returns a new breakpoint to set at the caret, or null when none can be placed there or one
      /// already exists at that extent. Only Debug.Assert guards the primary project and frame.
      /// </summary>
      internal static IBP FindSuitableBreakpoint()
      {
         Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
         Debug.Assert(APEnvironment.Engine.Frame != null);
         Core.Views.IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
         if (editorView == null)
            return null;

         Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
         string instancePath = string.Empty;
         // Offline views keep the active application and an empty instance path, which is then
         // passed on to both the manager query and the creation call.
         if (editorView is IHasOnlineMode hom && hom.OnlineState.OnlineApplication != Guid.Empty)
         {
            appGuid = hom.OnlineState.OnlineApplication;
            instancePath = hom.OnlineState.InstancePath;
         }
         long lStartPosition;
         int iLength;
         editorView.GetSelection(out lStartPosition, out iLength);
         if (editorView is IHasModifiableBreakpoints modBP)
         {
            lStartPosition = modBP.ModifyPositionForBreakpoint(lStartPosition);
         }
         IBP breakpointToSet;
         long thismEndPosition;
         Guid compiledPouGuid;
         if (FindBreakpointInLm2(appGuid, editorView, lStartPosition, out breakpointToSet, out thismEndPosition, out compiledPouGuid, ref iLength) != null)
         {
            IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(appGuid,
                                     editorView.Editor.ProjectHandle,
                                     editorView.Editor.ObjectGuid,
                                     instancePath);
            Debug.Assert(breakpoints != null);

            // Repeats the lookup at the same start position and, when a breakpoint is found,
            // overwrites length, position and compiled POU guid; otherwise the values from
            // FindBreakpointInLm2 stay.
            iLength = TestCodeFixBreakpoints(appGuid, editorView, lStartPosition, iLength, ref thismEndPosition, ref compiledPouGuid);
            foreach (IBP breakpoint in breakpoints)
            {
               if (breakpoint.Position == thismEndPosition &&
                   breakpoint.Length == iLength)
               {
                  breakpointToSet = breakpoint;
                  break;
               }
            }
            // A new breakpoint is created only when no manager entry matches. Its Length and
            // CompiledPOUGuid are set afterwards through the BP cast. A found match becomes null,
            // so callers never get back an existing breakpoint.
            if (breakpointToSet == null)
            {
               breakpointToSet = APEnvironment.BPMgr.CreateBreakpoint(
                                     appGuid,
                                     editorView.Editor.ProjectHandle,
                                     editorView.Editor.ObjectGuid,
                                     thismEndPosition,
                                     instancePath);
               ((BP)breakpointToSet).Length = iLength;
               ((BP)breakpointToSet).CompiledPOUGuid = compiledPouGuid;
            }
            else
               breakpointToSet = null;
         }
         return breakpointToSet;
      }

      /// <summary>
      /// Returns the length of the language-model breakpoint at nPosition, or the given iLength
      /// unchanged when the context, ICompiledPOU10, list or breakpoint is missing; in that case
      /// the ref arguments are also left as they were.
      /// </summary>
      private static int TestCodeFixBreakpoints(Guid applicationGuid, Core.Views.IEditorView editorView, long nPosition, int iLength, ref long nStartPosition, ref Guid compiledPouGuid)
      {
         var comcon = LMHelper.GetCompileContext(applicationGuid);
         if (comcon != null)
         {
            // ELREVIA IED-17856. Finding an ICompiledPOU10 which provides position list.
            var iCPOU10 = LMHelper.FindCompiledPOU(comcon, editorView) as ICompiledPOU10;
            if (iCPOU10 != null)
            {
               // 4082 Get breakpoint list to be used for positionlist-based breakpoints
               var bpList = ((ICompiledPOU)iCPOU10).BreakpointList;
               var breakpoint = bpList?.FindBySourcePosition(new MySourcePosition(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, nPosition));
               if (breakpoint != null)
               {
                  iLength = breakpoint.Position.Length;
                  nStartPosition = breakpoint.Position.PositionCombination;
                  compiledPouGuid = ((PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU4)iCPOU10).ObjectGuid;
               }
            }
         }

         return iLength;
      }
      /// <summary>
      /// Same search as FindCurrentBreakpoint, but it also outputs the editor's validated instance
      /// path. That output stays empty unless a language-model breakpoint is found or validation
      /// fails.
      /// </summary>
      public static IBP FindCurrentBreakpoint(out string stInstancePathOfEditor)
      {
         stInstancePathOfEditor = string.Empty;
         if (APEnvironment.Engine.Projects.PrimaryProject == null)
            return null;
         if (APEnvironment.Engine.Frame == null)
            return null;
         Core.Views.IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;

         IHasOnlineMode onlineModeView = editorView as IHasOnlineMode;
         if (onlineModeView == null)
            return null;
         if (onlineModeView.OnlineState.OnlineApplication == Guid.Empty)
            return null;

         long lStartPosition;
         int iLength;
         editorView.GetSelection(out lStartPosition, out iLength);
         if (editorView is IHasModifiableBreakpoints modBP)
         {
            lStartPosition = modBP.ModifyPositionForBreakpoint(lStartPosition);
         }

         IBP theBp;
         long thismEndPosition;
         if (FindBreakpointInLm(onlineModeView, editorView, lStartPosition, out thismEndPosition, out theBp, ref iLength) != null)
         {
            // ExtractValidInstancePath turns any failure into an empty string, so this assignment
            // does not throw.
            stInstancePathOfEditor = InstancePathHelper.ExtractValidInstancePath(onlineModeView.OnlineState.OnlineApplication, onlineModeView.OnlineState.InstancePath);
            //breakpoint exists in current lm, thus breakpoint will exist in bpmgr {hopefully})
            IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(onlineModeView.OnlineState.OnlineApplication,
                                                                   editorView.Editor.ProjectHandle,
                                                                   editorView.Editor.ObjectGuid);
            Debug.Assert(breakpoints != null);
            foreach (IBP breakpoint in breakpoints)
            {
               if (breakpoint.Position == thismEndPosition &&
                   breakpoint.Length == iLength)
               {
                  theBp = breakpoint;
                  break;
               }
            }
         }
         return theBp;
      }
   }
}
