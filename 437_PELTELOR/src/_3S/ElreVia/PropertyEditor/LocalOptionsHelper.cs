/*
 * Saves and restores the layout of a split container under a workspace option key shared by all
 * callers. When the engine frame implements IFrame14, both directions hand the work to its
 * MovableSplitterStorage, keyed by the view and the persistence GUID. Otherwise the state is kept
 * as named values in a subkey named after the GUID. Restore falls back in turn from the stored
 * ratio plus minimized flags, to a stored pixel position, to 30% of the container height.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Options;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Controls.Controls;
using _3S.ElreVia.ProjectCompare;



namespace _3S.ElreVia.PropertyEditor
{
    /// <summary>
    /// Declared abstract with only static members, so it is never instantiated and is used through
    /// its static methods alone.
    /// </summary>
    abstract class LocalOptionsHelper
    {
        public static void StoreSplitContainerExState(Guid persistenceGuid, IViewHasMovableSplitter view, SplitContainerEx splitContainer)
        {
            IOptionKey option = OptionKey;

            if (APEnvironment.Engine.Frame is IFrame14)
                ((IFrame14)APEnvironment.Engine.Frame).MovableSplitterStorage.StoreSplitterParameters(view, option, persistenceGuid);  
            else
            {
                //old code for IFrame13 and below
                IOptionKey localKey = option.CreateSubKey(persistenceGuid.ToString());
                // All four values are written, including the pixel distance, so a restore can
                // still use SPLIT_POSITION when the ratio or flags cannot be read back with the
                // expected types.
                localKey[PANEL1_MINIMIZED] = splitContainer.Panel1Minimized;
                localKey[PANEL2_MINIMIZED] = splitContainer.Panel2Minimized;
                localKey[RESTORED_SPLITTER_RATIO] = splitContainer.RestoredSplitterRatio;
                localKey[SPLIT_POSITION] = splitContainer.SplitterDistance;
            }
        }

        public static void RestoreSplitContainerExState(Guid persistenceGuid, IViewHasMovableSplitter view, SplitContainerEx splitContainer)
        {
            // The fallback argument 0.3f matches the 30% default used by the branches below.
            if (APEnvironment.Engine.Frame is IFrame14)
                ((IFrame14)APEnvironment.Engine.Frame).MovableSplitterStorage.RestoreSplitterParameters(view, OptionKey, persistenceGuid, MovableSplitterPosition.Restored, 0.3f);
            else 
            {
                IOptionKey option = OptionKey;
                if (option.HasSubKey(persistenceGuid.ToString()))
                {
                    IOptionKey localKey = option.OpenSubKey(persistenceGuid.ToString());
                    // The ratio branch needs all three values with exactly these types; a subkey
                    // missing any of them, or holding another type, drops to the pixel position.
                    if (localKey.HasValue(PANEL1_MINIMIZED, typeof(bool)) && localKey.HasValue(PANEL2_MINIMIZED, typeof(bool)) && localKey.HasValue(RESTORED_SPLITTER_RATIO, typeof(double)))
                    {
                        bool panel1Minimized = (bool)localKey[PANEL1_MINIMIZED];
                        bool panel2Minimized = (bool)localKey[PANEL2_MINIMIZED];
                        double restoredSplitterRatio = (double)localKey[RESTORED_SPLITTER_RATIO];
                        // The ratio is applied to Height, e.g. a ratio of 0.25 with a Height of
                        // 400 gives SplitterDistance 100; the cast truncates toward zero.
                        splitContainer.SplitterDistance = (int)(restoredSplitterRatio * splitContainer.Height);

                        if (panel1Minimized) splitContainer.MinimizePanel1();
                        if (panel2Minimized) splitContainer.MinimizePanel2();
                    }
                    else if (localKey.HasValue(SPLIT_POSITION, typeof(int)))
                    {
                        int splitPosition = (int)localKey[SPLIT_POSITION];
                        splitContainer.SplitterDistance = splitPosition;
                    }
                    else
                        splitContainer.SplitterDistance = (int)(0.3 * splitContainer.Height);
                }
                else
                    splitContainer.SplitterDistance = (int)(0.3 * splitContainer.Height);
            }
        }

        /// <summary>
        /// Value names inside each per-GUID subkey, used only by the path for frames that are not
        /// IFrame14.
        /// </summary>
        static readonly string SPLIT_POSITION = "SplitPosition";
        static readonly string PANEL1_MINIMIZED = "Panel1Minimized";
        static readonly string PANEL2_MINIMIZED = "Panel2Minimized";
        static readonly string RESTORED_SPLITTER_RATIO = "RestoredSplitterRatio";
        static readonly string SUB_KEY = "{FF8AB4CF-E581-4b58-B2C4-828B6EF5AC8C}";
        /// <summary>
        /// CreateSubKey is called on each access rather than the key being cached; the IFrame14
        /// path and the per-GUID subkeys both sit below this one subkey of the workspace root.
        /// </summary>
        static IOptionKey OptionKey { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Workspace).CreateSubKey(SUB_KEY); } }
    }
}
