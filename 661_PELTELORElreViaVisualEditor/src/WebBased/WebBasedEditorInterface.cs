/*
 * Forwards editor changes to a browser-hosted editor by building JavaScript calls on
 * VisuEdAccessItf and running them through the parent editor's browser. Each internal method
 * creates the matching private async task and passes it to TaskHandling. AddElementToGroup,
 * RemoveElementFromGroup and UpdateElement use WaitAsyncTask; the other methods use CallAsyncTask.
 * WebBasedUtilities encodes element ids, flags and point data as script literals, and the script
 * results are discarded.
 */
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualElem;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    internal class WebBasedEditorInterface
    {
        /// <summary>
        /// GetBrowser is called on the parent anew for every script, so the browser must exist
        /// whenever a method here runs.
        /// </summary>
        public WebBasedEditor Parent { get; }

        public WebBasedEditorInterface(WebBasedEditor parent)
        {
            Parent = parent;
        }

        internal void RemoveElement(IVisualElem elem)
        {
            TaskHandling.CallAsyncTask(RemoveElementAsync(elem));
        }

        internal void SetMouseDragInformation(int flags)
        {
            TaskHandling.CallAsyncTask(SetMouseDragInformationAsync(flags));
        }

        internal void AddElementToGroup(IVisualElem elemChild, IVisualElem elemGroup)
        {
            TaskHandling.WaitAsyncTask(AddElementToGroupAsync(elemChild, elemGroup));
        }

        internal void RemoveElementFromGroup(IVisualElem elemChild, IVisualElem elemGroup)
        {
            TaskHandling.WaitAsyncTask(RemoveElementFromGroupAsync(elemChild, elemGroup));
        }

        internal void UpdateGroupScale(IVisualElem elem, ScaledElementProperties prop, TransformationHelper transfer)
        {
            TaskHandling.CallAsyncTask(UpdateGroupScaleAsync(elem, prop, transfer));
        }

        internal void UpdateElement(IVisualElem elem)
        {
            TaskHandling.WaitAsyncTask(UpdateElementAsync(elem));
        }

        internal void MoveElement(IVisualElem elem, int offsetX, int offsetY)
        {
            TaskHandling.CallAsyncTask(MoveElementAsync(elem, offsetX, offsetY));
        }

        internal void SnapLinesRender(List<ISnapLine> lines, Color colFirst, Color colSecond, SnapLineDrawType type)
        {
            TaskHandling.CallAsyncTask(SnapLinesRenderAsync(lines, colFirst, colSecond, type));
        }

        internal void SnapLinesRemove()
        {
            TaskHandling.CallAsyncTask(SnapLinesRemoveAsync());
        }

        internal void RemoveAllSelections()
        {
            TaskHandling.CallAsyncTask(RemoveAllSelectionsAsync());
        }

        internal void PaintElementSelection(IVisualElem elem)
        {
            TaskHandling.CallAsyncTask(PaintElementSelectionAsync(elem));
        }

        private async Task UpdateGroupScaleAsync(IVisualElem elem, ScaledElementProperties prop, TransformationHelper transfer)
        {
            // The null check is only a debug assertion. In release builds, a missing browser
            // causes a NullReferenceException at ExecuteScriptAsync.
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            // Invariant culture keeps the decimal point a dot. Under a German culture, 1.5 would
            // be written 1,5 and split into two JavaScript arguments.
            var vertFactor = transfer.VerticalScaleFactor.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var horzFactor = transfer.HorizontalScaleFactor.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var advElem = (IVisualElem25)elem;
            // A clipped group with id path [1,3], anchored at its center and scaled 1.5 vertically
            // and 0.5 horizontally, gives updateGroupScale([1,3], 12,  1.5, 0.5);.
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.updateGroupScale({WebBasedUtilities.GetIdArrayAsJSString(elem)}, {WebBasedUtilities.GetScalingFlags(advElem, prop)},  {vertFactor}, {horzFactor});");
        }

        private async Task UpdateElementAsync(IVisualElem elem)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            var advElem = elem as IVisualElem25;
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.updateElement({WebBasedUtilities.GetIdArrayAsJSString(elem)}, {WebBasedUtilities.GetSelectionFlags(advElem)});");
        }
        private async Task AddElementToGroupAsync(IVisualElem elemChild, IVisualElem elemGroup)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            IVisualElem25 elem = (IVisualElem25)elemChild;
            // Passes the child's id path, then the group's id path, then the child's selection
            // flags.
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.addElementToGroup({WebBasedUtilities.GetIdArrayAsJSString(elemChild)}, {WebBasedUtilities.GetIdArrayAsJSString(elemGroup)}, {WebBasedUtilities.GetSelectionFlags(elem)});");
        }

        private async Task RemoveElementFromGroupAsync(IVisualElem elemChild, IVisualElem elemGroup)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            IVisualElem25 elem = (IVisualElem25)elemChild;
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.removeElementFromGroup({WebBasedUtilities.GetIdArrayAsJSString(elemChild)}, {WebBasedUtilities.GetIdArrayAsJSString(elemGroup)}, {WebBasedUtilities.GetSelectionFlags(elem)});");
        }

        private async Task RemoveElementAsync(IVisualElem elem)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            // The direct cast throws InvalidCastException for an element that does not implement
            // IVisualElem25.
            IVisualElem25 advElem = (IVisualElem25)elem;
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.removeElement({WebBasedUtilities.GetIdArrayAsJSString(elem)}, {WebBasedUtilities.GetSelectionFlags(advElem)});");
        }

        private async Task SetMouseDragInformationAsync(int flags)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.setMouseDragInformation({flags});");
        }

        private async Task MoveElementAsync(IVisualElem elem, int offsetX, int offsetY)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            // The discarded cast only checks that elem implements IVisualElem25 and throws
            // otherwise. The script itself needs just the id path and the two offsets.
            _ = (IVisualElem25)elem;
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.moveElement({WebBasedUtilities.GetIdArrayAsJSString(elem)}, {offsetX}, {offsetY});");
        }

        private async Task SnapLinesRenderAsync(List<ISnapLine> lines, Color colFirst, Color colSecond, SnapLineDrawType type)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            // Nothing is sent for a null or empty list, because a null Count compares as false. A
            // list holding only border distance lines is still sent, with a count of 0.
            if (lines?.Count > 0)
            {
                string snapLinesData = WebBasedUtilities.GetSnapLinesAsJSString(lines);
                // Colors go as signed ARGB ints and the draw type as its integer value.
                // snapLinesData supplies the last two arguments: the line count and the flat data
                // array.
                _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.snapLinesRender({colFirst.ToArgb()}, {colSecond.ToArgb()}, {(int)type}, "
                    + snapLinesData + ");");
            }
        }

        private async Task SnapLinesRemoveAsync()
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.snapLinesRemove();");
        }

        private async Task RemoveAllSelectionsAsync()
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.removeAllSelections();");
        }

        private async Task PaintElementSelectionAsync(IVisualElem elem)
        {
            var browser = Parent.GetBrowser();
            Debug.Assert(browser != null);

            IVisualElem25 advElem = (IVisualElem25)elem;
            // For an element without points, the last argument is an empty string. The call then
            // ends after the center array with a comma and the closing parenthesis.
            _ = await browser.ExecuteScriptAsync($"VisuEdAccessItf.paintElementSelection({WebBasedUtilities.GetIdArrayAsJSString(elem)}, "
                + $"{WebBasedUtilities.GetSelectionFlags(advElem)}, {WebBasedUtilities.GetCenterAsJSString(advElem)}, {WebBasedUtilities.GetSelectionPointDataAsJSString(advElem)});");
        }
    }
}
