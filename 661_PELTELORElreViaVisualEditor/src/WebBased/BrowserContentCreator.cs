/*
 * Serializes the visual editor's current elements into a binary file in the web editor folder,
 * which the browser page reads. CreateContent opens the file and walks the top-level element list.
 * AddElemToStream writes each element's ids, selection and scaling data, then its paint data, then
 * recurses into nested elements. AddFrameToStreamIf then appends the contents of a frame's first
 * contained visualization. Each frame visualization found this way is registered with the
 * DataProvider under the frame's id, so later id lookups from the script can reach those elements.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    internal class BrowserContentCreator
    {
        private readonly VisualEditor _editor;
        private readonly DataProvider _dataProvider;

        internal BrowserContentCreator(VisualEditor editor, DataProvider dataProvider)
        {
            Guard.NotNull(editor, nameof(editor));
            Guard.NotNull(dataProvider, nameof(dataProvider));
            _editor = editor;
            _dataProvider = dataProvider;
        }

        internal void CreateContent()
        {
            // FileMode.Create truncates any earlier file, so each call replaces the whole stream
            // rather than appending to it.
            using (var stream = new AuthFileStream(Path.Combine(CommonFileConstants.WEBVIEW_EDITOR_PATH, "VisualizationData.bin"), FileMode.Create, FileAccess.Write))
            using (var writer = new BinaryWriter(stream))
            {
                stream.Position = 0;

                CreateVisualizationStream(writer);
            }
        }

        private void CreateVisualizationStream(BinaryWriter writer)
        {
            foreach(var elem in _editor.CurrentVisualElemList)
            {
                AddElemToStream(writer, elem as IVisualElem25);
            }
        }

        private void AddFrameToStreamIf(BinaryWriter writer, IVisualElem15 elem)
        {
            // Only frames that contain at least one visualization are expanded, and only the first
            // entry of ContainedVisualizations is looked up in the primary project.
            if(elem.IsFrame && elem.FrameInformation.ContainedVisualizations.Length != 0)
            {
                var helper = APEnvironment.CreateVisualizationAlgorithmHelper();
                int nPrimProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                int nResultObjHandle;
                Guid foundProjectGuid;
                if(helper.FindVisualization(elem.FrameInformation.ContainedVisualizations[0], nPrimProject, out nResultObjHandle, out foundProjectGuid))
                {
                    var visualElements = APEnvironment.ObjectMgr.GetObjectToRead(nResultObjHandle, foundProjectGuid).Object as IVisualObject;
                    // Registering under the frame element's id lets DataProvider.GetById resolve
                    // id paths that start with this frame; a repeated id keeps its first
                    // registration.
                    _dataProvider.AddVisualObject(visualElements, elem.Id);
                    foreach(var nested in visualElements.VisualElemList)
                    {
                        if(nested is IVisualElem13 ed)
                        {
                            // The parent link is set only while the nested element is written and
                            // is reset to null right after, so the element does not stay attached
                            // to this frame; the frame's own contents are written with
                            // ignoreSelected set.
                            ed.NestedElementParent = elem;
                            AddElemToStream(writer, nested as IVisualElem25, true);
                            ed.NestedElementParent = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Record layout, in order: id count, the ids, selection flags, then either scaling flags
        /// and two scale factors for groups or a single int 0 for anything else, then the paint
        /// section, then nested elements and frame contents as further records. Example: an element
        /// with ids [3, 7] starts with 2, 3, 7.
        /// </summary>
        private void AddElemToStream(BinaryWriter writer, IVisualElem25 elem, bool ignoreSelected = false)
        {
            var ids = WebBasedUtilities.GetIdListAsInt(elem);

            writer.Write(ids.Count);
            foreach(var id in ids)
            {
                writer.Write(id);
            }

            writer.Write(WebBasedUtilities.GetSelectionFlags(elem, ignoreSelected));

            // Only elements named Group carry scaling data; any other element gets a single int 0
            // in that slot, so the slot differs in size between groups and other elements.
            if(elem.ElementName.Equals("Group"))
            {
                var scaledProperties = _editor.OfflineRenderer.ScaledElementPropertiesCache[elem];
                writer.Write(WebBasedUtilities.GetScalingFlags(elem, scaledProperties));

                var scaledRenderTransformationHelper = _editor.OfflineRenderer.WebBasedEditorScaledTransformationHelper(elem);
                writer.Write(scaledRenderTransformationHelper.HorizontalScaleFactor);
                writer.Write(scaledRenderTransformationHelper.VerticalScaleFactor);
            }
            else
            {
                writer.Write(0);
            }

            WritePaintCommandData(writer, elem);

            // Nested elements follow their parent depth-first, before any frame contents of the
            // parent are appended.
            if(elem.NestedElements != null)
            {
                foreach(var nested in elem.NestedElements)
                {
                    AddElemToStream(writer, nested as IVisualElem25);
                }
            }

            AddFrameToStreamIf(writer, elem);
        }

        /// <summary>
        /// When the renderer returns no paint data, nothing is written for this section. Otherwise
        /// it writes location and angle, a 1 or 0 center flag with two center ints only when set,
        /// the point count and interleaved point coordinates, the command count, and the byte
        /// length followed by the raw bytes. BinaryWriter writes a byte array without a length
        /// prefix, which is why the length comes first.
        /// </summary>
        private void WritePaintCommandData(BinaryWriter writer, IVisualElem25 elem)
        {
            var paintData = _editor.OfflineRenderer.DrawVisualElementRaw(elem);

            if(paintData != null)
            {
                var paintInfo = new PaintCommandsResult(paintData, elem);
                writer.Write(paintInfo.Location.X);
                writer.Write(paintInfo.Location.Y);
                writer.Write(paintInfo.Location.W);
                writer.Write(paintInfo.Location.H);
                writer.Write(paintInfo.Location.Angle);

                writer.Write(paintInfo.SelectionInfo.HasCenter ? 1 : 0);
                if(paintInfo.SelectionInfo.HasCenter)
                {
                    writer.Write(paintInfo.SelectionInfo.CenterData[0]);
                    writer.Write(paintInfo.SelectionInfo.CenterData[1]);
                }

                writer.Write(paintInfo.SelectionInfo.PointCount);
                if(paintInfo.SelectionInfo.PointData != null)
                {
                    foreach(var p in paintInfo.SelectionInfo.PointData)
                    {
                        writer.Write(p);
                    }
                }

                writer.Write(paintInfo.CommandCount);
                var data = paintInfo.Data;
                writer.Write(data.Length);
                writer.Write(data);
            }
        }
    }
}
