/*
 * Drives two editor components through test doubles. The localization test builds a two-language
 * table and wraps it in Content. It hands the table to LocalizationControl through HostControl,
 * which records each undoable action in Performed and applies it by calling Redo. A delete can
 * then be checked both in the table and in the recorded actions. The main-form test subclasses
 * MainFormBase and plugs in a Document that logs every standard command it receives. It rebuilds
 * the menu and checks that the Delete command reaches the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using Xunit;

namespace CodeMeterAndVisualTools.Tests
{
    public class VisualToolsTests
    {
        /// <summary>
        /// The id the Delete standard command is compared against in both tests; the control and
        /// the document see only this Guid, not a command object.
        /// </summary>
        static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        [Fact]
        public void LocalizationTableDeletesTheSelectedKeyThroughTheHostsUndo()
        {
            var table = new LocalizationTable(null);
            LocalizationLanguage en = table.AddLanguage("en");
            LocalizationLanguage de = table.AddLanguage("de");
            en.AddText("Hello", "Hello");
            de.AddText("Hello", "Hallo");
            en.AddText("Bye", "Bye");
            // Content is both the host content model and the localization data model, so one
            // object is given to the host and to the control.
            var content = new Content(table);
            var host = new HostControl { LocalizationDataModel = content };
            using (var control = new LocalizationControl(host))
            {
                control.SetModel(content);
                var view = control.Controls.OfType<TreeTableView>().Single();
                // one row per key and the input row for a new key; key column and one per language
                Assert.Equal(3, view.Nodes.Count);
                Assert.Equal("Hallo", view.GetModelNode(view.Nodes[0]).GetValue(1)); // languages sorted: de, en

                // Row 0 is the Hello key, as its de column shows Hallo. Selecting it makes it the
                // target of Delete, and CanExecute must report true before Execute runs.
                view.Nodes[0].Selected = true;
                Assert.True(control.CanExecuteStandardCommand(EditDelete));
                control.ExecuteStandardCommand(EditDelete);

                // Deleting a key removes its text from every language, not only from one column:
                // en and de both lose Hello, while Bye stays.
                Assert.Null(en.GetTextEntry("Hello"));
                Assert.Null(de.GetTextEntry("Hello"));
                Assert.NotNull(en.GetTextEntry("Bye"));
                // Three rows drop to two: the Bye key and the input row.
                Assert.Equal(2, view.Nodes.Count);
                // The delete must go through the host's PerformUndoAction rather than edit the
                // table directly. The action is matched by type name only.
                Assert.Contains(host.Performed, a => a.GetType().Name == "RemoveLocalizationAction");
            }
        }

        [Fact]
        public void MainFormBuildsItsMenuFromTheCommandsAndRoutesThemToTheDocument()
        {
            using (var form = new MainForm())
            {
                var document = new Document();
                form.ControlAndModel = document;
                form.RebuildMenu();
                // Top-level menus are checked in order. The Edit items are compared sorted, so
                // only their set is fixed, not their order.
                Assert.Equal(new[] { "File", "Edit" }, form.MenuBar.Items.Select(i => i.Text));
                Assert.Equal(new[] { "Undo", "Redo", "Cut", "Copy", "Paste", "Delete" }.OrderBy(s => s), form.MenuBar.Items[1].Items.Select(i => i.Text).OrderBy(s => s));

                // No text box has the focus, so Delete goes to the document.
                form.ExecuteCommand(new EditDeleteCommand());
                // Exactly one entry with the Delete id shows that the form routed the command
                // once, and no other command reached the document.
                Assert.Equal(new[] { EditDelete }, document.Executed);
            }
        }

        /// <summary>
        /// A minimal concrete form. Errors throw so they surface as test failures, F1 is not
        /// handled, the command line is ignored, closing is always allowed, and FileExitCommand is
        /// the one additional command.
        /// </summary>
        class MainForm : MainFormBase
        {
            public override string AppName => "Test";
            protected override void Error(string message) => throw new Exception(message);
            protected override bool HandleF1() => false;
            protected override void EvaluateCommandLine() { }
            protected override bool AllowFormClosing() => true;
            protected override IEnumerable<ICommandBase> GetAdditionalCommands() => new ICommandBase[] { new FileExitCommand() };
        }

        /// <summary>
        /// A document double with a bare Panel as its control. It is never modified or read-only,
        /// and both saves return false. Every standard command is accepted and appended to
        /// Executed.
        /// </summary>
        class Document : IControlAndModel
        {
            public readonly List<Guid> Executed = new List<Guid>();
            public Control Control { get; } = new Panel();
            public bool Modified => false;
            public bool Readonly => false;
            public event EventHandler ModifiedChanged { add { } remove { } }
            public void Close() { }
            public bool SaveAs(string stPath) => false;
            public bool Save() => false;
            public void ExecuteStandardCommand(Guid gdCommand) => Executed.Add(gdCommand);
            public bool CanExecuteStandardCommand(Guid gdCommand) => true;
        }

        /// <summary>
        /// A host double. Undoable actions are recorded in Performed and applied at once through
        /// Redo, whose result is returned. Compound-action calls do nothing. Delegates run
        /// synchronously on the calling thread whatever bAsync says, and no selection or focus is
        /// remembered.
        /// </summary>
        class HostControl : IHostLocalizationControl, IHostLocalizationOptions
        {
            public ILocalizationDataModel LocalizationDataModel { get; set; }
            public readonly List<IUndoableActionGAC> Performed = new List<IUndoableActionGAC>();
            public ControlPageType SelectedPageType { get; set; }
            public IHostLocalizationOptions LocalizationOptions => this;
            public ITreeTableViewRenderer Renderer => LabelTreeTableViewRenderer.NormalString;
            public void InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
            public object PerformUndoAction(IUndoableActionGAC action)
            {
                Performed.Add(action);
                return action.Redo();
            }
            public void BeginCompoundAction() { }
            public void EndCompoundAction() { }
            public IEnumerable<string> GetSelectedLocalizations(string fileName) => new string[0];
            public void SetSelectedLocalizations(string fileName, IEnumerable<string> selection) { }
            public FocusLocalization GetFocusedLocalization(string fileName) => null;
            public void SetFocusedLocalization(string fileName, string keyIfFocus, int columnIndex) { }
        }

        /// <summary>
        /// Wraps the table so it serves as host content and localization data at once. Initialize,
        /// Load and CreateNew do nothing, Save returns true and Validate returns null.
        /// </summary>
        class Content : IHostContentModel, ILocalizationDataModel
        {
            public Content(LocalizationTable table) { Localization = table; }
            public LocalizationTable Localization { get; }
            public bool BaseResolutionError => false;
            public void Initialize(bool bReadOnly) { }
            public void Load(string stPath) { }
            public void CreateNew(string destPath, string optBaseVisuProfile) { }
            public bool Save(string stPath) => true;
            public string Validate() => null;
            public bool ReadOnly => false;
            public bool Modified => false;
            public ILocalizationDataModel LocalizationDataModel => this;
            public string OptionalFilePath => null;
            public event EventHandler ModifiedChanged { add { } remove { } }
        }
    }
}
