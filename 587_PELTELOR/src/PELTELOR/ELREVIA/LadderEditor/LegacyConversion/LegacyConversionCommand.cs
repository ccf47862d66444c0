/*
 * Converts legacy ladder objects to the new ladder format, taking them from the navigator
 * selection or from the editor in front. Candidates are filtered through
 * LegacyConversionService.CanConvert and passed as "<projectHandle>@<objectGuid>" batch arguments,
 * which ExecuteBatch parses back into Locus values. Before converting, it closes open editor views
 * of each object and of the sub-objects of property objects. Objects without an open editor are
 * converted first, then still-open editors get time to close, then the rest are converted.
 * Failures are collected per object rather than thrown, closed editors are reopened, and one
 * summary message is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PropertyObject;
using Environment = System.Environment;
using Application = System.Windows.Forms.Application;

namespace PELTELOR.ELREVIA.LadderEditor.LegacyConversion
{
    [TypeGuid("{39487D94-5276-477D-9866-FC22DAB08063}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_convert_to_new_ladder.htm")]
    public sealed class LegacyConversionCommand
        : IStandardCommand2
    {
        #region IStandardCommand2 Members

        public Guid Category => LadderCommandCategory.TypeGuid;

        public string Name => Resource.CommandName_LegacyConversion;

        public string Description => this.Name;

        public string ToolTipText => this.Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => this.SmallIcon;

        /// <summary>
        /// Always enabled; IsVisible hides the command when nothing is convertible.
        /// </summary>
        public bool Enabled => true;

        public void AddedToUI()
        { }

        public string[] CreateBatchArguments()
            => this.CreateBatchArguments(false);
        /// <summary>
        /// Each argument is written as "handle@guid", the exact shape PrepareConversion splits on
        /// '@'.
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu)
            => EnumerateConvertibleObjects(bInvokedByContextMenu).Select(
                i => $"{i.ProjectHandle}@{i.ObjectGuid}").ToArray();

        public void ExecuteBatch(string[] arguments)
        {
            // Parsing is materialized before any editor is closed, so one malformed argument
            // aborts the batch with nothing changed.
            var preparedArguments = PrepareConversion(arguments);
            var editors = new List<Locus>();
            var pouEditors = new List<Locus>();
            var editorsToWaitFor = new List<Locus>();
            Tuple<Locus, string, Exception>[] firstErrorResults;
            Tuple<Locus, string, Exception>[] errorResults;
            foreach (var argument in preparedArguments)
            {
                // Objects whose editors were just closed go to a second pass so their views have
                // time to go away; the rest can be converted at once.
                if (CloseEditors(argument))
                {
                    editors.Add(argument);
                    editorsToWaitFor.Add(argument);
                }
                else
                    pouEditors.Add(argument);
                var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(argument.ProjectHandle, argument.ObjectGuid);
                // For property objects, sub-object editors are closed and later reopened too, but
                // the sub-objects are not converted on their own.
                if (typeof(IPropertyObject).IsAssignableFrom(objStub.ObjectType))
                {
                    foreach (var guid in objStub.SubObjectGuids)
                    {
                        var por = new Locus(argument.ProjectHandle, guid);
                        if (CloseEditors(por))
                            editorsToWaitFor.Add(por);
                    }
                }
            }
            // The first pass covers objects that had no open editor, which also gives closed views
            // time to disappear.
            var errorFreeResults = this.ProcessConverion(pouEditors.ToArray());
            this.GiveEditorsMoreTimeToBeClosed(editorsToWaitFor);
            firstErrorResults = this.ProcessConverion(editors.ToArray());
            errorResults = errorFreeResults.Concat(firstErrorResults).ToArray();
            // Every closed editor is reopened, including sub-object editors, whether or not its
            // conversion failed.
            foreach (var editor in editorsToWaitFor)
                OpenEditor(editor);
            this.DisplayResultMessage(errorResults);
        }

        private Locus[] PrepareConversion(string[] arguments)
            => arguments.Select(argument =>
            {
                try
                {
                    var separate = argument.Split('@');
                    // A missing '@', a bad integer or a bad GUID all land in the catch below and
                    // become one BatchWrongArgumentTypeException at argument index 0. Text after a
                    // second '@' is ignored.
                    int projectHandle = int.Parse(separate[0]);
                    Guid objectGuid = Guid.Parse(separate[1]);
                    return new Locus(projectHandle, objectGuid);
                }
                catch
                {
                    throw new BatchWrongArgumentTypeException(
                        this.BatchCommand, 0,
                        "<projectHandle>@<objectGuid>");
                }
            }).ToArray();

        private Tuple<Locus, string, Exception>[] ProcessConverion(Locus[] objectsToConvert)
        {
            // Each pass gets its own progress operation, sized to the number of objects, and
            // ConvertSingleObject reports one step per object. Since that method catches its own
            // exceptions, Finish is always reached.
            var progressCallback = APEnvironment.Engine.StartLengthyOperation();
            progressCallback.NextTask(String.Empty, objectsToConvert.Length, String.Empty);
            var result = objectsToConvert.
                Select(locus => ConvertSingleObject(locus, progressCallback)).ToArray();
            progressCallback.Finish();
            return result;
        }

        private void GiveEditorsMoreTimeToBeClosed(List<Locus> editorsToWaitFor)
        {
            // Views still present get a second close, then the UI message loop is pumped for 200
            // ms. With three lingering editors this waits about 600 ms in total.
            foreach (var editor in editorsToWaitFor)
                if (APEnvironment.Engine.Frame.GetEditorViews(editor.ProjectHandle, editor.ObjectGuid).Any())
                {
                    CloseEditors(editor);
                    TimeSpan span = new TimeSpan(0, 0, 0, 0, 200);
                    DateTime t = DateTime.UtcNow;
                    while (DateTime.UtcNow - t < span)
                        Application.DoEvents();
                }
        }

        private void DisplayResultMessage(Tuple<Locus, string, Exception>[] conversionResult)
        {
            // Example: 5 objects with 2 failures give an error message with 2, 5, the two failed
            // names on separate lines, and only the first exception's message.
            var errorCount = conversionResult.Count(cr => cr.Item3 != null);
            var totalObjects = conversionResult.Length;
            var firstEx = conversionResult.FirstOrDefault(cr => cr.Item3 != null)?.Item3;
            var objectNames = conversionResult.Where(cr => cr.Item3 != null).Select(cr => cr.Item2);
            if (errorCount == 0)
            {
                var resultMsg = String.Format(Resource.LegacyConversion_Success, totalObjects);
                APEnvironment.MessageService.Information(resultMsg, "LegacyConversion_Success");
            }
            else
                {
                var resultMsg = String.Format(Resource.LegacyConversion_Error, errorCount, totalObjects,
                String.Join(Environment.NewLine, objectNames), firstEx?.Message);
                APEnvironment.MessageService.Error(resultMsg, "LegacyConversion_Error");
            }
        }

        private static Tuple<Locus, string, Exception> ConvertSingleObject(Locus locus, IProgressCallback progressCallback)
        {
            // Stays empty if GetFullName itself throws, so the error list then shows a blank name.
            var objectName = "";
            try
            {
                objectName = APEnvironment.ObjectMgr.GetFullName(locus.ProjectHandle, locus.ObjectGuid);
                progressCallback.TaskProgress(objectName);
                var converted = APEnvironment.LegacyConversionService.Convert(locus.ProjectHandle, locus.ObjectGuid);
                // Each converted object is replaced in place by its normalized form. The path
                // translation and target IDs from Normalize are discarded.
                for (int i = 0; i < converted.Length; ++i)
                {
                    Dictionary<ILadderPath, ILadderPath> pathTranslation;
                    int[] comTargetIDs;
                    converted[i] = APEnvironment.NormalizationService.Normalize(converted[i], out comTargetIDs, out pathTranslation);
                }
                // Inject is reached only after Convert and every Normalize call have succeeded for
                // this object.
                APEnvironment.LegacyConversionService.Inject(locus.ProjectHandle, locus.ObjectGuid, converted);
                return Tuple.Create(locus, objectName, (Exception)null);
            }
            catch (Exception ex)
            {
                // Any exception becomes the tuple's third item, which DisplayResultMessage counts
                // as a failure.
                return Tuple.Create(locus, objectName, ex);
            }
        }

        private static Boolean CloseEditors(Locus locus)
        {
            // The return value tells ExecuteBatch whether this object needs the delayed second
            // pass and a reopen.
            var views = APEnvironment.Engine.Frame.GetEditorViews(locus.ProjectHandle, locus.ObjectGuid);
            foreach (var view in views)
                APEnvironment.Engine.Frame.CloseView(view);
            return views.Any();
        }

        private static void OpenEditor(Locus locus)
        {
            var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(locus.ProjectHandle, locus.ObjectGuid);
            APEnvironment.Engine.Frame.OpenEditorView(objStub, Guid.Empty, null);
        }

        /// <summary>
        /// Command path used for batch invocation and reported in argument errors.
        /// </summary>
        public string[] BatchCommand { get; } = new[] { "ladder", "legacyconversion" };

        #endregion

        #region IStandardCommand2 Members

        public Boolean IsVisible(Boolean bContextMenu)
        {
            // Visible only when at least one object from the same source as CreateBatchArguments
            // passes CanConvert.
            var g = EnumerateConvertibleObjects(bContextMenu).Any();
            return g;
        }

        public void RemovedFromUI()
        {}

        #endregion

        private static IEnumerable<Locus> EnumerateConvertibleObjects(Boolean contextMenu)
        {
            // In a context menu, the source is the selected nodes of the active view if it is a
            // navigator. Otherwise it is the editor in front, or nothing when there is none.
            var locuses = contextMenu
                ? (APEnvironment.Engine.Frame.ActiveView as INavigatorControl)?.SelectedSVNodes?.Select(
                      svNode => new Locus(svNode.ProjectHandle, svNode.ObjectGuid))
                  ?? Enumerable.Empty<Locus>()
                : APEnvironment.Engine.Frame.EditorViewInFront != null
                  ? new[] {
                      new Locus(APEnvironment.Engine.Frame.EditorViewInFront.Editor.ProjectHandle,
                          APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid)
                  }
                : Enumerable.Empty<Locus>();
            // Lazy sequence: CanConvert runs each time the result is enumerated.
            return locuses.Where(locus => APEnvironment.LegacyConversionService.CanConvert(locus.ProjectHandle, locus.ObjectGuid));
        }
    }
}
