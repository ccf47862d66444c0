/*
 * Represents one row of a call tree shown in a tree table: each node wraps a cross-reference node,
 * caches its column texts, and links to its parent and children. Setting Node fills the column
 * cache by computing every column through _GetValue, and GetValue afterwards only reads that
 * cache. Column 0 is a qualified name built from the language model, with special cases for
 * method-pointer variables, attributes and implementations, and column 1 is the location. Print
 * lays one node out on a page and returns the height it used, or -1 when the row does not fit.
 */
namespace PELTELOR.ElreVia.CrossReferenceView
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Linq;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Utilities;
	
   //-------------------------------------------------------------------------
	internal class CallTreeNode : ITreeTableNode
	{
      private CallTreeNode _parent;
      private LList<CallTreeNode> _children = new LList<CallTreeNode>();
      private ICrossReferenceNode _node;
      private bool _isCaller;
      private bool _childrenAlreadyEvaluated;
      private bool _isRootNode = false;
      private int _depth;
      /// <summary>
      /// Holds one cached value per call-tree column, sized once from the column list.
      /// </summary>
      private readonly object[] _columns = new object[Common.CallTree_Columns.Count()];
      /// <summary>
      /// Extra vertical space, in pixels, reserved below each printed row for its dotted separator
      /// line.
      /// </summary>
      private const int DOTTED_LINE_HEIGHT = 12;

      public CallTreeNode() {} 
      /// <summary>
      /// Assigning through the Node property fills the column cache at once.
      /// </summary>
      public CallTreeNode( ICrossReferenceNode node, bool isCaller) {
         Node = node;
         IsCaller = isCaller;
      }

      /// <summary>
      /// Runs from the Node setter; each value comes from _GetValue, which may query the language
      /// model.
      /// </summary>
      private void CacheColumnValues() { // call exactly once after setting the Node-Property! 
         for(int i = 0, n = Common.CallTree_Columns.Count(); i < n; i++ ) {
            _columns[i] = _GetValue( i );
         }
      }

      /// <summary>
      /// Appends without a duplicate check and sets the child's parent so Parent navigation works;
      /// a child added to a second node keeps only the latest parent.
      /// </summary>
      public void AddChildNode( CallTreeNode child) {
         _children.Add(child);
         child._parent = this;
      }

		internal Boolean ChildrenAlreadyEvaluated {
			get { return _childrenAlreadyEvaluated; }
			set { _childrenAlreadyEvaluated = value; }
		}

		internal Int32 Depth {
			get { return _depth; }
			set { _depth = value; }
		}

		internal Boolean IsCaller {
			get { return _isCaller; }
			set { _isCaller = value; }
		}

		internal Boolean IsRootNode {
			get { return _isRootNode; }
			set { _isRootNode = value; }
		}

      internal ICrossReferenceNode Node {
         get { return _node; }
         set { _node = value; CacheColumnValues(); }
      }

      #region ITreeTableNode Members

      public Int32 ChildCount {
         get { return _children.Count(); }
      }

      /// <summary>
      /// Out-of-range indexes return null instead of throwing.
      /// </summary>
      public ITreeTableNode GetChild(Int32 nIndex) {
         if (nIndex < 0 || nIndex >= _children.Count) {
            return null;
         }

         return _children.ElementAt(nIndex);
      }

      /// <summary>
      /// Returns -1 for nodes that are not CallTreeNode instances.
      /// </summary>
      public Int32 GetIndex(ITreeTableNode node) {
         CallTreeNode callTreeNode = node as CallTreeNode;
         if (callTreeNode == null) {
            return -1;
         }

         return _children.IndexOf(callTreeNode);
      }

      /// <summary>
      /// Builds the column-0 text. If Node is null, or if any step throws, the result is an empty
      /// string; in the throwing case a call-tree error message is also stored. For example,
      /// nameText "Foo", namespace "Lib" and typeText "FB_Foo" give "Foo (Lib.FB_Foo)".
      /// </summary>
      internal String GetQualifiedName() {
         try {
            if (null != this.Node) {
               var cppc = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(Node.IdentifierInfo.Signature) as PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext12;

               // special handling for attributes
               Boolean isVariableOfTypeMethodPointer =
                  (null != Node.IdentifierInfo.Variable) &&
                  (Node.IdentifierInfo.Variable.OriginalType.Class == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.MethodPointer);
               
               // For a variable of method-pointer type, the precompile context switches to that of
               // the first signature found under the variable's type name, so the namespace comes
               // from the pointed-to type.
               if (isVariableOfTypeMethodPointer) {
                  var variableTypeName = Node.IdentifierInfo.Variable.OriginalType.ToString();
                   
                  var sig = cppc.FindSignature(variableTypeName).Count() > 0 ? cppc.FindSignature(variableTypeName).First() as PELTELOR.ElreVia.Core.LanguageModel.ISignature6 : null;
                   
                  if (null != sig) {
                     cppc = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sig) as PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext12;
                  }
               }

               String nameSpace = GetStringOrEmpty( cppc.Namespace);
               String nameText = GetStringOrEmpty( Node.NameText);
               String typeText = GetStringOrEmpty( Node.TypeText);
               String name = GetStringOrEmpty( Node.Name);
               // GetStringOrEmpty already replaced null, so only the empty check decides this
               // branch.
               if (null != nameSpace && nameSpace != String.Empty) {
                  return String.Format("{0} ({1}.{2})", nameText, nameSpace, typeText);
               } else {
                  if (Node.IdentifierInfo.Signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.Attribute) {
                     // special case: attribute call => signature is not a real signature but build of the name => name calculation does not work this way. 
                     PELTELOR.ElreVia.Core.LanguageModel.ISignature sig = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(((Node.IdentifierInfo.Signature as PELTELOR.ElreVia.Core.LanguageModel.ISignature6).PrecompileParentId));
                     if (null != sig) {
                        return String.Format("{0}.{1}", sig.OrgName, name);
                     }
                  } else if (Node.IdentifierInfo.Signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.Implementation) {
                     // Hack: IdenyifierInfo.Signature for implementations is not the signature of the implementation but the signature of the parent object itself.
                     PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext cppcOfParent = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(Node.Signature);
                     // Looks up the parent object's signature by its GUID; this out parameter
                     // overwrites cppcOfParent. If nothing is found, the plain name text is
                     // returned.
                     var sig = APEnvironment.LanguageModelMgr.FindSignature(Node.IdentifierInfo.Signature.ParentObjectGuid, out cppcOfParent);
                     if (null != sig) {
                        return String.Format("{0}.{1}", sig.OrgName, name);
                     }
                  } else if (typeText != nameText) {
                     // For example, nameText "x" and typeText "INT" give "x (INT)".
                     return String.Format("{0} ({1})", nameText, typeText);
                  }
                  return nameText;
               }
            }
         } catch (Exception x) {
            // The error goes to the message storage instead of propagating, so a failing node
            // still gets a row with an empty name.
            APEnvironment.MessageStorage.AddMessage(CallTreeMessageCategory.Instance, new CallTreeMessage(String.Format(Strings.InternalErrorInCallTree_TypeNotFound, x.Message)));
         }
         return String.Empty;
      }

      private static String GetStringOrEmpty(String mayBeNull) {
         return mayBeNull == null ? String.Empty : mayBeNull;
      }

      /// <summary>
      /// Reads only the cache, so the value reflects Node at its last assignment or a later
      /// SetValue. Throws ArgumentException for out-of-range indexes.
      /// </summary>
      public object GetValue(int nColumnIndex) {
         if (nColumnIndex < 0 || nColumnIndex >= Common.CallTree_Columns.Count()) {
            throw new ArgumentException("nColumnIndex");
         }
         
         System.Diagnostics.Debug.Assert( Node != null);
         // use cache to speed up
         return _columns[nColumnIndex]; 
      }

      public object _GetValue(int nColumnIndex) {
         if (nColumnIndex < 0 || nColumnIndex >= Common.CallTree_Columns.Count()) {
            throw new ArgumentException("nColumnIndex");
         }

         System.Diagnostics.Debug.Assert(Node != null); 

         // Any exception here breaks into an attached debugger and otherwise yields an empty
         // string; an unknown column index also ends with an empty string.
         try {
            switch(nColumnIndex) {
            case 0:
               return GetQualifiedName();
            case 1:
               return(Node.Location != null) ? Node.Location: String.Empty;
            default:
               System.Diagnostics.Debug.Fail("Inconsistent number of columns in CallTreeNode implementation.");
               break;
            }
         } catch {
            if (System.Diagnostics.Debugger.IsAttached) {
               System.Diagnostics.Debugger.Break();
            }
         }

         return String.Empty;
      }

      public Boolean HasChildren {
         get { return _children != null && _children.Count > 0; }
      }

      public Boolean IsEditable(int nColumnIndex) {
         return false;
      }

      public ITreeTableNode Parent {
         get { return _parent; }
      }

      /// <summary>
      /// Overwrites the cached value without a range check; later GetValue calls and Print return
      /// this value.
      /// </summary>
      public void SetValue(int nColumnIndex, object value) {
         _columns[nColumnIndex] = value;
      }

      /// <summary>
      /// Swaps in place; parent links stay unchanged because both nodes remain children of this
      /// node.
      /// </summary>
      public void SwapChildren(int nIndex1, int nIndex2) {
         CallTreeNode entry = _children[nIndex1];
         _children[nIndex1] = _children[nIndex2];
         _children[nIndex2] = entry;
      }

      #endregion

      /// <summary>
      /// First measures each column text wrapped at its width and takes the tallest height plus
      /// DOTTED_LINE_HEIGHT; if that exceeds outRect.Height it returns -1 without drawing. For
      /// example, column heights 15 and 30 give 42, so a 40-pixel rectangle yields -1. Otherwise
      /// the texts are drawn side by side and the height is returned for the caller to advance. The
      /// cast requires every cached value to be a string.
      /// </summary>
      public int Print(Graphics g, Rectangle outRect, Font font, Brush brush, Pen pen, int[] widths) {
         int height = 0;
         for (int i = 0; i < Common.CallTree_Columns.Count(); i++) {
            String columnText = (String) this.GetValue(i);
            int width = widths[i];
            int heightOfColumnText = g.MeasureString(columnText, font, width).ToSize().Height;
            height = Math.Max(height, heightOfColumnText);
         }
         int nodeHeight = height;

         nodeHeight += DOTTED_LINE_HEIGHT;
         if (nodeHeight > outRect.Height) {
            return -1;
         }

         int x = outRect.X;
         for (int i = 0; i < widths.Length; i++) {
            String columnText = (String)this.GetValue(i);
            int width = widths[i];
            Rectangle cellLayoutRectangle = new Rectangle(x, outRect.Y, width, outRect.Height);
            g.DrawString(columnText, font, brush, cellLayoutRectangle);
            x += width;
         }

         // dotted line
         pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
         // The separator sits 6 pixels above the row's bottom, inside the space added by
         // DOTTED_LINE_HEIGHT; the caller's pen is set back to solid afterwards because its dash
         // style was changed.
         int lineMargin = 6;
         g.DrawLine(pen, outRect.X, outRect.Y + nodeHeight - lineMargin, outRect.X + outRect.Width, outRect.Y + nodeHeight - lineMargin);
         pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

         return nodeHeight;
      }
	}
}
