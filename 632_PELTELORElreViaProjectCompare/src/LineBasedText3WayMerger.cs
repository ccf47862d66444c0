/*
 * Merges three versions of a text line by line. Each string is split on '\n',
 * `DiffEngine.Compare3Way` runs with `SimpleEqualityComparer`, and the merged lines are joined
 * back with '\n' into the `ref` destination. The result is `NoChange` when nothing differs,
 * `HadConflict` when conflicts exist and textual output was not requested, and `Success`
 * otherwise. With `MakeTextual`, conflicts are written into the text using one of the two conflict
 * formatters.
 */
using System.Linq;
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{076dd918-c68e-42d0-be2e-cc0ed628583c}")]
    public class LineBasedText3WayMerger : IString3WayMerger
    {
        public MergeFlags SupportedMergeFlags
        {
            get
            {
                // These three flags are the only ones this merger reads.
                return MergeFlags.MinimalOutput | MergeFlags.MakeTextual | MergeFlags.NoStrictCheck;
            }
        }
        /// <summary>
        /// Only '\n' splits lines, so a trailing '\r' stays part of each line and takes part in
        /// equality. A null `destinationObject` throws at the first `Equals` call.
        /// </summary>
        public MergeResult Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject)
        {
            // Identical destination and incoming texts need no diff, whatever the base holds.
            if (destinationObject.Equals(incomingObject))
            {
                return MergeResult.NoChange;
            }

            var destinationLines = destinationObject.Split('\n');
            var baseLines = baseObject.Split('\n');
            var incomingLines = incomingObject.Split('\n');

            var diffEngine = new DiffEngine();
            var diff3Items = diffEngine.Compare3Way(destinationLines, baseLines, incomingLines, new SimpleEqualityComparer(), DiffFlags.None);

            // If every region is the same across all three versions, the destination is left
            // untouched.
            if (diff3Items.All(x => x.SequenceState == Diff3SequenceState.Same))
            {
                return MergeResult.NoChange;
            }
            // Conflicts stop the merge only without `MakeTextual`; with it, conflicts are rendered
            // as markers in the output.
            if (diff3Items.Any(x => x.SequenceState == Diff3SequenceState.Conflict) && !flags.HasFlag(MergeFlags.MakeTextual))
            {
                return MergeResult.HadConflict;
            }

            bool bStrict = !flags.HasFlag(MergeFlags.NoStrictCheck);
            // The consolidated formatter is used only when both `MakeTextual` and `MinimalOutput`
            // are set; for example, passing `SupportedMergeFlags` as a whole selects it.
            ConflictFormatter formatter = (flags.HasFlag(MergeFlags.MakeTextual) && flags.HasFlag(MergeFlags.MinimalOutput))
                ? S_CONSOLIDATED_FORMATTER
                : S_FORMATTER;

            var mergeResult = diffEngine.Merge(diff3Items, formatter, bStrict);
            // Splitting and joining on '\n' round-trips a trailing newline: "a\nb\n" splits into
            // "a", "b", "" and joins back to "a\nb\n".
            destinationObject = string.Join("\n", mergeResult.Cast<string>());
            return MergeResult.Success;
        }

        /// <summary>
        /// Full conflict layout with separate mine, base and theirs sections between marker lines.
        /// </summary>
        private static readonly ConflictFormatter S_FORMATTER = new SimpleConflictFormatter(
            "<<<<<<< mine",
            "||||||| base",
            "=======",
            ">>>>>>> theirs",
            false).Format;

        /// <summary>
        /// Single-marker layout used for minimal textual output.
        /// </summary>
        private static readonly ConflictFormatter S_CONSOLIDATED_FORMATTER =
            new ConsolidatedConflictFormatter("??????????????????????").Format;

        private static readonly RejectedHunkFormatter S_REJECTFORMATTER = new SimpleRejectedHunkFormatter(
            "!!!!!!!",
            "=======",
            "-------",
            "+++++++",
            "*******").Format;

        public MergeResult Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject, string olderObject)
        {
            //NOTE: Currently not supported.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                throw new NotImplementedException();
            }

            if (destinationObject.Equals(incomingObject))
            {
                return MergeResult.NoChange;
            }
            if (incomingObject.Equals(olderObject))
            {
                return MergeResult.NoChange;
            }

            var destinationLines = destinationObject.Split('\n');
            var baseLines = olderObject.Split('\n');
            var incomingLines = incomingObject.Split('\n');

            var diffEngine = new DiffEngine();
            var comparer = new SimpleEqualityComparer();
            IDiffItem[] diff = diffEngine.Compare(baseLines, incomingLines, comparer, false, false, false, false);

            var result = diffEngine.Apply(diff, destinationLines, comparer, DiffFlags.None,
                S_FORMATTER,
                S_REJECTFORMATTER,
                3,
                !flags.HasFlag(MergeFlags.NoStrictCheck));

            destinationObject = string.Join("\n", result.Cast<string>());
            return MergeResult.Success;
        }
    }
}
