/*
 * Saves and restores a split container's splitter state in the engineering workspace options,
 * under a child key named by the caller's persistence GUID. When the engine frame implements
 * IFrame14, both directions hand the work to its MovableSplitterStorage. Otherwise the helper
 * writes and reads two panel-minimized flags, a restored ratio and a pixel splitter distance
 * itself. Restore prefers the ratio form, falls back to the pixel position, and otherwise places
 * the splitter at 30 percent of the container height.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.POUEditor
{
    internal abstract class LocalOptionsHelper
    {
        private static readonly string SPLIT_POSITION = "SplitPosition";
        private static readonly string PANEL1_MINIMIZED = "Panel1Minimized";
        private static readonly string PANEL2_MINIMIZED = "Panel2Minimized";
        private static readonly string RESTORED_SPLITTER_RATIO = "RestoredSplitterRatio";
        /// <summary>
        /// Name of the key that groups all splitter entries. Each persistence GUID gets its own
        /// child key below it.
        /// </summary>
        private static readonly string SUB_KEY = "{FF8AB4CF-E581-4b58-B2C4-828B6EF5AC8C}";

        public static void StoreSplitContainerExState(Guid persistenceGuid, IViewHasMovableSplitter view, SplitContainerEx splitContainer)
        {
            if(APEnvironment.Engine.Frame is IFrame14)
            {
                ((IFrame14)APEnvironment.Engine.Frame).MovableSplitterStorage.StoreSplitterParameters(view, OptionKey, persistenceGuid);
            }
            else
            {
                // All four values are written on every store, so a later restore can use either
                // the ratio form or the pixel form.
                IOptionKey key = OptionKey.CreateSubKey(persistenceGuid.ToString());
                key[PANEL1_MINIMIZED] = splitContainer.Panel1Minimized;
                key[PANEL2_MINIMIZED] = splitContainer.Panel2Minimized;
                key[RESTORED_SPLITTER_RATIO] = splitContainer.RestoredSplitterRatio;
                key[SPLIT_POSITION] = splitContainer.SplitterDistance;
            }
        }

        public static void RestoreSplitContainerExState(Guid persistenceGuid, IViewHasMovableSplitter view, SplitContainerEx splitContainer)
        {
            if(APEnvironment.Engine.Frame is IFrame14)
            {
                ((IFrame14)APEnvironment.Engine.Frame).MovableSplitterStorage.RestoreSplitterParameters(view, OptionKey, persistenceGuid, MovableSplitterPosition.Restored, 0.3f);
            }
            else
            {
                if (OptionKey.HasSubKey(persistenceGuid.ToString()))
                {
                    IOptionKey key = OptionKey.OpenSubKey(persistenceGuid.ToString());
                    // The ratio form is used only when all three values exist with exactly these
                    // types. A key that holds only SPLIT_POSITION falls through to the pixel
                    // branch.
                    if (key.HasValue(PANEL1_MINIMIZED, typeof(bool)) && key.HasValue(PANEL2_MINIMIZED, typeof(bool)) && key.HasValue(RESTORED_SPLITTER_RATIO, typeof(double)))
                    {
                        bool bPanel1Minimized = (bool)key[PANEL1_MINIMIZED];
                        bool bPanel2Minimized = (bool)key[PANEL2_MINIMIZED];
                        double dRestoredSplitterRatio = (double)key[RESTORED_SPLITTER_RATIO];

                        // The ratio is scaled by the current height. For example, ratio 0.4 and
                        // height 500 give a distance of 200. The distance is set before either
                        // panel is minimized.
                        splitContainer.SplitterDistance = (int)(dRestoredSplitterRatio * splitContainer.Height);
                        if(bPanel1Minimized)
                            splitContainer.MinimizePanel1();
                        if(bPanel2Minimized)
                            splitContainer.MinimizePanel2();
                        return;
                    }
                    else if(key.HasValue(SPLIT_POSITION, typeof(int)))
                    {
                        int nSplitPosition = (int)key[SPLIT_POSITION];
                        splitContainer.SplitterDistance = nSplitPosition;
                        return;
                    }
                }
                // Reached when there is no child key or neither value set is complete. A height of
                // 600 gives 180, the same 0.3 ratio passed to the IFrame14 path.
                splitContainer.SplitterDistance = (int)(0.3 * splitContainer.Height);
            }
        }
        
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.EngineeringWorkspace).CreateSubKey(SUB_KEY);
            }
        }
    }
}
