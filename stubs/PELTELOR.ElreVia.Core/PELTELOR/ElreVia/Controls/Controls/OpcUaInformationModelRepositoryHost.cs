// Stand-in for the IDE platform members that the OPC UA information model repository (part 102) calls
// (the platform host is not rebuilt): its controls (cue text box, icon list box, column width adjuster), the
// hooks of the tree-table editor and of the stored objects. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
   public partial interface IEngine7
   {
      /// <summary>Raised when a console run is ready (it has no user interface to wait for).</summary>
      event EngineStateHandler ConsoleReady;
   }

   public partial interface IEngine9
   {
      /// <summary>Raised once the engine is initialized and the options can be read.</summary>
      event EngineStateHandler Initialized;
   }
}

namespace PELTELOR.ElreVia
{
   public static class OpcUaInformationModelRepositoryExtensions
   {
      /// <summary>Whether an element matches the predicate.</summary>
      public static bool Exists<T>(this IEnumerable<T> items, Predicate<T> match)
      {
         return items.Any(item => match(item));
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public abstract partial class GenericObject2
   {
      /// <summary>
      /// The way a generic collection value is stored: with its items' own types (List2,
      /// Dictionary2); the reader asks CreateSerializableValue for the empty collection.
      /// </summary>
      public virtual GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string stValueName, IArchiveVersionInfo versionInfo, bool bForceNonGeneric, IArchiveReporter reporter)
      {
         return GetSerializableValue(stValueName) is System.Collections.IDictionary ? GenericCollectionSerializationMode.Dictionary2 : GenericCollectionSerializationMode.List2;
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TextBoxTreeTableViewEditor
   {
      /// <summary>The text that an edit of a cell value starts from.</summary>
      protected virtual string ConvertToString(object value) { return value != null ? value.ToString() : null; }

      /// <summary>The cell value of an edited text.</summary>
      protected virtual object ConvertFromString(string stText, Type type) { return stText; }
   }

   public abstract partial class AbstractTreeTableModel
   {
      /// <summary>Sorts the children of a parent node; a null parent sorts the root nodes.</summary>
      public void Sort(ITreeTableNode parent, bool bRootOnly, IComparer comparer)
      {
         UnderlyingModel.Sort(parent ?? UnderlyingModel.Sentinel, bRootOnly, comparer);
      }

      /// <summary>Tells the views that a child node was removed.</summary>
      public void RaiseRemoved(TreeTableModelEventArgs e) { RaiseStructureChanged(e); }
   }

   /// <summary>A text box that shows a cue text while it is empty.</summary>
   public class TextBoxCue : TextBox
   {
      public string CueText { get; set; }

      /// <summary>Whether the cue shows while the box has the focus.</summary>
      public bool ShowEvenIfFocused { get; set; }
   }

   /// <summary>An item of an <see cref="IconListBox"/>: its object (shown as text) and its icon.</summary>
   public class IconListboxItem
   {
      public IconListboxItem(object tag, Icon icon)
      {
         Tag = tag;
         Icon = icon;
      }

      public object Tag { get; private set; }

      public Icon Icon { get; private set; }

      /// <summary>The text the list box shows (the object's, where a derived item does not say otherwise).</summary>
      public virtual string TextToDisplay => Convert.ToString(Tag);

      public override string ToString() { return TextToDisplay; }
   }

   /// <summary>A list box of <see cref="IconListboxItem"/>s.</summary>
   public class IconListBox : ListBox
   {
      public int FixedItemHeight
      {
         get { return ItemHeight; }
         set { ItemHeight = value; }
      }
   }

   /// <summary>
   /// Shares the client width of a tree-table view among its columns: the last column gets the given percentage,
   /// the others share the rest.
   /// </summary>
   public class ColumnWidthAdjuster
   {
      private readonly TreeTableView _view;
      private readonly int _nLastColumnPercent;

      public ColumnWidthAdjuster(TreeTableView view, int nLastColumnPercent)
      {
         _view = view;
         _nLastColumnPercent = nLastColumnPercent;
      }

      private readonly int[] _columnPercents;

      /// <summary>Gives each column its percentage of the view's width (the OPC UA data model (479) passes them).</summary>
      public ColumnWidthAdjuster(TreeTableView view, int[] columnPercents)
      {
         _view = view;
         _columnPercents = columnPercents;
      }

      public void SetColumnsWidths()
      {
         IList<ColumnHeader> columns = _view.Columns;
         if (columns.Count == 0)
            return;
         int nWidth = _view.ClientSize.Width;
         if (_columnPercents != null)
         {
            for (int i = 0; i < columns.Count && i < _columnPercents.Length; i++)
               columns[i].Width = nWidth * _columnPercents[i] / 100;
            return;
         }
         int nLast = nWidth * _nLastColumnPercent / 100;
         for (int i = 0; i < columns.Count - 1; i++)
            columns[i].Width = (nWidth - nLast) / Math.Max(1, columns.Count - 1);
         columns[columns.Count - 1].Width = nLast;
      }
   }
}
