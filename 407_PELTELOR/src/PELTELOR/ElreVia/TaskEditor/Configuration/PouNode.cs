/*
 * Represents one row of a POU table as a leaf tree-table node with two columns: the POU name,
 * shown with a shared icon, and a comment. Reads return the values stored in the node. Edits leave
 * the node unchanged and are forwarded to the task configuration view listener, together with the
 * row index that the POUModel's sentinel reports for this node. A small static class holds the bit
 * offsets used elsewhere to unpack a row and column index from an editor position value.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
   internal static class EditorPositionBitshiftConstants
   {
      /// <summary>
      /// The row index occupies bits 24 to 39 of an EEditorPosition value, and this offset must
      /// match the 0xFFFF000000 mask used when decoding.
      /// </summary>
      internal static int iRowIndexMaskOffset = 24;
      /// <summary>
      /// The column index occupies bits 48 to 55; changing either offset without its mask decodes
      /// wrong indices.
      /// </summary>
      internal static int iColIndexMaskOffset = 48;
   }      

   public class PouNode : ITreeTableNode 
   {
      #region Constants
      /// <summary>
      /// GetValue, SetValue and IsEditable switch on these column numbers; any other column throws
      /// ArgumentOutOfRangeException.
      /// </summary>
      internal const   int    COL_POUNAME = 0;
      internal const   int    COL_COMMENT = 1;
      private static Bitmap IMAGE_POU;
      #endregion

      #region Static functions

      /// <summary>
      /// Loads the icon once, and every PouNode shares it.
      /// </summary>
      static PouNode() {
         IMAGE_POU = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskEditor), "PELTELOR.ElreVia.TaskEditor.Resources.POUIconSmall.ico").Handle);
      }

      #endregion

      #region Constructors
      
      internal PouNode(string stPouName, long lId, string stComment, int iIndex, ITaskConfigViewListener taskConfigViewListener, POUModel model) {
         _taskConfigViewListener = taskConfigViewListener;
         _stPouName = stPouName;
         _lId = lId;
         _stComment = stComment;
         _iIndex = iIndex;
         this._model = model;
      }

      #endregion
      
      #region ITreeTableNode Members

      /// <summary>
      /// A leaf node: it has no children and no parent, GetChild throws for any index and
      /// SwapChildren does nothing.
      /// </summary>
      public bool HasChildren {
         get { return false; }
      }

      public int ChildCount {
         get { return 0; }
      }
      
      public object GetValue(int nColumnIndex) {
         switch(nColumnIndex){
            case COL_POUNAME:
               return new IconLabelTreeTableViewCellData(IMAGE_POU, _stPouName);
            case COL_COMMENT:
               return _stComment;
            default:
               throw new ArgumentOutOfRangeException("nColumnIndex");
         }
      }

      public void SetValue(int nColumnIndex, object value) {
         // The row index sent to the listener is looked up in the model at edit time, not taken
         // from the index passed to the constructor.
         int iIndex = this._model.Sentinel.GetIndex(this);
         switch(nColumnIndex){
            case COL_POUNAME:
            {
               // The name cell's value must be an IconLabelTreeTableViewCellData, the same type
               // GetValue returns; any other type makes the cast throw.
               string stValue = (string)((IconLabelTreeTableViewCellData)value).Label;

               // The node's own name and comment are not updated here; only the listener is told.
               _taskConfigViewListener.PouNameChanged(stValue, iIndex);

               break;
            }
            case COL_COMMENT:
            {
               string stValue = (string)value;
               _taskConfigViewListener.CommentChanged(stValue, iIndex);
               
               break;
            }
            default:
               throw new ArgumentOutOfRangeException("nColumnIndex");
         }
      }
      
      public int GetIndex(ITreeTableNode node) {
         return -1;
      }

      public void SwapChildren(int nIndex1, int nIndex2) {
         // No children
      }
   
      public ITreeTableNode GetChild(int nIndex) {
         throw new ArgumentOutOfRangeException("nIndex");
      }

      public bool IsEditable(int nColumnIndex) {
         switch(nColumnIndex){
            case COL_POUNAME:
            case COL_COMMENT:
               return true;
            default:
               throw new ArgumentOutOfRangeException("nColumnIndex");
         }
      }
      
      public ITreeTableNode Parent {
         get { return null; }
      }

      #endregion
      #region Properties
      internal long Id {get{return _lId;}}
      internal string POUName{get{return _stPouName;}}
      #endregion
      #region private members
      private int _iIndex = -1;
      #region Event related

      /// <summary>
      /// listener which is notified about changes of the cell values
      /// </summary>
      ITaskConfigViewListener _taskConfigViewListener;

      #endregion

      private string _stPouName;
      private long _lId;
      private string _stComment;
      #endregion
      #region Model
      private POUModel _model;
      #endregion
   }
}
