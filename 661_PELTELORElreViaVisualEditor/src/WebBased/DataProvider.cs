/*
 * Answers queries from the browser script about the visual editor: canvas size, background and
 * selection colors from the active style, and the paint parameters of a single element addressed
 * by an id path. The id path is resolved against the editor's top-level elements, their nested
 * elements, and the frame visualizations that BrowserContentCreator registers through
 * AddVisualObject while writing the binary stream. Those registrations must therefore happen
 * before the script asks for frame contents.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.Objects;
using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class DataProvider
    {
        private readonly WebBasedEditor _parent;
        /// <summary>
        /// Maps a frame element's id to the visualization object shown in that frame; entries are
        /// added only through AddVisualObject.
        /// </summary>
        private readonly Dictionary<int, IVisualObject> _frameVisus = new Dictionary<int, IVisualObject>();

        // id is a list of integers describing an element with an uniqe Id (similar to a path in a tree).
        // In this context Ids are necessary to handle group elements and nested visualization
        public DataProvider(WebBasedEditor parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// args is cast to an object array whose entries are each unboxed to int, so an entry that
        /// is not a boxed int throws InvalidCastException. Example: {2, 4} becomes int[] {2, 4}.
        /// </summary>
        private int[] GetIdArray(object args)
        {
            return ((object[])args).Select(obj => (int)obj).ToArray();
        }

        private IVisualElem GetElemByIdArray(object args)
        {
            var ids = GetIdArray(args);
            return GetById(ids);
        }

        /// <summary>
        /// Falls back to defaultColor when no style is active, when the entry is missing, or when
        /// the entry is not of color type.
        /// </summary>
        private Color GetColorStyleEntry(string stColorStyleEntry, Color defaultColor)
        {
            IVisualizationStyle style = _parent.VisualEditor.EditorContext.CurrentlyActiveStyle;
            if(style != null)
            {
                IVisualizationStyleEntry entry = null;
                style.TryGetEntry(stColorStyleEntry, out entry);
                if(entry != null && entry.Type == VisualizationStyleEntryType.Color)
                {
                    return (Color)entry.Value;
                }
            }
            return defaultColor;
        }

        public int[] GetVisuSize()
        {
            return new int[] { _parent.VisualEditor.CanvasSize.Width, _parent.VisualEditor.CanvasSize.Height };
        }

        public int GetBackgroundColor()
        {
            return GetColorStyleEntry("Visualization-Background-Color", Color.White).ToArgb();
        }

        /// <summary>
        /// Returns the same values as the paint section of the binary stream, flattened into ints
        /// by PaintCommandsResult.GetParams, or an empty array when the renderer yields no paint
        /// data.
        /// </summary>
        public int[] GetElementData(object args)
        {
            var elem = GetElemByIdArray(args);
            Debug.Assert(elem != null);
            var paintData = _parent.VisualEditor.OfflineRenderer.DrawVisualElementRaw(elem);
            if(paintData != null)
            {
                var paintInfo = new PaintCommandsResult(paintData, elem);
                return paintInfo.GetParams();
            }
            return new int[0];
        }

        /// <summary>
        /// Index 0 holds the first-selection color (blue by default) and index 1 the general
        /// selection color (black by default), both as ARGB ints.
        /// </summary>
        public int[] GetSelectionColors()
        {
            return new int[] { GetColorStyleEntry("Visualization-Offline-First-Selection-Color", Color.Blue).ToArgb()
                             , GetColorStyleEntry("Visualization-Offline-Selection-Color", Color.Black).ToArgb() };
        }

        internal void AddVisualObject(IVisualObject visualObject, int id)
        {
            // Only the first visualization registered for an id is kept; later calls with the same
            // id are ignored.
            if(!_frameVisus.ContainsKey(id))
            {
                _frameVisus.Add(id, visualObject);
            }
        }

        /// <summary>
        /// Treats ids[0] as already matched by root and walks ids[1..] through NestedElements.
        /// Example: for ids [2, 5, 9] with root the element with id 2, it moves to that element's
        /// nested element with id 5, then to its nested element with id 9. Any missing level or
        /// null root leaves root null; a single id leaves root unchanged.
        /// </summary>
        private void GetByIdNestedIf(int[] ids, ref IVisualElem6 root)
        {
            for(int i = 1; i < ids.Length; ++i)
            {
                if(root == null || root.NestedElements == null)
                {
                    root = null;
                }
                else
                {
                    bool found = false;
                    foreach(IVisualElem6 elem in root.NestedElements.Cast<IVisualElem6>())
                    {
                        if(elem.Id == ids[i])
                        {
                            root = elem;
                            found = true;
                            break;
                        }
                    }
                    if(!found)
                    {
                        root = null;
                        break;
                    }
                }
            }
        }

        private IVisualElem GetById(int[] ids)
        {
            // An empty path resolves to no element.
            if(ids.Length < 1) { return null; }
            IVisualElem6 baseIElem = null;
            // search visu

            foreach(IVisualElem6 elem in _parent.VisualEditor.CurrentVisualElemList.Cast<IVisualElem6>())
            {
                if(elem.Id == ids[0])
                {
                    baseIElem = elem;
                    break;
                }
            }

            // For a frame id, the first later id that matches an element of the frame's
            // visualization is taken, and the remaining ids are walked as nested elements of it.
            if(_frameVisus.TryGetValue(ids[0], out _))
            {
                var frameVisu = _frameVisus[ids[0]];
                for(int i = 1; i < ids.Length; ++i)
                {
                    foreach(IVisualElem6 elem in frameVisu.VisualElemList.Cast<IVisualElem6>())
                    {
                        if(elem.Id == ids[i])
                        {
                            baseIElem = elem;
                            // Example: for [4, 1, 6] where 4 is a registered frame, the frame
                            // visualization's element with id 1 becomes the root and its nested
                            // element with id 6 is returned.
                            GetByIdNestedIf(ids.Skip(i).ToArray(), ref baseIElem);
                            return baseIElem;
                        }
                    }
                }
            }

            // nested elements
            GetByIdNestedIf(ids, ref baseIElem);
            // Reached when ids[0] is not a registered frame or none of the later ids matches the
            // frame's top level; the walk then starts from the top-level element, or yields null
            // when no element had id ids[0].
            return baseIElem;
        }
    }
}
