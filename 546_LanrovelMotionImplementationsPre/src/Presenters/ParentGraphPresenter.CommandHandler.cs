/*
 * Handles the parent graph's editing commands for cropping, boundary conditions, polynomial
 * coefficients and select-all. Each handler is bound by Command attributes to a command name, with
 * Default and Async execution handlers plus a FetchCommandQueryEnabled query that decides whether
 * the command is enabled. Execution handlers get the model factory or graph adapter from
 * AppStateManager and read their inputs from the parameter dictionary. They report back through a
 * CommandResult, whose ExecutionState becomes Completed only on the success path. Handlers that
 * touch a component switch its IsModelUpdateActive off first and turn it back on in a finally
 * block.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
  using Lanrovel.Motion.Contracts.EditorFacade;
  using Lanrovel.Motion.Contracts.Math;
  using Lanrovel.Motion.Contracts.Model;
  using Lanrovel.Motion.Contracts.Model.Functions;
  using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
  using Lanrovel.Motion.Contracts.Presenter;
  using Lanrovel.Motion.Contracts.Presenter.Adapters;
  using Lanrovel.Motion.Contracts.View;
  using Lanrovel.Motion.Implementations.Presenter.Adapters;
  using Microsoft.Practices.Unity;
  using NLog;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;

  public partial class ParentGraphPresenter
  {
    #region Methods

    #region Crop

    /// <summary>
    /// Looks up the bounded curve function by Id and, when it exists, completes with that Id and a
    /// Crop flag of false; the component itself is not modified.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("ApplyCrop", CommandHandlerType.Default, CommandType.Undoable)]
    [Command("ApplyCrop", CommandHandlerType.Async, CommandType.Undoable)]
    private ICommandResult ApplyCrop(
      IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
    {
      var commandResult = new CommandResult();

      // create function model
      var modelFactory = AppStateManager.GetModel<IModelFactory>();

      // load model parameter
      var id = (int)parameters[ParameterName.Id];

      var functionComponent = modelFactory.GetComponent<BoundedCurveFunction>(id);

      if (functionComponent != null)
      {
        // ExecutionState is set only on this branch, so an unknown Id returns a CommandResult left
        // in its initial state and with no result parameters.
        commandResult.ExecutionState = ExecutionState.Completed;
        // set model parameter
        commandResult.ResultParameters.Add(ParameterName.Id, id);
        commandResult.ResultParameters.Add(ParameterName.Crop, false);
      }

      // return result
      return commandResult;
    }

    /// <summary>
    /// Query CanApplyCrop from action in GraphPresenter.
    /// Query function to test whether the corresponding command can currently be executed.
    /// </summary>
    /// <returns>Whether command can be executed.</returns>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("ApplyCrop", CommandHandlerType.FetchCommandQueryEnabled, CommandType.Undoable)]
    private bool CanApplyCrop(CommandContext2 context)
    {
      // get graph view adapter
      var adapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      // Enabled only when exactly one GraphicalObjectAdapter2 is selected; with none selected, or
      // with two or more, the command is disabled.
      return adapter.GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() == 1;
    }

    /// <summary>
    /// Reads the bounded curve's start Position and EndPosition and returns them with the Id as
    /// CropPosition and CropEndPosition; nothing is written to the model.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetCropPosition", CommandHandlerType.Default, CommandType.Undoable)]
    [Command("SetCropPosition", CommandHandlerType.Async, CommandType.Undoable)]
    private ICommandResult SetCropPosition(
      IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
    {
      var commandResult = new CommandResult();

      // create function model
      var modelFactory = AppStateManager.GetModel<IModelFactory>();

      // load model parameter
      var id = (int)parameters[ParameterName.Id];

      var functionComponent = modelFactory.GetComponent<BoundedCurveFunction>(id);

      if (functionComponent != null)
      {
        ((IComponent)functionComponent).IsModelUpdateActive = false;
        // Model updates are off only around the reads, and the finally block turns them back on
        // even if a property read throws.
        try
        {
          // load model parameter
          var position = ((IComponent)functionComponent).Position;
          var endPosition = ((IFunctionComponent)functionComponent).EndPosition;

          commandResult.ExecutionState = ExecutionState.Completed;
          // set model parameter
          commandResult.ResultParameters.Add(ParameterName.Id, id);
          commandResult.ResultParameters.Add(ParameterName.CropPosition, position);
          commandResult.ResultParameters.Add(ParameterName.CropEndPosition, endPosition);
        }
        finally
        {
          ((IComponent)functionComponent).IsModelUpdateActive = true;
        }
      }

      // return result
      return commandResult;
    }

    /// <summary>
    /// Query CanSetCropPosition from action in GraphPresenter.
    /// Query function to test whether the corresponding command can currently be executed.
    /// </summary>
    /// <returns>Whether command can be executed.</returns>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetCropPosition", CommandHandlerType.FetchCommandQueryEnabled, CommandType.Undoable)]
    private bool CanSetCropPosition(CommandContext2 context)
    {
      // get graph view adapter
      var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      // Same single-selection rule as CanApplyCrop.
      return graphAdapter.GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() == 1;
    }
    #endregion Crop

    #region conditions

    /// <summary>
    /// Writes each boundary condition from the Conditions parameter into the bounded curve and
    /// returns the values those conditions had before, keyed the same way. If a velocity or
    /// acceleration value is out of range, the earlier changes are undone and only the violated
    /// bound is returned.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetCondition", CommandHandlerType.Default, CommandType.Undoable)]
    [Command("SetCondition", CommandHandlerType.Async, CommandType.Undoable)]
    private ICommandResult SetCondition(
      IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
    {
      var commandResult = new CommandResult();

      // create function model
      var modelFactory = AppStateManager.GetModel<IModelFactory>();

      // Records the value each condition had before it was overwritten; on success it is returned,
      // and on a range failure it is what RestoreConditions writes back.
      IDictionary<ConditionKey, INumber> returnConditions = new Dictionary<ConditionKey, INumber>();

      // load model parameter
      var id = (int)parameters[ParameterName.Id];
      // The caller must supply an IDictionary<ConditionKey, INumber> under Conditions; another
      // type throws InvalidCastException, and a missing Id or Conditions entry throws
      // KeyNotFoundException.
      var newConditions = (IDictionary<ConditionKey, INumber>)parameters[ParameterName.Conditions];

      var functionComponent = modelFactory.GetComponent<BoundedCurveFunction>(id);

      if (functionComponent != null)
      {
        ((IComponent)functionComponent).IsModelUpdateActive = false;
        try
        {
          // Conditions are applied in dictionary order, and the first out-of-range value returns
          // at once. Changes already made to earlier keys are restored to their old values before
          // the result parameters are cleared.
          foreach (var newCondition in newConditions)
          {
            var conditionParam = newCondition.Key;
            // A key is skipped, not changed and not recorded, if the component does not implement
            // the matching interface, if its adjustable flag is false, or if the key has no case
            // here, so it does not appear in the returned dictionary.
            switch (conditionParam)
            {
              case ConditionKey.VelocityStart:
                var velocityStart = functionComponent as IVelocityStartFunction;
                if (velocityStart != null && velocityStart.IsVelocityStartConditionAdjustable)
                {
                  // check if new value is in the range
                  if (newCondition.Value.IsLessOrEqualThan(ConstantLookup.Get2(102)) && newCondition.Value.IsGreaterOrEqualThan(ConstantLookup.Get2(103)))
                  {
                    // The bounds are inclusive: a value equal to ConstantLookup.Get2(102) or
                    // Get2(103) passes. The old value is recorded before the setter runs, so the
                    // record holds the value from before the command.
                    returnConditions.Add(ConditionKey.VelocityStart, velocityStart.VelocityStartCondition);
                    velocityStart.VelocityStartCondition = newCondition.Value;
                  }
                  else
                  {
                    // Example: for {VelocityStart: in range, AccelerationStart: out of range},
                    // VelocityStart is set and its old value is recorded; AccelerationStart then
                    // fails, so RestoreConditions puts the old VelocityStart back before the
                    // result is cleared.
                    RestoreConditions(functionComponent, returnConditions);
                    commandResult.ResultParameters.Clear();
                    // Only the violated upper bound is reported, under Value; ExecutionState is
                    // not set to Completed, and the finally block still turns model updates back
                    // on after this return.
                    commandResult.ResultParameters.Add(ParameterName.Value, ConstantLookup.Get2(102));
                    return commandResult;
                  }
                }

                break;

              case ConditionKey.VelocityEnd:
                var velocityEnd = functionComponent as IVelocityEndFunction;

                if (velocityEnd != null && velocityEnd.IsVelocityEndConditionAdjustable)
                {
                  // check if new value is in the range
                  if (newCondition.Value.IsLessOrEqualThan(ConstantLookup.Get2(102)) && newCondition.Value.IsGreaterOrEqualThan(ConstantLookup.Get2(103)))
                  {
                    // Velocity end uses the same two bounds and the same rollback as velocity
                    // start.
                    returnConditions.Add(ConditionKey.VelocityEnd, velocityEnd.VelocityEndCondition);
                    velocityEnd.VelocityEndCondition = newCondition.Value;
                  }
                  else
                  {
                    RestoreConditions(functionComponent, returnConditions);
                    commandResult.ResultParameters.Clear();
                    commandResult.ResultParameters.Add(ParameterName.Value, ConstantLookup.Get2(102));
                    return commandResult;
                  }
                }

                break;

              case ConditionKey.AccelerationStart:
                var accelerationStart = functionComponent as IAccelerationStartAdjustable;

                if (accelerationStart != null && accelerationStart.IsAccelerationStartConditionAdjustable)
                {
                  // check if new value is in the range
                  if (newCondition.Value.IsLessOrEqualThan(ConstantLookup.Get2(105)) && newCondition.Value.IsGreaterOrEqualThan(ConstantLookup.Get2(106)))
                  {
                    // Acceleration conditions have their own pair of inclusive bounds:
                    // ConstantLookup.Get2(105) above and Get2(106) below.
                    returnConditions.Add(ConditionKey.AccelerationStart, accelerationStart.AccelerationStartCondition);
                    accelerationStart.AccelerationStartCondition = newCondition.Value;
                  }
                  else
                  {
                    RestoreConditions(functionComponent, returnConditions);
                    commandResult.ResultParameters.Clear();
                    // An acceleration failure reports the acceleration upper bound, not the
                    // velocity one.
                    commandResult.ResultParameters.Add(ParameterName.Value, ConstantLookup.Get2(105));
                    return commandResult;
                  }
                }

                break;

              case ConditionKey.AccelerationEnd:
                var accelerationEnd = functionComponent as IAccelerationEndAdjustable;

                if (accelerationEnd != null && accelerationEnd.IsAccelerationEndConditionAdjustable)
                {
                  // check if new value is in the range
                  if (newCondition.Value.IsLessOrEqualThan(ConstantLookup.Get2(105)) && newCondition.Value.IsGreaterOrEqualThan(ConstantLookup.Get2(106)))
                  {
                    returnConditions.Add(ConditionKey.AccelerationEnd, accelerationEnd.AccelerationEndCondition);
                    accelerationEnd.AccelerationEndCondition = newCondition.Value;
                  }
                  else
                  {
                    RestoreConditions(functionComponent, returnConditions);
                    commandResult.ResultParameters.Clear();
                    commandResult.ResultParameters.Add(ParameterName.Value, ConstantLookup.Get2(105));
                    return commandResult;
                  }
                }

                break;

              case ConditionKey.JerkStart:
                var jerkStart = functionComponent as IJerkStartAdjustable;

                if (jerkStart != null && jerkStart.IsJerkStartConditionAdjustable)
                {
                  // Jerk conditions have no range check, so any value is taken when the condition
                  // is adjustable.
                  returnConditions.Add(ConditionKey.JerkStart, jerkStart.JerkStartCondition);
                  jerkStart.JerkStartCondition = newCondition.Value;
                }

                break;

              case ConditionKey.JerkEnd:
                var jerkEnd = functionComponent as IJerkEndAdjustable;

                if (jerkEnd != null && jerkEnd.IsJerkEndConditionAdjustable)
                {
                  returnConditions.Add(ConditionKey.JerkEnd, jerkEnd.JerkEndCondition);
                  jerkEnd.JerkEndCondition = newCondition.Value;
                }

                break;
            }
          }

          // Reached only when every key was applied or skipped, because a range failure has
          // already returned.
          commandResult.ExecutionState = ExecutionState.Completed;

          // set model parameter
          commandResult.ResultParameters.Add(ParameterName.Id, id);
          // The dictionary holds the previous values, not the new ones sent in; if every key was
          // skipped it is empty and the state is still Completed.
          commandResult.ResultParameters.Add(ParameterName.Conditions, returnConditions);
        }
        finally
        {
          ((IComponent)functionComponent).IsModelUpdateActive = true;
        }
      }

      // return result
      return commandResult;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetCondition", CommandHandlerType.FetchCommandQueryEnabled, CommandType.Undoable)]
    private bool CanSetCondition(CommandContext2 context)
    {
      // get graph view adapter
      var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      // Same single-selection rule as the crop commands.
      return graphAdapter.GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() == 1;
    }

    /// <summary>
    /// Writes each recorded value back through the interface that matches its key. The direct casts
    /// cannot fail here, because SetCondition records a key only after the matching as-cast
    /// succeeded. The adjustable flags are not checked again, and an empty dictionary changes
    /// nothing.
    /// </summary>
    private static void RestoreConditions(object functionComponent, IDictionary<ConditionKey, INumber> oldConditions)
    {
      foreach (var oldCondition in oldConditions)
      {
        switch (oldCondition.Key)
        {
          case ConditionKey.VelocityStart:
            ((IVelocityStartFunction)functionComponent).VelocityStartCondition = oldCondition.Value;
            break;
          case ConditionKey.VelocityEnd:
            ((IVelocityEndFunction)functionComponent).VelocityEndCondition = oldCondition.Value;
            break;
          case ConditionKey.AccelerationStart:
            ((IAccelerationStartAdjustable)functionComponent).AccelerationStartCondition = oldCondition.Value;
            break;
          case ConditionKey.AccelerationEnd:
            ((IAccelerationEndAdjustable)functionComponent).AccelerationEndCondition = oldCondition.Value;
            break;
          case ConditionKey.JerkStart:
            ((IJerkStartAdjustable)functionComponent).JerkStartCondition = oldCondition.Value;
            break;
          case ConditionKey.JerkEnd:
            ((IJerkEndAdjustable)functionComponent).JerkEndCondition = oldCondition.Value;
            break;
        }
      }
    }
    #endregion

    #region Body

    /// <summary>
    /// Looks up any component by Id. For a fifth-order polynomial function that is not a straight
    /// line, it returns the current values of the coefficients named by the input keys, together
    /// with the Id, under ValueByteArray.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetComponentParameter", CommandHandlerType.Default, CommandType.Undoable)]
    [Command("SetComponentParameter", CommandHandlerType.Async, CommandType.Undoable)]
    private ICommandResult SetComponentParameter(
      IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
    {
      var commandResult = new CommandResult();

      // create function model
      var modelFactory = AppStateManager.GetModel<IModelFactory>();

      IDictionary<ComponentParameterKey, INumber> returnConditions = new Dictionary<ComponentParameterKey, INumber>();

      // load model parameter
      var id = (int)parameters[ParameterName.Id];
      // The coefficient dictionary is read from the ValueByteArray entry and must be an
      // IDictionary<ComponentParameterKey, INumber>, or the cast throws.
      var newConditions = (IDictionary<ComponentParameterKey, INumber>)parameters[ParameterName.ValueByteArray];

      var functionComponent = modelFactory.GetComponent<IComponent>(id);
   
      if(functionComponent != null)
      {
        functionComponent.IsModelUpdateActive = false;
        try
        {
          // The pattern variable is bound only when the component implements IPolynomial5Function
          // and not IStraightLineFunction; any other component skips the loop and completes with
          // an empty dictionary.
          if (!(functionComponent is IStraightLineFunction) && functionComponent is IPolynomial5Function polynomial5Coeff)
          {
            foreach (var newCondition in newConditions)
            {
              var conditionParam = newCondition.Key;

              // Example: input keys {C0, C3} give {C0: current C0, C3: current C3}; keys outside
              // C0 to C5 add nothing.
              switch (conditionParam)
              {
                case ComponentParameterKey.C0:
                  returnConditions.Add(ComponentParameterKey.C0, polynomial5Coeff.C0);
                  break;
                case ComponentParameterKey.C1:
                  returnConditions.Add(ComponentParameterKey.C1, polynomial5Coeff.C1);
                  break;
                case ComponentParameterKey.C2:
                  returnConditions.Add(ComponentParameterKey.C2, polynomial5Coeff.C2);
                  break;
                case ComponentParameterKey.C3:
                  returnConditions.Add(ComponentParameterKey.C3, polynomial5Coeff.C3);
                  break;
                case ComponentParameterKey.C4:
                  returnConditions.Add(ComponentParameterKey.C4, polynomial5Coeff.C4);
                  break;
                case ComponentParameterKey.C5:
                  returnConditions.Add(ComponentParameterKey.C5, polynomial5Coeff.C5);
                  break;
              }
            }
          }

          commandResult.ExecutionState = ExecutionState.Completed;

          // set model parameter
          commandResult.ResultParameters.Add(ParameterName.Id, id);
          commandResult.ResultParameters.Add(ParameterName.ValueByteArray, returnConditions);
        }
        finally
        {
          // Runs even if a coefficient getter throws, so the component is not left with model
          // updates switched off.
          functionComponent.IsModelUpdateActive = true;
        }
      }
      // return result
      return commandResult;
    }

    /// <summary>
    /// Query CanSetComponentParameter from action in GraphPresenter.
    /// Query function to test whether the corresponding command can currently be executed.
    /// </summary>
    /// <returns>Whether command can be executed.</returns>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SetComponentParameter", CommandHandlerType.FetchCommandQueryEnabled, CommandType.Undoable)]
    private bool CanSetComponentParameter(CommandContext2 context)
    {
      // get graph view adapter
      var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      // Same single-selection rule as the other graph commands.
      return graphAdapter.GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() == 1;
    }

    #endregion

    #region Transaction Commands

    /// <summary>
    /// Command 'SelectAll'.
    /// </summary>
    /// <param name="view">The caller view.</param>
    /// <param name="parameters">The parameter dictionary.</param>
    /// <param name="context">The command context.</param>
    /// <returns>The command execution result.</returns>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SelectAllGraphicalObject", CommandHandlerType.Default, CommandType.Default)]
    private ICommandResult SelectAllGraphicalObject(
      IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
    {
      // Clears the selection of one top-level track and of all segments, then adds selection
      // states to every component adapter, based on SelectExtra. Always completes; this command is
      // not declared undoable.
      var commandResult = new CommandResult();

      // create facade objects
      var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      // load model parameter
      bool selectExtra = Convert.ToBoolean(parameters[ParameterName.SelectExtra], CultureInfo.InvariantCulture);

      // The view may be any IView; only an IParentGraphView has its control points refreshed at
      // the end.
      var graphView = view as IParentGraphView;

      // Only the first track adapter that is not an ISubTrackAdapter is deselected; other
      // top-level tracks and all sub-tracks keep their state.
      var trackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault(t => t is not ISubTrackAdapter);
      if (trackAdapter is not null)
      {
        (trackAdapter as TappetAdapter).IsSelected = false;
      }

      foreach (var segmentAdapter in graphAdapter.AllSegmentAdapters)
      {
        (segmentAdapter as SegmentAdapter).IsSelected = false;
      }

      // The loop's declared type ComponentAdapter casts each returned IComponentAdapter, so every
      // element must be a ComponentAdapter.
      foreach (ComponentAdapter graphicalObjectAdapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
      {
        // Example: with SelectExtra true, a curve adapter gains Profile, Envelope,
        // VelocityEnvelope and Extra and loses Condition. A non-curve adapter, or any adapter when
        // SelectExtra is false, only gains Condition, and flags it already had stay set.
        if (graphicalObjectAdapter is CurveAdapter && selectExtra)
        {
          // select extra stuff
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Include(
            graphicalObjectAdapter.IsSelected, SelectionState.Profile);
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Include(
            graphicalObjectAdapter.IsSelected, SelectionState.Envelope);
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Include(
            graphicalObjectAdapter.IsSelected, SelectionState.VelocityEnvelope);
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Include(
            graphicalObjectAdapter.IsSelected, SelectionState.Extra);
          // The Exclude runs after the Includes, so Condition is cleared even if an earlier
          // select-all without SelectExtra had set it.
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Exclude(
            graphicalObjectAdapter.IsSelected, SelectionState.Condition);
        }
        else
        {
          // select always position stuff
          graphicalObjectAdapter.IsSelected = SelectionStateHelper.Include(
            graphicalObjectAdapter.IsSelected, SelectionState.Condition);
        }
      }

      if (graphView is not null)
      {
        // Runs after all selection flags are final, so the refreshed control points match the new
        // selection.
        graphView.RefreshControlPoints();
      }

      commandResult.ExecutionState = ExecutionState.Completed;

      // return
      return commandResult;
    }

    /// <summary>
    /// Query CanSelectAll from action in GraphPresenter.
    /// Query function to test whether the corresponding command can currently be executed.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("SelectAllGraphicalObject", CommandHandlerType.FetchCommandQueryEnabled, CommandType.Default)]
    private bool CanSelectAllGraphicalObject(CommandContext2 context)
    {

      // Enabled whenever at least one CurveAdapter exists, whatever is currently selected; with no
      // curves the command is disabled.
      GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

      int functionAdpCount = graphAdapter.GetGraphicalObjectAdapterCount<CurveAdapter>();
      int selectedFunctionAdpCount = graphAdapter.GetSelectedGraphicalObjectAdapterCount<CurveAdapter>();

      if (functionAdpCount > 0)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion

    #endregion Methods
  }
}
