/*
 * Compares two LXD document models and writes a line-by-line difference report through the Report
 * delegate, returning how many differences were found. Compare writes a header, rejects null
 * inputs and mismatched document types, then for device documents sums the counts from the
 * strategy list, the object list and the monitor window configuration. Object comparison branches
 * on each object's structure (simple, array or record) and hands matching pairs to shared element
 * comparers. Those comparers resolve each element through LXDServiceProvider and emit Added,
 * Removed or Modified lines. Exceptions raised inside the comparison are caught once in Compare,
 * reported with their stack trace and turned into -1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace DorsaVo.Compare
{
    /// <summary>
    /// Lorlatix Xml Document.
    /// </summary>
    public class LXDCompare
    {
        #region Static methods

        /// <summary>
        /// Compares both LXD files.
        /// - Throws an exception if LXD files cannot be compared at all, like comparison of different LXD documents.
        /// - Returns a number higher than 0 if there are differences. The number indicates the number of differences.
        /// - Returns 0 if both files are the same without differences.
        /// - Returns -1 in case of an error.
        /// </summary>
        /// <param name="lxd1"></param>
        /// <param name="lxd2"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        public static int Compare(LXD lxd1, LXD lxd2, Report report)
        {
            // The report delegate is checked first because every later step, including the header
            // and the null-document messages, writes through it. Unlike a null document, which
            // yields -1, a null report throws to the caller.
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }

            // The header names the machine, the UTC start time, and the file name and file version
            // of the executing assembly, read from its on-disk location, so the report records
            // which build produced it.
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            report(@"Comparison started on {0} at {1} UTC", Environment.MachineName, DateTime.UtcNow);
            report(@"{0} - V{1}", Path.GetFileName(versionInfo.FileName), versionInfo.FileVersion);
            report(string.Empty);
            // The three null checks cover every case where at least one document is missing, each
            // with its own message and a -1 result. The non-short-circuit & evaluates both
            // operands, which changes nothing here because they are plain comparisons. Two nulls
            // fail the first two tests and are caught by the third.
            if (lxd1 == null & lxd2 != null)
            {
                report(@"lxd1 is null. Comparison aborted.");
                return -1;
            }

            if (lxd2 == null & lxd1 != null)
            {
                report(@"lxd2 is null. Comparison aborted.");
                return -1;
            }

            if (lxd1 == null & lxd2 == null)
            {
                report(@"lxd1 and lxd2 are null. Comparison aborted.");
                return -1;
            }

            // File details for both documents are written before the try block, so an exception
            // thrown while gathering them is not converted to -1 and reaches the caller.
            report(@"File information - lxd1:");
            report(@"-----------------------------");
            ReportFileInformation(lxd1, report);
            report(@"File information - lxd2:");
            report(@"-----------------------------");
            ReportFileInformation(lxd2, report);

            // Every path through the try either assigns this or throws, and the catch returns, so
            // the value is always set when it is read after the block.
            int differencesCount;
            try
            {
                // A document type mismatch throws here, but the throw lands in the catch below, so
                // the caller receives -1 and the report carries the mismatch message instead of
                // the caller seeing the exception.
                CompareLxdDocumentType(lxd1, lxd2);
                // Only device documents have a comparison; any other document type throws, and the
                // same catch turns that into -1.
                if (lxd1.IsDeviceDocument)
                {
                    differencesCount = CompareDeviceDocuments(lxd1, lxd2, report);
                }
                else
                {
                    throw new Exception(string.Format("Comparison of LXD document type {0} is not implemented yet.", lxd1.DocumentType));
                }

                // The count is a sum of non-negative counts, so only zero or positive values reach
                // here, each with its own closing line; -1 comes only from the early returns and
                // the catch.
                if (differencesCount == 0)
                {
                    report(string.Empty);
                    report(@"Comparison finished without detection of differences.");
                }

                if (differencesCount > 0)
                {
                    report(string.Empty);
                    report(@"{0} difference(s) found.", differencesCount);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the comparers ends here, including a null dereference when
                // one side lacks an element the code reads. The message and stack trace go into
                // the report after a separator line, and the result becomes -1, discarding any
                // count gathered so far.
                report(string.Empty);
                report(@"============================================================================================================================");
                report(ex.Message);
                report(ex.StackTrace);
                report(string.Empty);
                report(@"Comparison aborted because of error(s)!");
                return -1;
            }

            // The trailing blank line is written only on a successful run; the error path writes
            // its own before returning.
            report(string.Empty);
            return differencesCount;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes the start banner, then sums three independent section counts. C# evaluates the
        /// operands left to right, so report lines appear in the order strategies, objects, monitor
        /// windows. Reordering the terms changes the report layout but not the total.
        /// </summary>
        private static int CompareDeviceDocuments(LXD lxd1, LXD lxd2, Report report)
        {
            report(@"Starting comparison...");
            report(@"-----------------------------");
            report(string.Empty);
            return CompareStrategyList(lxd1, lxd2, report) + CompareObjectList(lxd1, lxd2, report) + CompareMonitorWindowsConfiguration(lxd1, lxd2, report);
        }

        /// <summary>
        /// When only one document has a monitor configuration, that counts as one difference and
        /// none of its monitors are listed. When both have one, monitors are matched on the pair
        /// Index and SubIndex. A matched monitor also counts as modified when IndexOfChild gives
        /// different results on the two sides.
        /// </summary>
        private static int CompareMonitorWindowsConfiguration(LXD lxd1, LXD lxd2, Report report)
        {
            var differencesCount = 0;
            if (lxd1.Device.MonitorWindowsConfiguration != null && lxd2.Device.MonitorWindowsConfiguration == null)
            {
                report(@"Removed: MonitorWindowsConfiguration");
                differencesCount++;
            }

            if (lxd1.Device.MonitorWindowsConfiguration == null && lxd2.Device.MonitorWindowsConfiguration != null)
            {
                report(@"Added: MonitorWindowsConfiguration");
                differencesCount++;
            }

            if (lxd1.Device.MonitorWindowsConfiguration != null && lxd2.Device.MonitorWindowsConfiguration != null)
            {
                // Linear search of lxd2 for each lxd1 monitor. The first entry with equal Index
                // and SubIndex wins, so later duplicates of a key in lxd2 are never used as a
                // match.
                foreach (var lxdObjectMonitor in lxd1.Device.MonitorWindowsConfiguration.ObjectMonitors)
                {
                    LXDObjectMonitor lxd2ObjectMonitor = null;
                    foreach (var objectMonitor in lxd2.Device.MonitorWindowsConfiguration.ObjectMonitors)
                    {
                        if (lxdObjectMonitor.Index == objectMonitor.Index && lxdObjectMonitor.SubIndex == objectMonitor.SubIndex)
                        {
                            lxd2ObjectMonitor = objectMonitor;
                            break;
                        }
                    }

                    if (lxd2ObjectMonitor == null)
                    {
                        // X4 writes the index as four upper-case hex digits while the sub index
                        // stays decimal, so an Index of 8192 with SubIndex 1 prints as 0x2000:1.
                        report(@"Removed: Monitor for object 0x{0:X4}:{1}", lxdObjectMonitor.Index, lxdObjectMonitor.SubIndex);
                        differencesCount++;
                    }
                    else if (lxd1.Device.MonitorWindowsConfiguration.IndexOfChild(lxdObjectMonitor) != lxd2.Device.MonitorWindowsConfiguration.IndexOfChild(lxd2ObjectMonitor))
                    {
                        // Positions come from IndexOfChild on each configuration. For example, a
                        // monitor at 0 in lxd1 and at 2 in lxd2 yields "changed: 0 vs. 2" and adds
                        // one difference.
                        report(@"Modified: Index of monitor for object 0x{0:X4}:{1} changed: {2} vs. {3}", lxdObjectMonitor.Index, lxdObjectMonitor.SubIndex, lxd1.Device.MonitorWindowsConfiguration.IndexOfChild(lxdObjectMonitor), lxd2.Device.MonitorWindowsConfiguration.IndexOfChild(lxd2ObjectMonitor));
                        differencesCount++;
                    }
                }

                // The reverse pass only looks for monitors missing from lxd1; matched pairs were
                // already compared above and are not counted twice.
                foreach (var objectMonitor in lxd2.Device.MonitorWindowsConfiguration.ObjectMonitors)
                {
                    LXDObjectMonitor lxdObjectMonitor = null;
                    foreach (var lxd1ObjectMonitor in lxd1.Device.MonitorWindowsConfiguration.ObjectMonitors)
                    {
                        if (objectMonitor.Index == lxd1ObjectMonitor.Index && objectMonitor.SubIndex == lxd1ObjectMonitor.SubIndex)
                        {
                            lxdObjectMonitor = lxd1ObjectMonitor;
                            break;
                        }
                    }

                    if (lxdObjectMonitor == null)
                    {
                        report(@"Added: Monitor for object 0x{0:X4}:{1}", objectMonitor.Index, objectMonitor.SubIndex);
                        differencesCount++;
                    }
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Uses the same presence-then-match scheme as the monitor configuration, with strategies
        /// keyed on Name through Equals. For string names that match is exact and case-sensitive,
        /// so "Auto" against "auto" counts as one removal and one addition. Matched strategies are
        /// compared in depth by CompareStrategy.
        /// </summary>
        private static int CompareStrategyList(LXD lxd1, LXD lxd2, Report report)
        {
            var differencesCount = 0;
            if (lxd1.Device.StrategyList != null && lxd2.Device.StrategyList == null)
            {
                report(@"Removed: StrategyList");
                differencesCount++;
            }

            if (lxd1.Device.StrategyList == null && lxd2.Device.StrategyList != null)
            {
                report(@"Added: StrategyList");
                differencesCount++;
            }

            if (lxd1.Device.StrategyList != null && lxd2.Device.StrategyList != null)
            {
                foreach (var lxdStrategy in lxd1.Device.StrategyList.Strategies)
                {
                    LXDStrategy lxd2Strategy = null;
                    foreach (var strategy in lxd2.Device.StrategyList.Strategies)
                    {
                        // Equals is called on the lxd1 name, so a strategy with a null Name throws
                        // a NullReferenceException, which Compare reports and converts to -1.
                        if (lxdStrategy.Name.Equals(strategy.Name))
                        {
                            lxd2Strategy = strategy;
                            break;
                        }
                    }

                    if (lxd2Strategy == null)
                    {
                        report(@"Removed: Strategy ""{0}""", lxdStrategy.Name);
                        differencesCount++;
                    }
                    else
                    {
                        differencesCount += CompareStrategy(lxdStrategy, lxd2Strategy, report);
                    }
                }

                // In this reverse pass the variable roles are swapped: lxdStrategy walks lxd2 and
                // lxd2Strategy holds the match found in lxd1. Only additions are reported here.
                foreach (var lxdStrategy in lxd2.Device.StrategyList.Strategies)
                {
                    LXDStrategy lxd2Strategy = null;
                    foreach (var strategy in lxd1.Device.StrategyList.Strategies)
                    {
                        if (lxdStrategy.Name.Equals(strategy.Name))
                        {
                            lxd2Strategy = strategy;
                            break;
                        }
                    }

                    if (lxd2Strategy == null)
                    {
                        report(@"Added: Strategy ""{0}""", lxdStrategy.Name);
                        differencesCount++;
                    }
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares the implementation name lists of two strategies already matched by name. A name
        /// missing from lxd2 counts as removed, and a name only in lxd2 counts as added. A name
        /// present on both sides counts as modified when IndexOf gives different positions, so
        /// ["A","B"] against ["B","A"] gives two modifications: A at 0 vs. 1 and B at 1 vs. 0.
        /// </summary>
        private static int CompareStrategy(LXDStrategy lxd1Strategy, LXDStrategy lxd2Strategy, Report report)
        {
            var differencesCount = 0;
            foreach (var name in lxd1Strategy.ImplementationNames)
            {
                string implementationName = null;
                foreach (var otherName in lxd2Strategy.ImplementationNames)
                {
                    if (otherName.Equals(name))
                    {
                        implementationName = otherName;
                        break;
                    }
                }

                if (implementationName == null)
                {
                    report(@"Removed: Strategy implementation ""{0}"" for strategy ""{1}""", name, lxd1Strategy.Name);
                    differencesCount++;
                }
                else if (lxd1Strategy.ImplementationNames.IndexOf(name) != lxd2Strategy.ImplementationNames.IndexOf(implementationName))
                {
                    // Positions come from looking the name up with IndexOf on each list, not from
                    // the loop position.
                    report(@"Modified: Index of implementation ""{0}"" for strategy ""{1}"" changed: {2} vs. {3}", name, lxd1Strategy.Name, lxd1Strategy.ImplementationNames.IndexOf(name), lxd2Strategy.ImplementationNames.IndexOf(implementationName));
                    differencesCount++;
                }
            }

            foreach (var name in lxd2Strategy.ImplementationNames)
            {
                string implementationName = null;
                foreach (var otherName in lxd1Strategy.ImplementationNames)
                {
                    if (otherName.Equals(name))
                    {
                        implementationName = otherName;
                        break;
                    }
                }

                if (implementationName == null)
                {
                    // The message uses lxd1Strategy.Name even though the implementation came from
                    // lxd2; both strategies were matched on that name, so the text is the same.
                    report(@"Added: Strategy implementation ""{0}"" for strategy ""{1}""", name, lxd1Strategy.Name);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Throws instead of returning a count; Compare relies on its catch to turn the mismatch
        /// into a reported -1.
        /// </summary>
        private static void CompareLxdDocumentType(LXD lxd1, LXD lxd2)
        {
            if (!lxd1.DocumentType.Equals(lxd2.DocumentType))
            {
                throw new Exception(string.Format("Document types of lxd1 ({0}) and lxd2 ({1}) differs from each other.", lxd1.DocumentType, lxd2.DocumentType));
            }
        }

        /// <summary>
        /// Writes a file section for one document from the richest source available. That is file
        /// system details plus product identity when FileInfo is set, only the stored FileName when
        /// that is set, and otherwise a note that nothing is known.
        /// </summary>
        private static void ReportFileInformation(LXD lxd, Report report)
        {
            if (lxd.FileInfo != null)
            {
                report("File name: {0}", lxd.FileInfo.FullName);
                report("File size: {0}", lxd.FileInfo.Length);
                report("File creation time UTC: {0}", lxd.FileInfo.CreationTimeUtc);
                report("Last modification time UTC: {0}", lxd.FileInfo.LastWriteTimeUtc);
                report("LXD content:");
                // These content lines read DescriptionInformation, Device and Identity without
                // null checks. A document lacking them throws here, outside Compare's try block,
                // so the exception reaches Compare's caller.
                report("\tDocument version: {0}", lxd.DescriptionInformation.DocumentVersion);
                report("\tProductInfoText: {0}", lxd.Device.Identity.ProductInfoText);
                report("\tProductName: {0}", lxd.Device.Identity.ProductName);
                report("\tProductRevision: {0}", lxd.Device.Identity.ProductRevision);
            }
            else if (!string.IsNullOrEmpty(lxd.FileName))
            {
                report("lxd.FileInfo is null or empty.");
                report("File name as given in LXD model: {0}", lxd.FileName);
            }
            else
            {
                report("lxd.FileInfo and lxd.FileName are null or empty. No file information can be retrieved.");
            }

            // The blank line separates this section from the next block in the report.
            report(string.Empty);
        }

        /// <summary>
        /// Compares device objects keyed on Index. Both object lists are first asked to sort their
        /// child elements, which acts on the documents the caller passed in; the loops then walk
        /// Objects in whatever order that leaves. Objects missing from lxd2 count as removed,
        /// objects in both are compared by structure, and objects only in lxd2 count as added.
        /// </summary>
        private static int CompareObjectList(LXD lxd1, LXD lxd2, Report report)
        {
            var differencesCount = 0;
            lxd1.Device.ObjectList.SortChildElements();
            lxd2.Device.ObjectList.SortChildElements();
            foreach (var lxdObject in lxd1.Device.ObjectList.Objects)
            {
                // GetObject looks up the lxd2 object with the same Index; a null result means that
                // index does not exist on that side.
                var lxd2Object = lxd2.Device.ObjectList.GetObject(lxdObject.Index);
                if (lxd2Object == null)
                {
                    // Index is formatted with X4 before being passed in, so 4096 appears as
                    // 0x1000; the name comes from lxd1 because lxd2 has no such object.
                    report(@"Removed: Object 0x{0} ""{1}""", lxdObject.Index.ToString("X4"), lxdObject.Name);
                    differencesCount++;
                }
                else
                {
                    // A structure change, such as simple on one side and array or record on the
                    // other, counts as one difference and the element comparison is skipped for
                    // that object. Example: 0x1000 simple in lxd1 and array in lxd2 gives one
                    // "changed from Simple to Array" line and nothing else for that object.
                    if (lxdObject.IsSimpleObject)
                    {
                        if (lxd2Object.IsArrayObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Simple to Array", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                            // continue moves to the next object so the array and record checks
                            // below do not run for it; the record block, being last, needs none.
                            continue;
                        }
                        else if (lxd2Object.IsRecordObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Simple to Record", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                            continue;
                        }
                        else
                        {
                            // Same-structure pairs go to the matching comparer. An object flagged
                            // as none of the three kinds is neither reported nor compared.
                            differencesCount += CompareSimpleObject(lxdObject, lxd2Object, report);
                        }
                    }

                    if (lxdObject.IsArrayObject)
                    {
                        if (lxd2Object.IsSimpleObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Array to Simple", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                            continue;
                        }
                        else if (lxd2Object.IsRecordObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Array to Record", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                            continue;
                        }
                        else
                        {
                            differencesCount += CompareArrayObject(lxdObject, lxd2Object, report);
                        }
                    }

                    if (lxdObject.IsRecordObject)
                    {
                        if (lxd2Object.IsSimpleObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Record to Simple", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                        }
                        else if (lxd2Object.IsArrayObject)
                        {
                            report(@"Modified: Structure of object 0x{0} changed from Record to Array", lxdObject.Index.ToString("X4"));
                            differencesCount++;
                        }
                        else
                        {
                            differencesCount += CompareRecordObject(lxdObject, lxd2Object, report);
                        }
                    }
                }
            }

            // Reverse pass for objects only in lxd2; objects present in both were handled above.
            foreach (var lxd2Object in lxd2.Device.ObjectList.Objects)
            {
                var lxdObject = lxd1.Device.ObjectList.GetObject(lxd2Object.Index);
                if (lxdObject == null)
                {
                    report(@"Added: Object 0x{0} ""{1}""", lxd2Object.Index.ToString("X4"), lxd2Object.Name);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Runs the seven element comparers on a pair of simple objects and sums their counts; the
        /// call order is the order of lines in the report. The label is built from lxd2's Index and
        /// Name, e.g. Index 0x2000 named "Speed" gives 0x2000 "Speed". None of these comparers
        /// looks at Name, so a renamed object shows only its new name and the rename is not
        /// counted.
        /// </summary>
        private static int CompareSimpleObject(LXDObject lxd1Object, LXDObject lxd2Object, Report report)
        {
            var differencesCount = 0;
            var addressAndName = @"0x" + lxd2Object.Index.ToString("X4") + @" """ + lxd2Object.Name + @"""";
            differencesCount += CompareDataType(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareParameterType(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareValueRange(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareDefault(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareUnit(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareBitTextList(lxd1Object, lxd2Object, report, addressAndName);
            differencesCount += CompareAttributes(lxd1Object, lxd2Object, report, addressAndName);
            return differencesCount;
        }

        /// <summary>
        /// Compares the attribute block each element resolves to. If only one side has one, that is
        /// one Added or Removed difference. If both do, each boolean flag is compared by its
        /// effective value, HasX &amp;&amp; X, and MappingRestrictions is compared by presence and
        /// value.
        /// </summary>
        private static int CompareAttributes(LXDObjectElementsGroup lxd1ObjectElementsGroup, LXDObjectElementsGroup lxd2ObjectElementsGroup, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1Attributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxd1ObjectElementsGroup);
            var lxd2Attributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxd2ObjectElementsGroup);
            if (lxd1Attributes == null && lxd2Attributes != null)
            {
                report(@"Added: Attributes in object {0}", addressAndName);
                differencesCount++;
            }

            if (lxd1Attributes != null && lxd2Attributes == null)
            {
                report(@"Removed: Attributes in object {0}", addressAndName);
                differencesCount++;
            }

            if (lxd1Attributes != null && lxd2Attributes != null)
            {
                // Folding the Has flag into the value makes a missing flag equal to a flag set to
                // false. No AccessRead on lxd1 against AccessRead false on lxd2 is no difference,
                // while against true it reports "False" vs. "True" and counts one.
                var accessRead1 = lxd1Attributes.HasAccessRead && lxd1Attributes.AccessRead;
            var accessRead2 = lxd2Attributes.HasAccessRead && lxd2Attributes.AccessRead;
            if (accessRead1 != accessRead2)
            {
                report(@"Modified: AccessRead attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, accessRead1, accessRead2);
                differencesCount++;
            }

                var accessWrite1 = lxd1Attributes.HasAccessWrite && lxd1Attributes.AccessWrite;
            var accessWrite2 = lxd2Attributes.HasAccessWrite && lxd2Attributes.AccessWrite;
            if (accessWrite1 != accessWrite2)
            {
                report(@"Modified: AccessWrite attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, accessWrite1, accessWrite2);
                differencesCount++;
            }

                var cinhDependend1 = lxd1Attributes.HasCinhDependend && lxd1Attributes.CinhDependend;
            var cinhDependend2 = lxd2Attributes.HasCinhDependend && lxd2Attributes.CinhDependend;
            if (cinhDependend1 != cinhDependend2)
            {
                report(@"Modified: CinhDependend attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, cinhDependend1, cinhDependend2);
                differencesCount++;
            }

                var excludedFromDownload1 = lxd1Attributes.HasExcludeFromDownload && lxd1Attributes.ExcludeFromDownload;
            var excludedFromDownload2 = lxd2Attributes.HasExcludeFromDownload && lxd2Attributes.ExcludeFromDownload;
            if (excludedFromDownload1 != excludedFromDownload2)
            {
                report(@"Modified: ExcludeFromDownload attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, excludedFromDownload1, excludedFromDownload2);
                differencesCount++;
            }

                var invisible1 = lxd1Attributes.HasInvisible && lxd1Attributes.Invisible;
            var invisible2 = lxd2Attributes.HasInvisible && lxd2Attributes.Invisible;
            if (invisible1 != invisible2)
            {
                report(@"Modified: Invisible attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, invisible1, invisible2);
                differencesCount++;
            }

                var pdoMapping1 = lxd1Attributes.HasPDOMapping && lxd1Attributes.PDOMapping;
            var pdoMapping2 = lxd2Attributes.HasPDOMapping && lxd2Attributes.PDOMapping;
            if (pdoMapping1 != pdoMapping2)
            {
                report(@"Modified: PDOMapping attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, pdoMapping1, pdoMapping2);
                differencesCount++;
            }

            // MappingRestrictions is not folded like the flags, so presence is kept apart from
            // value. The three checks below are mutually exclusive, an absent side prints as
            // "<missing attribute>", and all three report as Modified, never as Added or Removed.
            if (lxd1Attributes.HasMappingRestrictions && lxd2Attributes.HasMappingRestrictions && !lxd1Attributes.MappingRestrictions.Equals(lxd2Attributes.MappingRestrictions))
            {
                report(@"Modified: MappingRestrictions attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Attributes.MappingRestrictions, lxd2Attributes.MappingRestrictions);
                differencesCount++;
            }

            if (lxd1Attributes.HasMappingRestrictions && !lxd2Attributes.HasMappingRestrictions)
            {
                report(@"Modified: MappingRestrictions attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Attributes.MappingRestrictions, "<missing attribute>");
                differencesCount++;
            }

            if (!lxd1Attributes.HasMappingRestrictions && lxd2Attributes.HasMappingRestrictions)
            {
                report(@"Modified: MappingRestrictions attribute in object {0}: ""{1}"" vs. ""{2}""", addressAndName, "<missing attribute>", lxd2Attributes.MappingRestrictions);
                differencesCount++;
            }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares the bit text lists the two elements resolve to, with entries keyed on BitPos
        /// only. A position missing on one side is one Removed or Added line. The text (CDATA) of
        /// entries at the same position on both sides is not compared, so changing only a bit's
        /// description is not reported.
        /// </summary>
        private static int CompareBitTextList(LXDObjectElementsGroup lxd1ObjectElementsGroup, LXDObjectElementsGroup lxd2ObjectElementsGroup, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1BitTextList = LXDServiceProvider.ResolveTemplateElement<LXDBitTextList>(lxd1ObjectElementsGroup);
            var lxd2BitTextList = LXDServiceProvider.ResolveTemplateElement<LXDBitTextList>(lxd2ObjectElementsGroup);
            if (lxd1BitTextList == null && lxd2BitTextList != null)
            {
                report(@"Added: BitTextList in object {0}", addressAndName);
                differencesCount++;
            }

            if (lxd1BitTextList != null && lxd2BitTextList == null)
            {
                report(@"Removed: BitTextList in object {0}", addressAndName);
                differencesCount++;
            }

            if (lxd1BitTextList != null && lxd2BitTextList != null)
            {
                foreach (var lxdBitText in lxd1BitTextList.BitTexts)
                {
                    LXDBitText lxd2BitText = null;
                    // Each entry is looked up by a linear scan. Duplicate BitPos entries all match
                    // the first equal entry on the other side, so they never count as removed or
                    // added.
                    foreach (var lxd2Bittext in lxd2BitTextList.BitTexts)
                    {
                        if (lxd2Bittext.BitPos.Equals(lxdBitText.BitPos))
                        {
                            lxd2BitText = lxd2Bittext;
                            break;
                        }
                    }

                    if (lxd2BitText == null)
                    {
                        report(@"Removed: BitTextList.BitText in object {0}: ""{1} [BitPos={2}]""", addressAndName, lxdBitText.CDATA, lxdBitText.BitPos);
                        differencesCount++;
                    }
                }

                foreach (var lxdBitText in lxd2BitTextList.BitTexts)
                {
                    LXDBitText lxd2BitText = null;
                    foreach (var lxd2Bittext in lxd1BitTextList.BitTexts)
                    {
                        if (lxd2Bittext.BitPos.Equals(lxdBitText.BitPos))
                        {
                            lxd2BitText = lxd2Bittext;
                            break;
                        }
                    }

                    if (lxd2BitText == null)
                    {
                        report(@"Added: BitTextList.BitText in object {0}: ""{1} [BitPos={2}]""", addressAndName, lxdBitText.CDATA, lxdBitText.BitPos);
                        differencesCount++;
                    }
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares the Unit child each element resolves to, found by element name instead of type.
        /// A unit on one side only is an addition or removal. Two units differ when their CDATA
        /// text differs under Equals, for example "rpm" against "1/min".
        /// </summary>
        private static int CompareUnit(LXDObjectElementsGroup lxd1ObjectElementsGroup, LXDObjectElementsGroup lxd2ObjectElementsGroup, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1Unit = LXDServiceProvider.ResolveTemplateElement(lxd1ObjectElementsGroup, @"Unit");
            var lxd2Unit = LXDServiceProvider.ResolveTemplateElement(lxd2ObjectElementsGroup, @"Unit");
            if (lxd1Unit == null && lxd2Unit != null)
            {
                report(@"Added: Unit in object {0}: ""{1}""", addressAndName, lxd2Unit.CDATA);
                differencesCount++;
            }

            if (lxd1Unit != null && lxd2Unit == null)
            {
                report(@"Removed: Unit in object {0}: ""{1}""", addressAndName, lxd1Unit.CDATA);
                differencesCount++;
            }

            if (lxd1Unit != null && lxd2Unit != null && !lxd1Unit.CDATA.Equals(lxd2Unit.CDATA))
            {
                report(@"Modified: Unit in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Unit.CDATA, lxd2Unit.CDATA);
                differencesCount++;
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares the Value attribute of the resolved Default element. The add and remove lines
        /// print the value from the side that has it. When both are present, the first value's
        /// Equals is used, so a null value from GetAttributeValue on lxd1 would throw and Compare
        /// would return -1.
        /// </summary>
        private static int CompareDefault(LXDObjectElementsGroup lxd1ObjectElementsGroup, LXDObjectElementsGroup lxd2ObjectElementsGroup, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1Default = LXDServiceProvider.ResolveTemplateElement(lxd1ObjectElementsGroup, @"Default");
            var lxd2Default = LXDServiceProvider.ResolveTemplateElement(lxd2ObjectElementsGroup, @"Default");
            if (lxd1Default == null && lxd2Default != null)
            {
                report(@"Added: Default value in object {0}: ""{1}""", addressAndName, lxd2Default.GetAttributeValue(@"Value"));
                differencesCount++;
            }

            if (lxd1Default != null && lxd2Default == null)
            {
                report(@"Removed: Default value in object {0}: ""{1}""", addressAndName, lxd1Default.GetAttributeValue(@"Value"));
                differencesCount++;
            }

            if (lxd1Default != null && lxd2Default != null)
            {
                var lxd1DefaultValue = lxd1Default.GetAttributeValue(@"Value");
                var lxd2DefaultValue = lxd2Default.GetAttributeValue(@"Value");
                if (!lxd1DefaultValue.Equals(lxd2DefaultValue))
                {
                    report(@"Modified: Default value in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1DefaultValue, lxd2DefaultValue);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares how each element defines its allowed values, as Limits or as a SelectList. On
        /// lxd1, Limits take precedence and a SelectList is only looked at when there are no
        /// Limits. On lxd2, each branch first looks for the same kind lxd1 uses. Switching kind
        /// counts one Modified difference and losing the definition counts one Removed.
        /// </summary>
        private static int CompareValueRange(LXDElement lxd1Element, LXDElement lxd2Element, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1Limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxd1Element);
            var lxd2Limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxd2Element);
            var lxd1SelectList = LXDServiceProvider.ResolveTemplateElement<LXDSelectList>(lxd1Element);
            var lxd2SelectList = LXDServiceProvider.ResolveTemplateElement<LXDSelectList>(lxd2Element);
            if (lxd1Limits != null)
            {
                if (lxd2Limits != null)
                {
                    differencesCount += CompareLimits(lxd1Limits, lxd2Limits, report, addressAndName);
                }
                else if (lxd2SelectList != null)
                {
                    report(@"Modified: Value range definition in object {0}: Limits vs. SelectList", addressAndName);
                    differencesCount++;
                }
                else
                {
                    // Step is printed only when it is not null; an empty Step still prints as
                    // Step="".
                    if (lxd1Limits.Step == null)
                    {
                        report(@"Removed: Limits in object {0}: LowLimit=""{1}"", HighLimit=""{2}""", addressAndName, lxd1Limits.LowLimit, lxd1Limits.HighLimit);
                    }
                    else
                    {
                        report(@"Removed: Limits in object {0}: LowLimit=""{1}"", HighLimit=""{2}"", Step=""{3}""", addressAndName, lxd1Limits.LowLimit, lxd1Limits.HighLimit, lxd1Limits.Step);
                    }

                    differencesCount++;
                }
            }
            else if (lxd1SelectList != null)
            {
                if (lxd2SelectList != null)
                {
                    differencesCount += CompareSelectLists(lxd1SelectList, lxd2SelectList, report, addressAndName);
                }
                else if (lxd2Limits != null)
                {
                    report(@"Modified: Value range definition in object {0}: SelectList vs. Limits", addressAndName);
                    differencesCount++;
                }
                else
                {
                    report(@"Removed: SelectList in object {0}", addressAndName);
                    differencesCount++;
                }
            }
            else
            {
                // With no definition on lxd1, each definition found on lxd2 is reported
                // separately, so an lxd2 element with both Limits and a SelectList raises the
                // count by two.
                if (lxd2Limits != null)
                {
                    if (lxd2Limits.Step == null)
                    {
                        report(@"Added: Limits in object {0}: LowLimit=""{1}"", HighLimit=""{2}""", addressAndName, lxd2Limits.LowLimit, lxd2Limits.HighLimit);
                    }
                    else
                    {
                        report(@"Added: Limits in object {0}: LowLimit=""{1}"", HighLimit=""{2}"", Step=""{3}""", addressAndName, lxd2Limits.LowLimit, lxd2Limits.HighLimit, lxd2Limits.Step);
                    }

                    differencesCount++;
                }

                if (lxd2SelectList != null)
                {
                    report(@"Added: SelectList in object {0}", addressAndName);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares two select lists by their Value keys. A value missing from lxd2 is Removed and
        /// a value new in lxd2 is Added, while the display text (CDATA) of a value present on both
        /// sides is not compared. Example: values 0,1,2 against 0,1,3 gives one removal for 2 and
        /// one addition for 3.
        /// </summary>
        private static int CompareSelectLists(LXDSelectList lxd1SelectList, LXDSelectList lxd2SelectList, Report report, string addressAndName)
        {
            var differencesCount = 0;
            foreach (var lxdSelectText in lxd1SelectList.SelectTexts)
            {
                LXDSelectText lxd2SelectText = null;
                foreach (var selectText in lxd2SelectList.SelectTexts)
                {
                    if (selectText.Value.Equals(lxdSelectText.Value))
                    {
                        lxd2SelectText = selectText;
                        break;
                    }
                }

                if (lxd2SelectText == null)
                {
                    report(@"Removed: SelectList.SelextText in object {0}: ""{1} [{2}]""", addressAndName, lxdSelectText.CDATA, lxdSelectText.Value);
                    differencesCount++;
                }
            }

            foreach (var lxdSelectText in lxd2SelectList.SelectTexts)
            {
                LXDSelectText lxd2SelectText = null;
                foreach (var selectText in lxd1SelectList.SelectTexts)
                {
                    if (selectText.Value.Equals(lxdSelectText.Value))
                    {
                        lxd2SelectText = selectText;
                        break;
                    }
                }

                if (lxd2SelectText == null)
                {
                    report(@"Added: SelectList.SelextText in object {0}: ""{1} [{2}]""", addressAndName, lxdSelectText.CDATA, lxdSelectText.Value);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares LowLimit, HighLimit and Step as strings, each with the same three exclusive
        /// cases, and treats null and empty alike as absent. Because the comparison is textual,
        /// "10" against "10.0" counts as Modified, while null against "" counts as nothing.
        /// </summary>
        private static int CompareLimits(LXDLimits lxd1Limits, LXDLimits lxd2Limits, Report report, string addressAndName)
        {
            var differencesCount = 0;
            if (string.IsNullOrEmpty(lxd1Limits.LowLimit) && !string.IsNullOrEmpty(lxd2Limits.LowLimit))
            {
                report(@"Added: Limits.LowLimit in object {0}: ""{1}""", addressAndName, lxd2Limits.LowLimit);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.LowLimit) && string.IsNullOrEmpty(lxd2Limits.LowLimit))
            {
                report(@"Removed: Limits.LowLimit in object {0}: ""{1}""", addressAndName, lxd1Limits.LowLimit);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.LowLimit) && !string.IsNullOrEmpty(lxd2Limits.LowLimit) && !lxd1Limits.LowLimit.Equals(lxd2Limits.LowLimit))
            {
                report(@"Modified: Limits.LowLimit in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Limits.LowLimit, lxd2Limits.LowLimit);
                differencesCount++;
            }

            if (string.IsNullOrEmpty(lxd1Limits.HighLimit) && !string.IsNullOrEmpty(lxd2Limits.HighLimit))
            {
                report(@"Added: Limits.HighLimit in object {0}: ""{1}""", addressAndName, lxd2Limits.HighLimit);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.HighLimit) && string.IsNullOrEmpty(lxd2Limits.HighLimit))
            {
                report(@"Removed: Limits.HighLimit in object {0}: ""{1}""", addressAndName, lxd1Limits.HighLimit);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.HighLimit) && !string.IsNullOrEmpty(lxd2Limits.HighLimit) && !lxd1Limits.HighLimit.Equals(lxd2Limits.HighLimit))
            {
                report(@"Modified: Limits.HighLimit in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Limits.HighLimit, lxd2Limits.HighLimit);
                differencesCount++;
            }

            if (string.IsNullOrEmpty(lxd1Limits.Step) && !string.IsNullOrEmpty(lxd2Limits.Step))
            {
                report(@"Added: Limits.Step in object {0}: ""{1}""", addressAndName, lxd2Limits.Step);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.Step) && string.IsNullOrEmpty(lxd2Limits.Step))
            {
                report(@"Removed: Limits.Step in object {0}: ""{1}""", addressAndName, lxd1Limits.Step);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1Limits.Step) && !string.IsNullOrEmpty(lxd2Limits.Step) && !lxd1Limits.Step.Equals(lxd2Limits.Step))
            {
                report(@"Modified: Limits.Step in object {0}: ""{1}"" vs. ""{2}""", addressAndName, lxd1Limits.Step, lxd2Limits.Step);
                differencesCount++;
            }

            return differencesCount;
        }

        /// <summary>
        /// If either element's ParameterType comes back null, the dereference below throws and
        /// Compare reports -1. Value is compared directly. DisplayAttribute and Display treat null
        /// and empty as absent and print "NULL or empty" for that side. Every difference here is
        /// reported as Modified.
        /// </summary>
        private static int CompareParameterType(LXDElement lxd1Element, LXDElement lxd2Element, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1ParameterType = LXDServiceProvider.ResolveTemplateElement<LXDParameterType>(lxd1Element);
            var lxd2ParameterType = LXDServiceProvider.ResolveTemplateElement<LXDParameterType>(lxd2Element);
            if (!lxd1ParameterType.Value.Equals(lxd2ParameterType.Value))
            {
                report(@"Modified: ParameterType in object {0}: {1} vs. {2}", addressAndName, lxd1ParameterType.Value, lxd2ParameterType.Value);
                differencesCount++;
            }

            if (string.IsNullOrEmpty(lxd1ParameterType.DisplayAttribute) && !string.IsNullOrEmpty(lxd2ParameterType.DisplayAttribute))
            {
                report(@"Modified: ParameterType.DisplayAttribute in object {0}: {1} vs. {2}", addressAndName, @"NULL or empty", lxd2ParameterType.DisplayAttribute);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1ParameterType.DisplayAttribute) && string.IsNullOrEmpty(lxd2ParameterType.DisplayAttribute))
            {
                report(@"Modified: ParameterType.DisplayAttribute in object {0}: {1} vs. {2}", addressAndName, lxd1ParameterType.DisplayAttribute, @"NULL or empty");
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1ParameterType.DisplayAttribute) && !string.IsNullOrEmpty(lxd2ParameterType.DisplayAttribute) && !lxd1ParameterType.DisplayAttribute.Equals(lxd2ParameterType.DisplayAttribute))
            {
                report(@"Modified: ParameterType.DisplayAttribute in object {0}: {1} vs. {2}", addressAndName, lxd1ParameterType.DisplayAttribute, lxd2ParameterType.DisplayAttribute);
                differencesCount++;
            }

            if (string.IsNullOrEmpty(lxd1ParameterType.Display) && !string.IsNullOrEmpty(lxd2ParameterType.Display))
            {
                report(@"Modified: ParameterType.Display in object {0}: {1} vs. {2}", addressAndName, @"NULL or empty", lxd2ParameterType.Display);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1ParameterType.Display) && string.IsNullOrEmpty(lxd2ParameterType.Display))
            {
                report(@"Modified: ParameterType.Display in object {0}: {1} vs. {2}", addressAndName, lxd1ParameterType.Display, @"NULL or empty");
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1ParameterType.Display) && !string.IsNullOrEmpty(lxd2ParameterType.Display) && !lxd1ParameterType.Display.Equals(lxd2ParameterType.Display))
            {
                report(@"Modified: ParameterType.Display in object {0}: {1} vs. {2}", addressAndName, lxd1ParameterType.Display, lxd2ParameterType.Display);
                differencesCount++;
            }

            return differencesCount;
        }

        /// <summary>
        /// Has the same precondition as CompareParameterType, but for DataType. A different Value
        /// counts once and skips ByteLength, so a type change that also changes the byte length is
        /// still a single difference. ByteLength is compared only when Value matches, with null and
        /// empty as absent.
        /// </summary>
        private static int CompareDataType(LXDElement lxd1Element, LXDElement lxd2Element, Report report, string addressAndName)
        {
            var differencesCount = 0;
            var lxd1DataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxd1Element);
            var lxd2DataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxd2Element);
            if (!lxd1DataType.Value.Equals(lxd2DataType.Value))
            {
                report(@"Modified: DataType in object {0}: {1} vs. {2}", addressAndName, lxd1DataType.Value, lxd2DataType.Value);
                differencesCount++;
            }
            else
            {
                if (string.IsNullOrEmpty(lxd1DataType.ByteLength) && !string.IsNullOrEmpty(lxd2DataType.ByteLength))
                {
                    report(@"Modified: DatyType.ByteLength in object {0}: {1} vs. {2}", addressAndName, @"NULL or empty", lxd2DataType.ByteLength);
                    differencesCount++;
                }

                if (!string.IsNullOrEmpty(lxd1DataType.ByteLength) && string.IsNullOrEmpty(lxd2DataType.ByteLength))
                {
                    report(@"Modified: DatyType.ByteLength in object {0}: {1} vs. {2}", addressAndName, lxd1DataType.ByteLength, @"NULL or empty");
                    differencesCount++;
                }

                if (!string.IsNullOrEmpty(lxd1DataType.ByteLength) && !string.IsNullOrEmpty(lxd2DataType.ByteLength) && !lxd1DataType.ByteLength.Equals(lxd2DataType.ByteLength))
                {
                    report(@"Modified: DatyType.ByteLength in object {0}: {1} vs. {2}", addressAndName, lxd1DataType.ByteLength, lxd2DataType.ByteLength);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Compares two record objects. The sub-object zero name is handled first: a null on one
        /// side is Removed or Added, while an empty string counts as present. Named sub-objects are
        /// then matched on SubIndex through GetRecordSubObject, and matched pairs get the full set
        /// of element checks.
        /// </summary>
        private static int CompareRecordObject(LXDObject lxd1Object, LXDObject lxd2Object, Report report)
        {
            var differencesCount = 0;
            var lxd1ZeroName = lxd1Object.SubObjectRecord.SubObjectZeroName;
            var lxd2ZeroName = lxd2Object.SubObjectRecord.SubObjectZeroName;
            if (lxd1ZeroName != null && lxd2ZeroName == null)
            {
                report(@"Removed: SubObject 0x{0:X4}:{1} ""{2}""", lxd1Object.Index, 0, lxd1ZeroName);
                differencesCount++;
            }
            else if (lxd1ZeroName == null && lxd2ZeroName != null)
            {
                report(@"Added: SubObject 0x{0:X4}:{1} ""{2}""", lxd2Object.Index, 0, lxd2ZeroName);
                differencesCount++;
            }
            else if (lxd1ZeroName != null && lxd2ZeroName != null && !lxd1ZeroName.Equals(lxd2ZeroName))
            {
                // Only the new name from lxd2 is printed for a changed sub-object zero name; the
                // lxd1 name does not appear in the line.
                report(@"Modified: SubObject 0x{0:X4}:{1} ""{2}""", lxd2Object.Index, 0, lxd2ZeroName);
                differencesCount++;
            }

            foreach (var subObject in lxd1Object.SubObjectRecord.SubObjects)
            {
                var recordSubObject = lxd2Object.SubObjectRecord.GetRecordSubObject(subObject.SubIndex);
                if (recordSubObject == null)
                {
                    report(@"Removed: SubObject 0x{0:X4}:{1} ""{2}""", lxd1Object.Index, subObject.SubIndex, subObject.Name);
                    differencesCount++;
                }
                else
                {
                    // lxd2Object is passed only so the report lines can be labeled with its Index.
                    differencesCount += CompareSingleRecordSubObject(lxd2Object, subObject, recordSubObject, report);
                }
            }

            // Reverse pass: sub-indexes present only in lxd2 are Added.
            foreach (var subObject in lxd2Object.SubObjectRecord.SubObjects)
            {
                var recordSubObject = lxd1Object.SubObjectRecord.GetRecordSubObject(subObject.SubIndex);
                if (recordSubObject == null)
                {
                    report(@"Added: SubObject 0x{0:X4}:{1} ""{2}""", lxd2Object.Index, subObject.SubIndex, subObject.Name);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Runs the same seven element comparers as CompareSimpleObject on one pair of record
        /// sub-objects with equal SubIndex. The label adds the decimal sub index to the hex object
        /// index, with the name taken from lxd2's sub-object. For example, Index 0x3000 and
        /// SubIndex 2 named "Gain" give 0x3000:2 "Gain".
        /// </summary>
        private static int CompareSingleRecordSubObject(
          LXDObject lxd2Object,
          LXDSingleRecordSubObject lxd1SubObject,
          LXDSingleRecordSubObject lxd2SubObject,
          Report report)
        {
            var differencesCount = 0;
            var addressAndName = @"0x" + lxd2Object.Index.ToString("X4") + @":" + lxd2SubObject.SubIndex.ToString() + @" """ + lxd2SubObject.Name + @"""";
            differencesCount += CompareDataType(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareParameterType(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareValueRange(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareDefault(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareUnit(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareBitTextList(lxd1SubObject, lxd2SubObject, report, addressAndName);
            differencesCount += CompareAttributes(lxd1SubObject, lxd2SubObject, report, addressAndName);
            return differencesCount;
        }

        /// <summary>
        /// Compares two array objects in four steps. First comes the sub-object zero name, as for
        /// records, then the element checks on the array object itself, then the Count of each
        /// SubObjectArray, then the sub-objects matched on SubIndex through GetArraySubObject.
        /// Count is checked apart from the per-sub-object matching, so one change to the array can
        /// be reported both ways and count twice.
        /// </summary>
        private static int CompareArrayObject(LXDObject lxd1Object, LXDObject lxd2Object, Report report)
        {
            var differencesCount = 0;
            var lxd1ZeroName = lxd1Object.SubObjectArray.SubObjectZeroName;
            var lxd2ZeroName = lxd2Object.SubObjectArray.SubObjectZeroName;
            if (lxd1ZeroName != null && lxd2ZeroName == null)
            {
                report(@"Removed: SubObject 0x{0}:{1} ""{2}""", lxd1Object.Index.ToString("X4"), 0, lxd1ZeroName);
                differencesCount++;
            }
            else if (lxd1ZeroName == null && lxd2ZeroName != null)
            {
                report(@"Added: SubObject 0x{0}:{1} ""{2}""", lxd2Object.Index.ToString("X4"), 0, lxd2ZeroName);
                differencesCount++;
            }
            else if (lxd1ZeroName != null && lxd2ZeroName != null && !lxd1ZeroName.Equals(lxd2ZeroName))
            {
                report(@"Modified: SubObject 0x{0}:{1} ""{2}""", lxd2Object.Index.ToString("X4"), 0, lxd2ZeroName);
                differencesCount++;
            }

            // The labels for DataType and ParameterType are built from lxd1's name and the rest
            // from lxd2's. Both objects share the Index, so the labels read the same unless the
            // name changed.
            differencesCount += CompareDataType(lxd1Object, lxd2Object, report, "0x" + lxd1Object.Index.ToString("X4") + " \"" + lxd1Object.Name + "\"");
            differencesCount += CompareParameterType(lxd1Object, lxd2Object, report, "0x" + lxd1Object.Index.ToString("X4") + " \"" + lxd1Object.Name + "\"");
            differencesCount += CompareValueRange(lxd1Object, lxd2Object, report, "0x" + lxd2Object.Index.ToString("X4") + " \"" + lxd2Object.Name + "\"");
            differencesCount += CompareDefault(lxd1Object, lxd2Object, report, "0x" + lxd2Object.Index.ToString("X4") + " \"" + lxd2Object.Name + "\"");
            differencesCount += CompareUnit(lxd1Object, lxd2Object, report, "0x" + lxd2Object.Index.ToString("X4") + " \"" + lxd2Object.Name + "\"");
            differencesCount += CompareBitTextList(lxd1Object, lxd2Object, report, "0x" + lxd2Object.Index.ToString("X4") + " \"" + lxd2Object.Name + "\"");
            differencesCount += CompareAttributes(lxd1Object, lxd2Object, report, "0x" + lxd2Object.Index.ToString("X4") + " \"" + lxd2Object.Name + "\"");
            // Example: Count 3 against 4 prints "3 vs. 4" and adds one, whatever the sub-object
            // loops below find.
            if (lxd1Object.SubObjectArray.Count != lxd2Object.SubObjectArray.Count)
            {
                report(@"Modified: Count of sub objects in object array 0x{0:X4}: {1} vs. {2}", lxd1Object.Index, lxd1Object.SubObjectArray.Count, lxd2Object.SubObjectArray.Count);
                differencesCount++;
            }

            foreach (var subObject in lxd1Object.SubObjectArray.SubObjects)
            {
                var arraySubObject = lxd2Object.SubObjectArray.GetArraySubObject(subObject.SubIndex);
                if (arraySubObject == null)
                {
                    // Array sub-objects are labeled by their CDATA text, not by a Name.
                    report(@"Removed: SubObject 0x{0:X4}:{1} ""{2}""", lxd1Object.Index, subObject.SubIndex, subObject.CDATA);
                    differencesCount++;
                }
                else
                {
                    differencesCount += CompareSingleArraySubObject(lxd2Object, subObject, arraySubObject, report);
                }
            }

            foreach (var subObject in lxd2Object.SubObjectArray.SubObjects)
            {
                var arraySubObject = lxd1Object.SubObjectArray.GetArraySubObject(subObject.SubIndex);
                if (arraySubObject == null)
                {
                    report(@"Added: SubObject 0x{0}:{1} ""{2}""", lxd2Object.Index.ToString("X4"), subObject.SubIndex, subObject.CDATA);
                    differencesCount++;
                }
            }

            return differencesCount;
        }

        /// <summary>
        /// Only DefaultValue is compared for a matched pair of array sub-objects, with null and
        /// empty treated as absent. Every line is labeled with lxd2's Index, SubIndex and CDATA,
        /// including the Removed case. Only the Modified line prints the two values.
        /// </summary>
        private static int CompareSingleArraySubObject(
          LXDObject lxd2Object,
          LXDSingleArraySubObject lxd1SubObject,
          LXDSingleArraySubObject lxd2SubObject,
          Report report)
        {
            var differencesCount = 0;
            if (string.IsNullOrEmpty(lxd1SubObject.DefaultValue) && !string.IsNullOrEmpty(lxd2SubObject.DefaultValue))
            {
                report(@"Added: DefaultValue for object 0x{0:X4}:{1} ""{2}""", lxd2Object.Index, lxd2SubObject.SubIndex, lxd2SubObject.CDATA);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1SubObject.DefaultValue) && string.IsNullOrEmpty(lxd2SubObject.DefaultValue))
            {
                report(@"Removed: DefaultValue for object 0x{0:X4}:{1} ""{2}""", lxd2Object.Index, lxd2SubObject.SubIndex, lxd2SubObject.CDATA);
                differencesCount++;
            }

            if (!string.IsNullOrEmpty(lxd1SubObject.DefaultValue) && !string.IsNullOrEmpty(lxd2SubObject.DefaultValue) && !lxd1SubObject.DefaultValue.Equals(lxd2SubObject.DefaultValue))
            {
                report(@"Modified: DefaultValue for object 0x{0:X4}:{1} ""{2}"": {3} vs. {4}", lxd2Object.Index, lxd2SubObject.SubIndex, lxd2SubObject.CDATA, lxd1SubObject.DefaultValue, lxd2SubObject.DefaultValue);
                differencesCount++;
            }

            return differencesCount;
        }

        #endregion
    }
}
