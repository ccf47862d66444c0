/*
 * Supplies a button to the property view that appends one element to a dynamic array. The factory
 * creates a single editor object and returns it both as the renderer and as the editor. When the
 * button runs, the editor resolves the current type node through the caller's member lookup and
 * adds a child to the dynamic array found at child index 0. It then notifies the owner delegate,
 * if it implements the second delegate interface, and refreshes the property tree.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	internal sealed class InsertDynamicArrayNodeButtonRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
	{
		private InsertDynamicArrayNodeButtonRendererEditor _rendererEditor;

        internal InsertDynamicArrayNodeButtonRendererEditorFactory(GenericVisualElem caller)
			{
            _rendererEditor = new InsertDynamicArrayNodeButtonRendererEditor(caller);
				}


		#region IPropertyViewRendererFactory Members

		/// <summary>
		/// The guid is ignored, so every call returns the one instance built in the constructor and
		/// any state it holds is shared.
		/// </summary>
		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			return _rendererEditor;
				}

		#endregion


		#region IPropertyViewEditorFactory Members

		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
					{
			return _rendererEditor;
			}

		#endregion
		}


    internal sealed class InsertDynamicArrayNodeButtonRendererEditor : AbstractDynamicArrayNodeButtonRendererEditor
	{
        internal InsertDynamicArrayNodeButtonRendererEditor(GenericVisualElem caller)
            : base(caller)
			{
				}

        protected override string GetButtonTitleKey()
				{
            return "InsertDynamicArrayNode_Title";
				}

        /// <summary>
        /// The icon is loaded once, when the type is first initialized, and is then reused by every
        /// instance.
        /// </summary>
        private static Icon _iconCreateNew = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InsertDynamicArrayNodeButtonRendererEditor), "PELTELOR.ElreVia.VisualElem.Resources.CreateNewDynamicArrayNode.ico");
        protected override Icon GetIcon()
			{
            return _iconCreateNew;
			}

        protected override void Execute()
        {
            ITypeNode typeNode = this.TypeNode;
            if (typeNode != null)
            {
                // If the looked-up member's value is itself a type node, that value is used in
                // place of the node held by this editor.
                IVisualElemMember value = Caller.GetVisualElemMember(typeNode.CompletePath, true, null);
                if (value != null && value.Value != null && value.Value is ITypeNode)
                {
                    typeNode = (ITypeNode)value.Value;
                }

                // Nothing happens unless the node has at least two children, so a node with zero
                // or one child is left unchanged.
                if (typeNode.ChildCount > 1)
				{
                    ITypeNode firstChild = typeNode.GetChild(0);
                    if (firstChild is IDynamicArrayNode)
					{
                        IDynamicArrayNode parent = (IDynamicArrayNode)firstChild;
                        parent.AddChildren(1);

						IVisualElemDelegate2 ownerDelegate = Caller.ElemDelegate as IVisualElemDelegate2;
						if (ownerDelegate != null)
						{
                            int childCount = firstChild.ChildCount;
                            // The last child is taken as the inserted one: for example, four
                            // children after AddChildren(1) gives index 3.
                            typeNode = firstChild.GetChild(childCount - 1);
                            ownerDelegate.DynamicArrayChildInserted(Caller, parent, typeNode);
						}

                        // The refresh runs whether or not a delegate was notified.
                        UpdatePropertyTree();
					}
				}
			}
				}
    }
}
