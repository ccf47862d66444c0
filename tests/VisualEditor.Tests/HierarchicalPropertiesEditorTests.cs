/*
 * Runs the hierarchical properties editor, created by the component manager from its type guid,
 * over a hand-made flat list of two INT properties. It checks the rows the editor's TreeTableView
 * shows, and that a value set on a row's cell lands in the list entry. ElementList is both the
 * provider and the properties it provides. Its enumerations, AddEntry, GetEntry and IsEqual work,
 * and every other member throws NotSupportedException. Property nodes are also created by type
 * guid, so both node and editor types must be found in the plug-ins beside the test assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualEditor.Tests
{
   public class HierarchicalPropertiesEditorTests
   {
      private static readonly Guid HierarchicalPropertiesEditorTypeGuid = new Guid("{a15a6199-3510-4354-82e1-b76aae587ffd}");
      private static readonly Guid PropertyNodeTypeGuid = new Guid("{1626D958-CC88-4833-AD94-2FE3D1CA1A4A}");

      static HierarchicalPropertiesEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HierarchicalPropertiesEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The frame's properties as a flat list of entries, made for the test (the visual object's own
      /// container is out for now); the editor asks it for its entries and, to change one, for the entry by id.</summary>
      private class ElementList : IHierarchicalProperties, IHierarchicalPropertiesProvider
      {
         /// <summary>
         /// Entries keep their insertion order, and Entries and EntriesFlat expose this same list,
         /// so there are no child levels.
         /// </summary>
         private readonly List<IHierarchicalPropertiesNodeBase> _entries = new List<IHierarchicalPropertiesNodeBase>();

         /// <summary>
         /// Returns itself both for reading and for modifying, so the editor's changes act directly
         /// on this list.
         /// </summary>
         public object GetHierarchicalProperties(bool bToModify) => this;

         public IEnumerable<IHierarchicalPropertiesNodeBase> Entries => _entries;
         public IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries => Enumerable.Empty<IHierarchicalPropertiesNodeBase>();
         public IEnumerable<IHierarchicalPropertiesNodeBase> StandardPropertyEntries => Enumerable.Empty<IHierarchicalPropertiesNodeBase>();
         public IEnumerable<IHierarchicalPropertiesNodeBase> EntriesFlat => _entries;
         /// <summary>
         /// This is a linear search and gives null for an unknown id.
         /// </summary>
         public IHierarchicalPropertiesNodeBase GetEntry(long id) => _entries.FirstOrDefault(entry => entry.Id == id);

         public long AddEntry(IHierarchicalPropertiesNodeBase newEntry, long lParentId = -1)
         {
            // Ids are 1-based positions: Speed gets 1 and Limit gets 2. Since RemoveEntry throws,
            // no id can be handed out twice.
            newEntry.Id = _entries.Count + 1;
            // The parent id is only stored; nothing in this list reads it.
            newEntry.ParentId = lParentId;
            _entries.Add(newEntry);
            return newEntry.Id;
         }

         public long InsertEntry(IHierarchicalPropertiesNodeBase newEntry, int iInsertPosition) => throw new NotSupportedException();
         public long AddEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId) => throw new NotSupportedException();
         public long InsertEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId, int iInsertPosition) => throw new NotSupportedException();
         public void RemoveEntry(long id) => throw new NotSupportedException();
         public IHierarchicalPropertiesNodeBase RestoreId(IHierarchicalPropertiesNodeBase node, long lNewId) => throw new NotSupportedException();
         public string GetPositionText(long nPosition) => throw new NotSupportedException();
         public string GetContentString(ref long nPosition, ref int Length, bool bWord) => throw new NotSupportedException();
         /// <summary>
         /// Equality is reference identity.
         /// </summary>
         public bool IsEqual(IHierarchicalProperties other) => ReferenceEquals(this, other);
         public ITextDocument GetTextDocument() => throw new NotSupportedException();
      }

      /// <summary>
      /// Fills a node's name, variable type and a text value. The assertions compare the value with
      /// strings.
      /// </summary>
      private static IHierarchicalPropertiesNodeBase CreateProperty(string stName, string stVariableType, string stValue)
      {
         var node = Assert.IsAssignableFrom<IHierarchicalPropertiesNodeBase>(ComponentManager.Singleton.CreateInstance(PropertyNodeTypeGuid));
         node.DataEntry.Name = stName;
         node.DataEntry.VariableType = stVariableType;
         node.DataEntry.GenericValue.EditorType = EditorType.Text;
         node.DataEntry.GenericValue.Value = stValue;
         return node;
      }

      /// <summary>The host creates the frame parameters' editor by its type guid: it shows a row per property of the
      /// element list with the property's name and value, and a value typed into a row reaches the list's entry
      /// (the editor reports the change with the entry's old and new value).</summary>
      [Fact]
      public void TheEditorShowsTheListsPropertiesAndAChangedValueReachesIt()
      {
         var list = new ElementList();
         list.AddEntry(CreateProperty("Speed", "INT", "10"));
         // Keeps Limit's id (2) to look the entry up after the edit.
         long lLimit = list.AddEntry(CreateProperty("Limit", "INT", "100"));

         var editor = Assert.IsAssignableFrom<IHierarchicalPropertiesEditor>(ComponentManager.Singleton.CreateInstance(HierarchicalPropertiesEditorTypeGuid));
         HierarchicalPropertiesNodeModifiedEventArgs modified = null;
         // The handler is attached before Initialize, so any modification the editor reports is
         // captured.
         editor.NodeModified += (sender, e) => modified = e;
         editor.Initialize(list, null, HierarchicalPropertiesEditorMode.Full);

         // Single fails unless exactly one TreeTableView is a direct child of the editor's
         // control.
         ITreeTableModel model = editor.Control.Controls.OfType<TreeTableView>().Single().Model;
         // Columns are found by title rather than by index, and Single fails if a title is missing
         // or repeated.
         int nPropertyColumn = Enumerable.Range(0, model.ColumnCount).Single(i => model.GetColumnName(i) == "Hierarchical Properties Column Property");
         int nValueColumn = Enumerable.Range(0, model.ColumnCount).Single(i => model.GetColumnName(i) == "Hierarchical Properties Column Value");
         // The sentinel's children are the rows, one per entry.
         ITreeTableNode sentinel = model.Sentinel;
         Assert.Equal(2, sentinel.ChildCount);
         Assert.Equal(new object[] { "Speed", "Limit" }, new[] { sentinel.GetChild(0).GetValue(nPropertyColumn), sentinel.GetChild(1).GetValue(nPropertyColumn) });
         Assert.Equal("100", sentinel.GetChild(1).GetValue(nValueColumn));

         // Typing into the value cell of Limit's row goes through the editor to the list entry
         // with id 2.
         sentinel.GetChild(1).SetValue(nValueColumn, "250");

         Assert.Equal("250", list.GetEntry(lLimit).DataEntry.GenericValue.Value);
         // Only the edited entry changes; Speed keeps its value.
         Assert.Equal("10", list.Entries.First().DataEntry.GenericValue.Value);
         Assert.NotNull(modified);
      }
   }
}
