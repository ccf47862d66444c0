/*
 * Handles two editor commands for a parent graph: switching an interpolation function between
 * centered and sequence-length one-to-one resize modes, and flagging a function's point table as
 * dirty. The mode switch reads the function's earlier placement from the command parameters and
 * restores it. It then walks the neighbouring segments on one side, shifting each CenteredOneToOne
 * neighbour along X and chaining its Y range onto the previous one, until a segment in another
 * mode takes up the shift. Segment boundaries are moved only after all component positions are
 * set, in ascending segment index order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.OneToOneMappedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;
using Lanrovel.Motion.Implementations.Presenter.Presenters;
using Microsoft.Practices.Unity;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
   public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
   {
      #region SetOneToOneStatus
      /// <summary>
      /// Sets the requested resize mode. When PreviousLength is nonzero, it also puts the function
      /// back at Position..EndPosition and repositions the run of CenteredOneToOne neighbours on
      /// one side. The result reports the mode in effect before the change, together with the
      /// positions it was given.
      /// </summary>
      [SuppressMessage(@"Microsoft.Usage", @"CA1801:ReviewUnusedParameters")]
      [Command(@"SetOneToOneStatus", CommandHandlerType.ExecuteUndoable, CommandType.Set)]
      private ICommandResult HandleSetOneToOneStatus(IView view, Dictionary<ParameterName, object> a, CommandContext b)
      {
         var returnValue = new CommandResult();
         var model = AppStateManager.GetModel<IModelFactory>();
         var id = (int)a[ParameterName.ComponentId];
         // true maps to CenteredOneToOne and false to SequenceLengthOneToOne, so no other mode can
         // be requested here.
         var oTo = (bool)a[ParameterName.IsOneToOne] ? ResizeMode.CenteredOneToOne : ResizeMode.SequenceLengthOneToOne;
         var segment = model.GetSegmentByComponentId(id);
         var function = model.GetComponent<IInterpolationFunction>(id);
         var prevOTo = function.ResizeMode;
         var prevPos = (IPoint)a[ParameterName.Position];
         var endPos = (IPoint)a[ParameterName.EndPosition];
         var prevStretch = (INumber)a[ParameterName.PreviousLength];
         var xOffset = (INumber)a[ParameterName.XAxisOffset];
         var hadFix = false;

         // With no previous length and no offset, only the mode changes. With only an offset, the
         // upper bound is first shifted by it. No neighbour is touched in either case.
         if (prevStretch.IsEqualTo(0) && xOffset.IsEqualTo(0))
         {
            function.ResizeMode = oTo;
         }
         else if (prevStretch.IsEqualTo(0))
         {
            function.UpperBound = function.UpperBound.Add(xOffset);
            function.ResizeMode = oTo;
         }
         else
         {
            // hadFix is read before SetPosition overwrites the position. If the function still
            // starts at prevPos.X, the right-hand neighbours are adjusted; otherwise the left-hand
            // ones are.
            if (((IComponent)function).Position.X.IsEqualTo(prevPos.X))
               hadFix = true;

            function.ResizeMode = oTo;
            ((IFunctionComponent)function).SetPosition(prevPos, endPos);
            // The second argument is a width, not an end: prevPos.X 3 and endPos.X 7 move the
            // boundary at 3 with length 4.
            segment.MoveBoundary(prevPos.X, endPos.X.Sub(prevPos.X));

            if (hadFix)
            {
               var fixedSegments = new List<Tuple<IComponent, int>>();
               IComponent firstFreeSegment = null;
               var adjustedSegmentsData = new List<Tuple<int, INumber>>();

               if (segment.RightSegment != null)
               {
                  var rSeg = segment.RightSegment;
                  int ind = 1;

                  // The Index check ends the walk if RightSegment leads to an equal or lower
                  // index.
                  while (rSeg != null && rSeg.Index > segment.Index)
                  {
                     var comp = model.GetComponentBySegementId(rSeg.SegmentId);
                     var intFn = comp as IInterpolationFunction;

                     // Each CenteredOneToOne neighbour has its Y stretch recorded and is switched
                     // to SequenceLengthOneToOne while it is moved. The first neighbour in any
                     // other mode ends the walk and becomes the segment that takes up the shift.
                     if (intFn != null && intFn.ResizeMode == ResizeMode.CenteredOneToOne)
                     {
                        var fn = comp as IFunctionComponent;
                        var stretch = fn.EndPosition.Y.Sub(fn.Position.Y);
                        adjustedSegmentsData.Add(new Tuple<int, INumber>(intFn.ComponentId, stretch));
                        fixedSegments.Add(new Tuple<IComponent, int>(intFn, ind));
                        intFn.ResizeMode = ResizeMode.SequenceLengthOneToOne;
                        rSeg = rSeg.RightSegment; ind++;
                     }
                     else
                     {
                        firstFreeSegment = comp;
                        break;
                     }
                  }
               }

               // If every right neighbour is CenteredOneToOne, no segment absorbs the shift, but the
               // collected neighbours are still moved and returned to CenteredOneToOne mode.
               if (firstFreeSegment != null || fixedSegments.Count > 0)
               {
                  var func = function as IFunctionComponent;
                  var prevY = func.EndPosition.Y;
                  var moveData = new List<Tuple<ISegment, INumber, INumber>>();
                  // ind counts 1, 2, … outward from the function, so this sort keeps the chain
                  // ordered from nearest to farthest.
                  fixedSegments = fixedSegments.OrderBy(item => item.Item2).ToList();

                  foreach (var fs in fixedSegments)
                  {
                     var fn = fs.Item1 as IInterpolationFunction;
                     // stretch starts at zero and is replaced by the value recorded during the
                     // walk for the same component id.
                     var stretch = fs.Item1.Position.Y.Sub(fs.Item1.Position.Y);

                     foreach (var adj in adjustedSegmentsData)
                     {
                        if (adj.Item1 == fs.Item1.ComponentId)
                        {
                           stretch = adj.Item2; break;
                        }
                     }

                     if (fn != null)
                     {
                        // Example: with prevStretch 2, a neighbour at X 10..14 moves to 12..16.
                        // With prevY 5 and stretch 3, its Y runs 5..8, so the next neighbour
                        // starts at Y 8.
                        var xS = fs.Item1.Position.X.Add(prevStretch);
                        var xE = fn.EndPosition.X.Add(prevStretch);
                        fn.SetPosition(new Point2D(xS, prevY), new Point2D(xE, prevY.Add(stretch)));
                        moveData.Add(new Tuple<ISegment, INumber, INumber>(model.GetSegmentByComponentId(fs.Item1.ComponentId), xS, xE.Sub(xS)));
                     }

                     prevY = fn.EndPosition.Y;
                     // The neighbour returns to CenteredOneToOne once it has been placed.
                     fn.ResizeMode = ResizeMode.CenteredOneToOne;
                     func = fs.Item1 as IFunctionComponent;
                  }

                  // The free segment keeps its end point, and its start moves to the end of the
                  // last chained component, or of the function itself when the chain is empty. For
                  // example, an end X of 20 and a chain end of (16, 8) give MoveBoundary(16, 4).
                  if (firstFreeSegment != null)
                  {
                     var tmp = firstFreeSegment as IFunctionComponent;
                     var x1 = func.EndPosition.X;
                     var x2 = tmp.EndPosition.X;
                     tmp.SetPosition(new Point2D(x1, func.EndPosition.Y), tmp.EndPosition);
                     moveData.Add(new Tuple<ISegment, INumber, INumber>(model.GetSegmentByComponentId(firstFreeSegment.ComponentId), x1, x2.Sub(x1)));
                  }
                  // Boundaries are moved only after every position has been set, sorted by segment
                  // index rather than by chain order.
                  moveData = moveData.OrderBy(md => md.Item1.Index).ToList();

                  foreach (var md in moveData)
                     md.Item1.MoveBoundary(md.Item2, md.Item3);
               }
            }
            else if (segment.LeftSegment != null)
            {
               var lSeg = segment.LeftSegment;
               // Mirrors the right-hand case: ind counts -1, -2, …, so the descending sort below
               // puts the nearest neighbour first.
               int ind = -1;
               var fixedSegments = new List<Tuple<int, INumber>>();
               var movedSegments = new List<Tuple<IComponent, int>>();

               IComponent firstFreeSegment = null;
               while (lSeg != null && lSeg.Index < segment.Index)
               {
                  var comp = model.GetComponentBySegementId(lSeg.SegmentId);
                  var intFn = comp as IInterpolationFunction;
                  if (intFn != null && intFn.ResizeMode == ResizeMode.CenteredOneToOne)
                  {
                     var stretchedFunction = comp as IFunctionComponent;
                     var stretch = stretchedFunction.EndPosition.Y.Sub(stretchedFunction.Position.Y);
                     fixedSegments.Add(new Tuple<int, INumber>(intFn.ComponentId, stretch));
                     movedSegments.Add(new Tuple<IComponent, int>(intFn, ind));
                     intFn.ResizeMode = ResizeMode.SequenceLengthOneToOne;
                     lSeg = lSeg.LeftSegment;
                     ind -= 1;
                  }
                  else
                  {
                     firstFreeSegment = comp;
                     break;
                  }
               }

               if (firstFreeSegment != null || movedSegments.Count > 0)
               {
                  var func = function as IFunctionComponent;
                  // The chain grows leftward from the function's start Y, and each neighbour is
                  // placed so that it ends at the current prevY.
                  var prevY = func.Position.Y;
                  var moveData = new List<Tuple<ISegment, INumber, INumber>>();
                  movedSegments = movedSegments.OrderByDescending(item => item.Item2).ToList();

                  foreach (var fs in movedSegments)
                  {
                     var fn = fs.Item1 as IInterpolationFunction;
                     var stretch = fs.Item1.Position.Y.Sub(fs.Item1.Position.Y);

                     foreach (var adj in fixedSegments)
                     {
                        if (adj.Item1 == fs.Item1.ComponentId)
                        {
                           stretch = adj.Item2; break;
                        }
                     }

                     if (fn != null)
                     {
                        // Example: with prevStretch 2, a neighbour at X 4..8 moves to 2..6. With
                        // prevY 5 and stretch 3, its Y runs 2..5, so the next neighbour must end
                        // at Y 2.
                        var xS = fs.Item1.Position.X.Sub(prevStretch);
                        var xE = fn.EndPosition.X.Sub(prevStretch);
                        fn.SetPosition(new Point2D(xS, prevY.Sub(stretch)), new Point2D(xE, prevY));
                        moveData.Add(new Tuple<ISegment, INumber, INumber>(model.GetSegmentByComponentId(fs.Item1.ComponentId), xS, xE.Sub(xS)));
                     }

                     prevY = fn.Position.Y;
                     fn.ResizeMode = ResizeMode.CenteredOneToOne;
                     func = fs.Item1 as IFunctionComponent;
                  }

                  // The free segment keeps its start point, and its end moves to the start of the
                  // last chained component. For example, a start X of 0 and a chain start of (2,
                  // 2) give MoveBoundary(0, 2).
                  if (firstFreeSegment != null)
                  {
                     var tmp = firstFreeSegment as IFunctionComponent;
                     var x1 = tmp.Position.X;
                     var x2 = func.Position.X;
                     tmp.SetPosition(tmp.Position, new Point2D(x2, func.Position.Y));
                     moveData.Add(new Tuple<ISegment, INumber, INumber>(model.GetSegmentByComponentId(firstFreeSegment.ComponentId), x1, x2.Sub(x1)));
                  }
                  moveData = moveData.OrderBy(md => md.Item1.Index).ToList();

                  foreach (var md in moveData)
                     md.Item1.MoveBoundary(md.Item2, md.Item3);
               }
            }
         }

         returnValue.ExecutionState = ExecutionState.CommandProcessed;
         returnValue.ResultParameters.Add(ParameterName.ComponentId, id);
         // IsOneToOne reports the mode before this command, not the one just requested.
         var isOneToOne = (prevOTo == ResizeMode.CenteredOneToOne); returnValue.ResultParameters.Add(ParameterName.IsOneToOne, isOneToOne);
         returnValue.ResultParameters.Add(ParameterName.Position, prevPos);
         returnValue.ResultParameters.Add(ParameterName.EndPosition, endPos);
         return returnValue;
      }

      /// <summary>
      /// Always allows SetOneToOneStatus, whatever the context.
      /// </summary>
      [SuppressMessage(@"Microsoft.Usage", @"CA1801:ReviewUnusedParameters")]
      [SuppressMessage(@"Microsoft.Performance", @"CA1822:MarkMembersAsStatic")]
      [Command(@"SetOneToOneStatus", CommandHandlerType.CanExecute, CommandType.Set)]
      private bool CanSetOneToOneStatus(CommandContext2 context)
      {
         return true;
      }
      #endregion

      #region SetPointTableDirtyStatus
      /// <summary>
      /// Stores the dirty flag on the graphical adapter of the given component. It is registered as
      /// a plain Execute handler, unlike the undoable one-to-one command.
      /// </summary>
      [SuppressMessage(@"Microsoft.Usage", @"CA1801:ReviewUnusedParameters")]
      [Command(@"SetPointTableDirtyStatus", CommandHandlerType.Execute, CommandType.Set)]
      [SuppressMessage(@"Microsoft.Performance", @"CA1822:MarkMembersAsStatic")]
      private ICommandResult HandleSetPointTableDirtyStatus(IView view, Dictionary<ParameterName, object> a, CommandContext b)
      {
         var returnValue = new CommandResult();
         var model = AppStateManager.GetModel<IModelFactory>();
         var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
         var id = (int)a[ParameterName.ComponentId];
         var dirty = (bool)a[ParameterName.PointTableDirtyStatus];

         // Looks up the graphical object adapter by component id and treats it as an interpolation
         // function adapter.
         var gOA = (InterpolationFunctionAdapter)graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(id);

         // When no adapter is found, the result keeps the default execution state of a new
         // CommandResult instead of CommandProcessed.
         if (gOA != null)
         {
            gOA.PointTableDirtyStatus = dirty;
            returnValue.ExecutionState = ExecutionState.CommandProcessed;
         }
         
         return returnValue;
      }

      /// <summary>
      /// Always allows SetPointTableDirtyStatus, whatever the context.
      /// </summary>
      [SuppressMessage(@"Microsoft.Usage", @"CA1801:ReviewUnusedParameters")]
      [SuppressMessage(@"Microsoft.Performance", @"CA1822:MarkMembersAsStatic")]
      [Command(@"SetPointTableDirtyStatus", CommandHandlerType.CanExecute, CommandType.Set)]
      private bool CanSetPointTableDirtyStatus(CommandContext2 context)
      {
         return true;
      }
      #endregion
   }  
}
