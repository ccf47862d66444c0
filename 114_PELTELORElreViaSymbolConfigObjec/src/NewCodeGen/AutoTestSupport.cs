/*
 * Runs an automated consistency check on the symbol configuration of the primary project's active
 * application. CheckDataModelsOfActiveApplication builds a DataModelChecker. The checker then
 * makes three data sets: a precompile model taken before compiling, a compiled model, and a second
 * precompile model taken after compiling. It compares the sets pairwise and finally throws if any
 * failure was collected. Each data set is dumped as a debug tree, a textual language model and an
 * XML symbol file. Every output is written to a file under outputDir, registered with the report
 * helper, and kept as a string for ordinal comparison. Errors are gathered in one shared exception
 * list rather than thrown at once, so every step still runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    public static class AutoTestSupport
    {
        /// <summary>
        /// Returns true for specific property names on specific data-model types, and false
        /// otherwise. It is passed as a delegate to DebugDataTreeDumper in DumpDataModel. Checks
        /// use IsAssignableFrom, so subclasses match too; for example, "DataLocation" on any
        /// ExportedVariable or ExportedTypeMember subtype gives true.
        /// </summary>
        private static bool AdditionalBlackList(Type type, string name)
        {
            if (typeof (ExportedVariable).IsAssignableFrom(type) && name == "DataLocation")
                return true;
            if (typeof (AbstractExportedUserDefTypeSignature).IsAssignableFrom(type) && name == "NativeSize")
                return true;
            if (typeof (ExportedTypeMember).IsAssignableFrom(type))
            {
                if (name == "CompilerOffset" || name == "DataLocation")
                    return true;
            }
            if (typeof (ExportedTypesSignature).IsAssignableFrom(type))
            {
                if (name == "OutputAlignment" || name == "OutputDataSize" || name == "OutputSwapSize")
                    return true;
            }
            if (typeof (SymbolConfigDataModel).IsAssignableFrom(type))
            {
                if (name == "Type" || name == "ChecksumCrc32" || name == "TypesWereModified")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The call order matters: GenerateDataModels fills the three data sets, CompareDataModels
        /// reads them, and CheckExceptions runs last so that every failure from both earlier steps
        /// goes into one AggregateException. executionContext is dynamic, so the ReportHelper
        /// members are bound only at run time.
        /// </summary>
        public static void CheckDataModelsOfActiveApplication(dynamic executionContext, string outputDir)
        {
            Action<string> log = s => executionContext.ReportHelper.AddResultInformation(s, 0);
            // AddFile returns a path through an out parameter; it is discarded, and only the
            // registration side effect is used.
            Action<string> registerFile = s => { string path; executionContext.ReportHelper.AddFile(s, out path); };
            log("Checking data models of activeapplication.");
            var checker = new DataModelChecker(log, outputDir, registerFile);
            checker.GenerateDataModels();
            checker.CompareDataModels();
            checker.CheckExceptions();
        }

        /// <summary>
        /// Holds the state shared by one check run: the resolved application, the three data sets
        /// and the list of collected exceptions. Its helper methods (CallProtected, Log,
        /// GetFilePath) are also used by the nested DataSet class.
        /// </summary>
        private class DataModelChecker
        {
            private readonly Action<string> _log;
            /// <summary>
            /// Filled by CallProtected and DumpCompilerMessage instead of throwing, so later
            /// generation and comparison steps still run after a failure.
            /// </summary>
            private readonly List<Exception> _exceptions = new List<Exception>();
            private readonly SymbolConfigObject _instance;
            private readonly Guid _applicationGuid;
            private DataSet _precompileModel;
            private DataSet _compiledModel;
            private DataSet _precompileModelAfterCompile;
            private readonly string _outputDir;
            private readonly Action<string> _registerFile;
            private readonly string _fileBaseName;

            /// <summary>
            /// Fails fast with InvalidOperationException when there is no primary project or no
            /// active application. The checker cannot pick an application to test otherwise.
            /// </summary>
            public DataModelChecker(Action<string> log, string outputDir, Action<string> registerFile)
            {
                _log = log;
                _outputDir = outputDir;
                _registerFile = registerFile;
                IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (activeProject == null)
                {
                    throw new InvalidOperationException("No primary project loaded.");
                }
                _applicationGuid = activeProject.ActiveApplication;
                if (_applicationGuid == Guid.Empty)
                {
                    throw new InvalidOperationException("No active application defined.");
                }
                _instance = Common.GetSymbolConfigObjectForApplication(_applicationGuid);
                // The symbol XML file name without extension is the prefix for every output file
                // made by GetFilePath.
                _fileBaseName = Path.GetFileNameWithoutExtension(_instance.GetXMLFilename());
            }

            /// <summary>
            /// Check exception list
            /// </summary>
            public void CheckExceptions()
            {
                // With an empty list nothing happens. Otherwise all collected failures are thrown
                // together, in the order they were recorded.
                if (_exceptions.Any())
                {
                    throw new AggregateException("Test failed, there were exceptions!", _exceptions);
                }
            }
            
            /// <summary>
            /// Generate data models from prepared environment (uses PreCompile, Compile)
            /// </summary>
            public void GenerateDataModels()
            {
                // Both message categories are cleared first, so entries of these categories left
                // from earlier runs are gone before CheckCompilerMessages runs.
                APEnvironment.MessageStorage.ClearMessages(Common.CompilerMessageCategory);
                APEnvironment.MessageStorage.ClearMessages(SymbolConfigObject.MessageCategory);
                Common.EnsurePrecompileIsUpToDate();
                IPreCompileContext13 pcc = (IPreCompileContext13)APEnvironment.LanguageModelMgr.GetPrecompileContext(_applicationGuid);
                // This set is built before Compile is called. It captures the precompile state as
                // it was before compiling, which is what the before/after comparison in
                // CompareDataModels needs.
                _precompileModel  = new DataSet(this, () => new SymbolConfigPrecompileDataModel(_instance, pcc, false), "Precompile");

                APEnvironment.LanguageModelMgr.Compile(_applicationGuid);

                ICompileContext17 cc = (ICompileContext17)APEnvironment.LanguageModelMgr.GetCompileContext(_applicationGuid);
                _compiledModel  = new DataSet(this, () => new SymbolConfigCompiledDataModel(_instance, cc, null, false), "Compiled");
                // Reuses the same precompile context object pcc after compiling, so
                // CompareDataModels can detect whether compiling changed what the precompile model
                // produces.
                _precompileModelAfterCompile  = new DataSet(this, () => new SymbolConfigPrecompileDataModel(_instance, pcc, false), "Precompile after compile");

                CheckCompilerMessages();
            }

            /// <summary>
            /// Builds "&lt;base&gt;.&lt;compiler version&gt;.&lt;data set name&gt;.&lt;use
            /// case&gt;.xml" inside the output directory. For example, the name "Compiled" with the
            /// use case "lm" gives "&lt;base&gt;.&lt;version&gt;.Compiled.lm.xml".
            /// </summary>
            private string GetFilePath(string name, string usecase)
            {
                string fileName = _fileBaseName + "." + CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly + "." + name + "." + usecase + ".xml";
                return Path.Combine(_outputDir, fileName);
            }

            private void CheckCompilerMessages()
            {
                Common.CheckCompilerMessages(DumpCompilerMessage);
            }

            /// <summary>
            /// Called per message by Common.CheckCompilerMessages. When first is true, one
            /// SymbolConfigException is recorded for the whole batch, and then every message is
            /// logged on its own line.
            /// </summary>
            private void DumpCompilerMessage(IMessage message, IMessageCategory category, bool first)
            {
                if (first)
                {
                    var exception = new SymbolConfigException("There were errors found in the message log!", Severity.Error);
                    _exceptions.Add(exception);
                    Log(exception.Message);
                }
                Log("{0}: {1}: {2}", message.Severity, category.Text, message.Text);
            }

            /// <summary>
            /// Compares the precompile model with the compiled model, and the precompile model with
            /// itself before and after compiling. Both comparisons need GenerateDataModels to have
            /// run first.
            /// </summary>
            internal void CompareDataModels()
            {
                CompareDataSets(_precompileModel, _compiledModel, "Precompile and Compile");
                CompareDataSets(_precompileModel, _precompileModelAfterCompile, "Precompile before and after compile");
            }

            /// <summary>
            /// A difference in the dumped data model is recorded as a failure. Differences in the
            /// language model or the XML file are only logged as warnings and never reach
            /// CheckExceptions.
            /// </summary>
            private void CompareDataSets(DataSet first, DataSet second, string description)
            {
                CallProtected(() => { CompareModels(first.DumpedModel, second.DumpedModel, "Data Model", description); });
                CallProtectedWarning(() => { CompareModels(first.GeneratedLanguageModel, second.GeneratedLanguageModel, "Language Model", description); });
                CallProtectedWarning(() => { CompareModels(first.GeneratedXml, second.GeneratedXml, "XML Symbol File", description); });
            }

            /// <summary>
            /// Ordinal, exact comparison. Two null strings count as equal, so two sets whose
            /// generation failed in the same step do not add a second failure here.
            /// </summary>
            private static void CompareModels(string first, string second, string name, string description)
            {
                if (StringComparer.Ordinal.Equals(first, second))
                {
                    return;
                }
                throw new Exception($"Comparison failed: {name} differs in {description}");
            }

            /// <summary>
            /// Catches and records any exception and returns default(TResult), which is null for
            /// the reference types used by DataSet. The elapsed time is set in finally, so it is
            /// reported for failed calls too.
            /// </summary>
            private TResult CallProtected<TResult>(Func<TResult> factory, out TimeSpan generationTime)
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                try
                {
                    return factory();
                }
                catch (Exception ex)
                {
                    Log(ex.ToString());
                    _exceptions.Add(ex);
                }
                finally
                {
                    generationTime = stopwatch.Elapsed;
                }
                return default(TResult);
            }

            private void CallProtected(Action action)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Log(ex.ToString());
                    _exceptions.Add(ex);
                }
            }

            private void CallProtectedWarning(Action action)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Log("***Warning***: ignored comparison failure: " + ex);
                }
            }
            
            /// <summary>
            /// XmlTextWriter.WriteString escapes markup characters in text, so for example "a&lt;b"
            /// becomes "a&amp;lt;b". The result is safe to embed in the HTML-like report output.
            /// </summary>
            private static string EscapeXmlSpecialChars(string st) 
            {
                using (var writer = new StringWriter()) 
                {
                    using (var xmlWriter = new XmlTextWriter(writer)) 
                    {
                        xmlWriter.WriteString(st);
                        xmlWriter.Flush();
                        return writer.ToString();
                    }
                }
            }

            /// <summary>
            /// Escapes the message, then turns each CRLF into a "&lt;br/&gt;" followed by CRLF. If
            /// the text does not end in CRLF, a final "&lt;br/&gt;" is added, so every logged
            /// message ends with a line break in the report.
            /// </summary>
            private void Log(string message)
            {
                var xmlescaped = EscapeXmlSpecialChars(message).Replace("\r\n", "<br/>\r\n");
                if (!xmlescaped.EndsWith("\r\n", StringComparison.Ordinal))
                {
                    xmlescaped += "<br/>";
                }
                _log(xmlescaped);
            }


            private void Log(string message, params object[] args)
            {
                Log(string.Format(message, args));
            }

            /// <summary>
            /// Produces and keeps the three string outputs for one data model, plus timing
            /// information. Each output is created through CallProtected, so a failure leaves that
            /// field null and is recorded on the checker.
            /// </summary>
            private class DataSet
            {
                private readonly DataModelChecker _checker;
                private readonly SymbolConfigDataModel _dataModel;
                internal readonly string DumpedModel;
                internal readonly string GeneratedLanguageModel;
                internal readonly string GeneratedXml;
                private readonly string _name;

                internal DataSet(DataModelChecker checker, Func<SymbolConfigDataModel> creator, string name)
                {
                    _checker = checker;
                    _name = name;
                    TimeSpan timeDataModelCreation;
                    TimeSpan timeDumpTreeToSB;
                    TimeSpan timeGenerateLanguageModel;
                    TimeSpan timeGenerateXml;
                    // If the creator throws, _dataModel stays null. The three generators below
                    // then return a fixed placeholder text instead of throwing again.
                    _dataModel = checker.CallProtected(creator, out timeDataModelCreation);
                    DumpedModel = checker.CallProtected(DumpDataModel, out timeDumpTreeToSB);
                    GeneratedLanguageModel = checker.CallProtected(GetLanguageModel, out timeGenerateLanguageModel);
                    GeneratedXml = checker.CallProtected(GenerateXmlString, out timeGenerateXml);
                    // Logs the four durations; a step that failed still reports the time it took.
                    _checker.Log("{0}: Init: {1} Dump: {2} LanguageModel: {3} XML: {4}", name, timeDataModelCreation, timeDumpTreeToSB, timeGenerateLanguageModel, timeGenerateXml);
                }

                private string DumpDataModel()
                {
                    if (_dataModel == null)
                    {
                        return "Nothing to dump as creation failed!";
                    }
                    var builder = new StringBuilder();
                    // The XmlWriter is flushed before StringBuilder.ToString. Without the flush,
                    // buffered output would be missing from the result and from the file.
                    using (XmlWriter writer = XmlWriter.Create(builder, DebugDataTreeDumper.DefaultWriterSettings))
                    {
                        var dumper = new DebugDataTreeDumper(writer, AdditionalBlackList, _dataModel);
                        dumper.Dump();
                        writer.Flush();
                        string result = builder.ToString();
                        string fileName = _checker.GetFilePath(_name, "dump");
                        AuthFile.WriteAllText(fileName, result, Encoding.UTF8);
                        _checker._registerFile(fileName);
                        return result;
                    }
                }

                private string GetLanguageModel()
                {
                    if (_dataModel == null)
                    {
                        return "Nothing to dump as creation failed!";
                    }
                    string result = TextualLanguageModelWriter.GetLanguageModel(_dataModel, null);
                    string fileName = _checker.GetFilePath(_name, "lm");
                    AuthFile.WriteAllText(fileName, result, Encoding.UTF8);
                    _checker._registerFile(fileName);
                    return result;
                }

                /// <summary>
                /// Unlike the other two outputs, the XML is written straight to a file by
                /// XmlExportWriter and then read back. The compared string is therefore exactly the
                /// file content.
                /// </summary>
                private string GenerateXmlString()
                {
                    if (_dataModel == null)
                    {
                        return "Nothing to dump as creation failed!";
                    }
                    string fileName = _checker.GetFilePath(_name, "symbols");
                    XmlExportWriter.WriteXmlFile(fileName, _dataModel);
                    string result = AuthFile.ReadAllText(fileName, Encoding.UTF8);
                    _checker._registerFile(fileName);
                    return result;
                }
            }
        }
    }
}
