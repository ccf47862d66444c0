/*
 * Command handlers for the parent graph presenter. Update handlers decide whether a command is
 * enabled, and user or drop handlers apply the change and return a CommandResult. The export
 * handler samples every graph object over the measure range and writes its points to a timestamped
 * text file. The lambda and margin-lock handlers change model components and put the previous
 * value in the result parameters. All handlers read shared state through AppStateManager and
 * PresenterSession. The define keeps the SuppressMessage attributes below, because that attribute
 * is conditional on CODE_ANALYSIS.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;



namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {




        /// <summary>
        /// Determines whether the selected graphical object can be removed.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("RemoveGraphicalObject", CommandHandlerType.Update)]
        private bool CanRemoveGraphicalObject(CommandContext2 context)
        {
            // When no graph adapter is available the null check makes the command report disabled
            // instead of throwing.
            IGraphAdapter graphadAdapter1 = AppStateManager.GetAdapter<IGraphAdapter>();
            // Removal needs an unlocked segment and at least two curves, so with a single curve
            // the command stays disabled.
            if (graphadAdapter1 != null && !graphadAdapter1.IsSegmentLocked &&
                graphadAdapter1.GetGraphicalObjectAdapterCount<CurveAdapter>() > 1)
            {
                // The adapter is fetched again here. Only curves selected with
                // SelectionState.Locked are counted, and one such curve is enough to enable
                // removal.
                return
                    (AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<
                                                                            CurveAdapter>(
                        SelectionState.Locked) > 0);
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Exports the map graphic.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult ExportGraphPointsToFile(IView view, Dictionary<ParameterName, object> parameters, CommandContext eventParameterSet)
        {
            // Predefine return value.
            var commandResult = new CommandResult();
            // The dialog service is only used at the end, to report the path of the written file.
            IDialogService dialogService = PresenterSession.GetService<IDialogService>();
            Contracts.Math.INumberSet numberSet = (Contracts.Math.INumberSet)PresenterSession.NumberSet;
            // Get parameters.
            int parameterValue = int.Parse((string)parameters[ParameterName.ExportCounter], CultureInfo.InvariantCulture);
            // The ExportCounter parameter above arrives as a string and is parsed with the
            // invariant culture, so a non-numeric value throws FormatException. This flag adds the
            // position Y column. The X column is written in every case.
            bool parameterValue1 = (bool)parameters[ParameterName.ExportPosition];
            // Each of these three flags both fetches its series and adds its column, so fetching
            // and writing stay paired.
            bool parameterValue2 = (bool)parameters[ParameterName.ExportSpeed];
            bool parameterValue3 = (bool)parameters[ParameterName.ExportAcceleration];
            bool parameterValue4 = (bool)parameters[ParameterName.ExportJerk];

            // build filename with current date and time
            string filename = string.Empty;
            // The Logs folder sits next to the entry executable, and the separator is a hard-coded
            // backslash.
            filename = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            filename += "\\Logs\\";
            if (!Directory.Exists(filename))
            {
                // The folder is created on first use so that opening the file cannot fail on a
                // missing directory.
                Directory.CreateDirectory(filename);
            }

            // The timestamp has one-second resolution. The "T" is then swapped for an underscore,
            // giving Export_Map_yyyy-MM-dd_HH-mm-ss.txt.
            string fileNameDate = DateTime.Now.ToString("yyyy-MM-ddTHH-mm-ss", DateTimeFormatInfo.InvariantInfo);
            fileNameDate = fileNameDate.Replace("T", "_");
            filename = filename + "Export_Map_" + fileNameDate + ".txt";

            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();

            if (File.Exists(filename))
            {
                // Two exports in the same second produce the same name. The older file is removed
                // first, and FileMode.Create would truncate it anyway.
                File.Delete(filename);
            }
            var sr = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            // The objects are materialized into a list so they can be read by index in the loop
            // below.
            var contr = graphAdapter.GetGraphicalObjectAdapters<GraphicalObjectAdapter2>().ToList();
            // These series are declared outside the loop. Speed, acceleration and jerk stay null
            // unless their flag is set, and each curve overwrites the previous curve's series.
            IReadOnlyCollection<IPoint> po = null;
            IReadOnlyCollection<IPoint> vel = null;
            IReadOnlyCollection<IPoint> acc = null;
            IReadOnlyCollection<IPoint> jerk = null;
            // The span of the first applied measure system, RangeMin to RangeMax, is the common
            // range over which every object is sampled.
            IMeasureSystemAdapter ms = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(0);
            INumber initPos = ms.RangeMin;
            // incPos is the whole span. It is divided into steps per object below.
            INumber incPos = ms.RangeMax.Sub(initPos);
            string readFileLine = string.Empty;
            double valPos = 0.0;
            double valVel = 0.0;
            double valAcc = 0.0;
            double valJerk = 0.0;
            for (int controlNum = 0; controlNum < contr.Count; controlNum++)
            {
                double XPositionGraphicalObject = contr[controlNum].Position.X.ToDouble();
                double XPositioningEndGraphicalObject = contr[controlNum].EndPosition.X.ToDouble();
                double XPositionCurrentValue = initPos.ToDouble();
                // The step is span/(count-1), so the samples include both range ends. For example,
                // a range of 0 to 10 with count 11 gives step 1 and samples 0,1,…,10.
                double incPosValue = incPos.Div(numberSet.CreateNumber((parameterValue - 1))).ToDouble();
                // This counts how many sample positions fall inside this object's X interval, and
                // that count is how many points are requested below.
                int firstPointGraphicalObjectToExport = 0;
                // Sampling starts at RangeMin for each object. For example, with step 1 and an
                // object from 2.5 to 5.5, the samples 3, 4 and 5 are counted (3). After that the
                // position reaches 6, exceeds the end and breaks.
                for (int cntExport = 0; cntExport < parameterValue; cntExport++)
                {
                    // Check the start position.
                    if (XPositionGraphicalObject <= XPositionCurrentValue && XPositionCurrentValue <= XPositioningEndGraphicalObject)
                    {
                        // Increment the number of export points.
                        firstPointGraphicalObjectToExport++;
                    }
                    // Increment the current position.
                    XPositionCurrentValue += incPosValue;
                    // Check the end position.
                    if (XPositionCurrentValue > XPositioningEndGraphicalObject)
                    {
                        // Positions beyond the object's end can never be counted again, so the
                        // loop stops early.
                        break;
                    }
                }
                readFileLine = string.Empty;
                // The position series is always fetched because it supplies the X column. The
                // first argument picks the series: 0 with position, 1 with speed, 4 with
                // acceleration and 5 with jerk.
                po = contr[controlNum].GetInternalPointsForExport(0, firstPointGraphicalObjectToExport);
                if (parameterValue2)
                {
                    vel = contr[controlNum].GetInternalPointsForExport(1, firstPointGraphicalObjectToExport);
                }
                if (parameterValue3)
                {
                    acc = contr[controlNum].GetInternalPointsForExport(4, firstPointGraphicalObjectToExport);
                }
                if (parameterValue4)
                {
                    jerk = contr[controlNum].GetInternalPointsForExport(5, firstPointGraphicalObjectToExport);
                }
                // The row count comes from the position series. The other series are read at the
                // same index, so they need at least as many points.
                for (int pointNumber = 0; pointNumber < po.Count; pointNumber++)
                {
                    // The first column is the X of the position point. valPos is then reused for
                    // its Y.
                    valPos = po.ElementAt(pointNumber).X.ToDouble();
                    // Values are formatted with the current culture, so the decimal separator in
                    // the file follows the user's locale. The layout comes from the Messages
                    // resource strings.
                    readFileLine = string.Format(CultureInfo.CurrentCulture, Messages.ExportMapString, valPos);
                    if (parameterValue1)
                    {
                        valPos = po.ElementAt(pointNumber).Y.ToDouble();
                        readFileLine += string.Format(CultureInfo.CurrentCulture, Messages.ExportMapValueString, valPos);
                    }
                    if (parameterValue2)
                    {
                        valVel = vel.ElementAt(pointNumber).Y.ToDouble();
                        readFileLine += string.Format(CultureInfo.CurrentCulture, Messages.ExportMapValueString, valVel);
                    }
                    if (parameterValue3)
                    {
                        valAcc = acc.ElementAt(pointNumber).Y.ToDouble();
                        readFileLine += string.Format(CultureInfo.CurrentCulture, Messages.ExportMapValueString, valAcc);
                    }
                    if (parameterValue4)
                    {
                        valJerk = jerk.ElementAt(pointNumber).Y.ToDouble();
                        readFileLine += string.Format(CultureInfo.CurrentCulture, Messages.ExportMapValueString, valJerk);
                    }
                    // Each assembled row is wrapped by the ExportMapLine format before it is
                    // written.
                    sr.WriteLine(Messages.ExportMapLine, readFileLine);
                }
            }
            // Closing flushes the buffered rows to disk before the message shows the file name.
            sr.Close();
            dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view,
                String.Format(CultureInfo.CurrentCulture,
                        Resource.ResourceString14, filename), MessageType.Information);
            // When the method gets this far the result is always Success. A parse failure or I/O
            // failure throws before this line.
            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }




        /// <summary>
        /// Always reports the command as enabled.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool IsAlwaysEnabled(CommandContext2 context)
        {
            // This handler has no Command attribute, so it only acts when it is bound elsewhere.
            return true;
        }




        /// <summary>
        /// Set lambda parameter.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("SetLambdaParameter", CommandHandlerType.User, CommandType.Value)]
        [Command("SetLambdaParameter", CommandHandlerType.Drop, CommandType.Value)]
        private ICommandResult ApplyLambdaParameter(IView view, Dictionary<ParameterName, object> parameters, CommandContext eventParameterSet)
        {
            // Predefine return value.
            var commandResult = new CommandResult();
            // The model factory resolves the lambda component from the id passed in the
            // parameters.
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            Contracts.Math.INumberSet numberSet = (Contracts.Math.INumberSet)PresenterSession.NumberSet;
            // Get parameters.
            int parameterValue = (int)parameters[ParameterName.ComponentId];
            // The value is passed through ToString and parsed with the current culture, so it
            // works with any boxed type whose text parses in the user's locale.
            Contracts.Math.INumber parameterValue1 = numberSet.CreateNumber(parameters[ParameterName.ComponentValue].ToString(), CultureInfo.CurrentCulture);
            // Get model and set value.
            ILambdaFunction amplitudeFilterComponent = modelFactory.GetComponent<ILambdaFunction>(parameterValue);
            // For an unknown id the result is returned without setting Success or adding any
            // parameters.
            if (amplitudeFilterComponent != null)
            {
                Contracts.Math.INumber tmp = null;
                // The previous lambda is captured before the change and returned as
                // ComponentValue, so the caller receives the old value and not the new one.
                tmp = amplitudeFilterComponent.Lambda;
                // The value is clamped to the configured range, with each bound inclusive. For
                // example, with a maximum of 10, both 10 and 12 store a number created from the
                // maximum setting.
                if (parameterValue1.IsGreaterOrEqualThan(AppSettingsStore.AppSettingsMaxLambdaValue))
                {
                    amplitudeFilterComponent.Lambda = numberSet.CreateNumber(AppSettingsStore.AppSettingsMaxLambdaValue);
                }
                else if (parameterValue1.IsLessOrEqualThan(AppSettingsStore.AppSettingsMinLambdaValue))
                {
                    // The lower bound mirrors the upper one. Values at or below the minimum are
                    // replaced by the minimum setting.
                    amplitudeFilterComponent.Lambda = numberSet.CreateNumber(AppSettingsStore.AppSettingsMinLambdaValue);
                }
                else
                {
                    // Only values strictly between the bounds are stored as given.
                    amplitudeFilterComponent.Lambda = parameterValue1;
                }
                // Confirm.
                commandResult.ExecutionState = ExecutionState.Success;
                commandResult.ResultParameters.Add(ParameterName.ComponentId, parameterValue);
                // The id travels with the old value so the result identifies which component it
                // belongs to.
                commandResult.ResultParameters.Add(ParameterName.ComponentValue, tmp);
            }
            return commandResult;
        }




        /// <summary>
        /// Determines whether [is set lambda parameter enable] [the specified view].
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("SetLambdaParameter", CommandHandlerType.Update, CommandType.Value)]
        private bool CanSetLambdaParameter(CommandContext2 context)
        {
            IGraphAdapter graph = AppStateManager.GetAdapter<IGraphAdapter>();
            // The adapter is cast to the concrete GraphAdapter. The command is enabled only when
            // exactly one lambda adapter is selected, and zero or several selections disable it.
            if (((GraphAdapter)graph).GetSelectedGraphicalObjectAdapterCount<ILambdaAdapter>() == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// Sets the segment margin lock.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("SetSegmentMarginLock", CommandHandlerType.User, CommandType.Value)]
        [Command("SetSegmentMarginLock", CommandHandlerType.Drop, CommandType.Value)]
        private ICommandResult ApplySegmentMarginLock(IView view, Dictionary<ParameterName, object> parameters, CommandContext eventParameterSet)
        {
            // Predefine return value.
            var commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // Get parameters.
            int parameterValue = (int)parameters[ParameterName.ComponentId];
            // The vector index is unboxed directly as byte, so the caller must box a byte. A boxed
            // int here would throw InvalidCastException.
            byte parameterValue1 = (byte)parameters[ParameterName.VectorIndex];
            // PointType chooses the side. Start links this segment to its left neighbour, and any
            // other kind links it to its right neighbour.
            ConditionKind parameterValue2 = (ConditionKind)parameters[ParameterName.PointType];
            bool parameterValue3 = (bool)parameters[ParameterName.MarginLocked];
            // Get back the valued.
            bool lockedValue = false;
            // Get model.
            ISegment segComponent = modelFactory.GetSegmentByComponentId(parameterValue);
            // When the component has no segment the result carries no Success state and no
            // parameters.
            if (segComponent != null)
            {
                // Get back the value.
                lockedValue = segComponent.IsMarginValueSettingSynchronized(parameterValue2, parameterValue1);
                // Check lock direction.
                if (parameterValue2 == ConditionKind.Start)
                {
                    // Lock one and two.
                    if (segComponent.LeftSegment != null)
                    {
                        segComponent.SetMarginValueSettingSynchronized(MarginKind.Start, parameterValue1, parameterValue3);
                        segComponent.LeftSegment.SetMarginValueSettingSynchronized(MarginKind.End, parameterValue1, parameterValue3);
                    }
                    else
                    {
                        // A segment with no left neighbour has nothing to synchronize with, so its
                        // Start flag is forced to false whatever was requested.
                        segComponent.SetMarginValueSettingSynchronized(MarginKind.Start, parameterValue1, false);
                    }
                }
                else
                {
                    if (segComponent.RightSegment != null)
                    {
                        // Lock one and two.
                        segComponent.SetMarginValueSettingSynchronized(MarginKind.End, parameterValue1, parameterValue3);
                        // The End margin is paired with the right neighbour's Start margin,
                        // mirroring the Start case.
                        segComponent.RightSegment.SetMarginValueSettingSynchronized(MarginKind.Start, parameterValue1, parameterValue3);
                    }
                    else
                    {
                        // With no right neighbour the End flag is likewise forced to false.
                        segComponent.SetMarginValueSettingSynchronized(MarginKind.End, parameterValue1, false);
                    }
                }
                // Confirm.
                commandResult.ExecutionState = ExecutionState.Success;
                // Every input is echoed back in the result alongside the old lock state.
                commandResult.ResultParameters.Add(ParameterName.ComponentId, parameterValue);
                commandResult.ResultParameters.Add(ParameterName.VectorIndex, parameterValue1);
                commandResult.ResultParameters.Add(ParameterName.PointType, parameterValue2);
                commandResult.ResultParameters.Add(ParameterName.MarginLocked, lockedValue);
            }
            return commandResult;
        }




        /// <summary>
        /// Determines whether [is margin lock enable].
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("SetSegmentMarginLock", CommandHandlerType.Update, CommandType.Value)]
        private bool CanSetSegmentMarginLock(CommandContext2 context)
        {
            // Margin locking is always offered. The user handler itself deals with segments that
            // are missing or have no neighbour.
            return true;
        }
    }
}
