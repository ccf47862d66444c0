/*
 * Finds and caches the localized text for the "Standard" category of a type tree.
 * GetStandardCategory walks the tree depth-first with a visitor. At each node the visitor asks
 * LocalizedProperties for a "Standard" text under the node's library or element id, and it stops
 * at the first non-empty answer. That answer stays in a static field until the effective culture
 * changes. The fallback is never cached, so a tree without a translation is walked again on every
 * call.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A centralized place for the localization of resulting strings from by 
    /// interface method <see cref="IVisuObject.GetStandardCategory"/>.
    /// </summary>
    static class LocalizedStandardCategory
    {
        #region static c'tor

        /// <summary>Reset cached values when the culture changes.</summary>
        static LocalizedStandardCategory()
        {
            // The static constructor runs before the first use of the class, so
            // ComponentManager.Singleton must already exist then.
            ComponentManager.Singleton.EffectiveCultureChanged += OnCultureChanged;
        }

        private static void OnCultureChanged(object sender, System.EventArgs e)
        {
            s_StandardCategory = null;
        }

        #endregion

        #region Localized string

        internal static string GetStandardCategory(ITypeNodeTree tnt)
        {
            // A cached value wins even when a different tree is passed in.
            if (s_StandardCategory != null)
                return s_StandardCategory;
            if (tnt == null)
                return FALLBACK_CATEGORY;

            HelpVisitor v = new HelpVisitor();
            tnt.Accept(v);
            // Result is only ever set to non-empty text, so null here means no node produced a
            // translation.
            if (v.Result != null)
            {
                s_StandardCategory = v.Result;
                return s_StandardCategory;
            }

            return FALLBACK_CATEGORY;
        } 

        #endregion
        
        #region Members

        private static string s_StandardCategory = null;
        /// <summary>
        /// Used both as the untranslated result and as the display text id looked up for each node.
        /// </summary>
        private const string FALLBACK_CATEGORY = "Standard";

        #endregion

        #region HelpVisitor

        /// <summary>
        /// Runs over all library type nodes to find out whether this is a standard library.
        /// If so the localized "Standard" category is determined.
        /// </summary>
        class HelpVisitor : ITypeNodeVisitor
        {
            /// <summary>
            /// a localized string or <c>null</c> if no localized category found so far
            /// </summary>
            public string Result { get { return _result; } }

            private string _result = null;

            private void visitBase(ITypeNode node)
            {
                // Once a result is found, every further visit returns at once, which ends the
                // whole walk.
                if (_result != null)
                    return;

                ITypeNode3 tn3 = node as ITypeNode3;
                ITypeNode4 tn4 = node as ITypeNode4;
                // A node with a library id is never also looked up by element id, even when its
                // library has no translation.
                if (tn3 != null && !string.IsNullOrEmpty(tn3.LibraryId))
                {
                    string s = LocalizedProperties.Singleton.GetLocalizedName(tn3.LibraryId, FALLBACK_CATEGORY);
                    if (!string.IsNullOrEmpty(s))
                        _result = s;
                }
                else if (tn4 != null && !string.IsNullOrEmpty(tn4.ElementId))
                {
                    string s = LocalizedProperties.Singleton.GetLocalizedNameByElementId(tn4.ElementId, FALLBACK_CATEGORY);
                    if (!string.IsNullOrEmpty(s))
                        _result = s;
                }

                if (_result == null)
                {
                    // Children are visited only while nothing was found, giving a depth-first
                    // search in enumeration order.
                    foreach(ITypeNode child in node)
                        child.Accept(this);
                }
            }

            #region ITypeNodeVisitor Members

            /// <summary>
            /// Every visit overload forwards to visitBase, so all node kinds are handled alike.
            /// </summary>
            public void visit(IStructuredTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IArrayTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IPointerTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IBasicTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IDynamicArrayNode node)
            {
                visitBase(node);
            }

            public void visit(IVisualizationNode node)
            {
                visitBase(node);
            }

            #endregion
        }

        #endregion
    }
}
