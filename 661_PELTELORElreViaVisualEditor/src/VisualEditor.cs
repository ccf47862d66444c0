/*
 * Supplies the adapters that the visual editor plugs into the framework. Two text-document
 * providers map a visual object to either its interface document or its frame-interface
 * configuration document. A hierarchical-properties provider returns the frame-interface
 * configuration, creating it only when it is requested for writing. Tab-page adapters forward
 * standard commands to a view or sub-editor. Three target providers each expose one static
 * constraint and report a Guid read from their TypeGuid attribute. TabOrderManager groups elements
 * by nesting parent and keeps one ConfigurableTabOrder per group, with -1 as the root group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Returns the Interface document of an IVisualObject. It throws ArgumentException both when
    /// the object is not an IVisualObject and when its Interface is null, so a caller never
    /// receives null from this provider.
    /// </summary>
    class VisualTextDocumentProvider : ITextDocumentProvider
    {
        public TextDocument.ITextDocument GetTextDocument(IObject obj)
        {
            IVisualObject visObj = obj as IVisualObject;
            if (visObj != null)
            {
                var res = visObj.Interface;
                if (res != null)
                    return res;
            }
            throw new ArgumentException("Wrong type.");
        }
    }

    /// <summary>
    /// Unlike VisualTextDocumentProvider, this returns null instead of throwing when no document is
    /// available. It never creates a missing frame-interface configuration.
    /// </summary>
    class VisualTextDocumentProviderFrameInterface : ITextDocumentProvider
    {
        public TextDocument.ITextDocument GetTextDocument(IObject obj)
        {
            var visObj = obj as IVisualObject9;
            // The null-conditional makes a non-IVisualObject9 input end in the same null branch as
            // an object that has no configuration yet.
            var fiConfiguration = visObj?.FrameInterfaceConfiguration;
            if (fiConfiguration == null)
                return null;
            else
                return fiConfiguration.GetTextDocument();
        }
    }

    /// <summary>
    /// Hands editors the frame-interface configuration of the edited object. Read access and write
    /// access go through different base-editor accessors.
    /// </summary>
    class HierarchicalPropertertiesProvider : IHierarchicalPropertiesProvider
    {
        private readonly IEditor _baseEditor;

        public HierarchicalPropertertiesProvider(IEditor baseEditor)
        {
            Guard.NotNull(baseEditor, nameof(baseEditor));
            _baseEditor = baseEditor;
        }

        public IEditor BaseEditor
        {
            get
            {
                return _baseEditor;
            }
        }

        /// <summary>
        /// With bToModify set, the object is fetched for modification and a missing configuration
        /// is created on it. Without it, an existing configuration is returned, otherwise a new
        /// empty data model from the factory, so reading never adds a configuration to the object
        /// itself.
        /// </summary>
        public object GetHierarchicalProperties(bool bToModify)
        {
            IVisualObject9 visualObject;
            if (bToModify)
            {
                visualObject = BaseEditor.GetObjectToModify()?.Object as IVisualObject9;
                if (visualObject != null)
                {
                    // make sure there is an object
                    if (visualObject.FrameInterfaceConfiguration == null)
                        visualObject.CreateFrameInterfaceConfiguration();

                    return visualObject.FrameInterfaceConfiguration;
                }
                // The write path returns null when the object is not an IVisualObject9; the empty
                // fake model is only handed out on the read path, so write callers must handle
                // null.
                return null;
            }
            else
            {
                visualObject = BaseEditor.GetObjectToRead()?.Object as IVisualObject9;
                if (visualObject != null && visualObject.FrameInterfaceConfiguration != null)
                    return visualObject.FrameInterfaceConfiguration;
            }

            // In case of missing object simply return an empty fake configurator.
            return APEnvironment.CreateHierarchicalPropertiesFactory().CreateHierarchicalPropertiesDataModel();
        }
    }

    /// <summary>
    /// Adapts an IView to ITabPageEditorAccess by forwarding both standard-command calls unchanged.
    /// The view is required at construction, so the forwarding methods need no null checks.
    /// </summary>
    class TabPageIViewEditorAccess : ITabPageEditorAccess
    {
        private readonly IView _view;

        public TabPageIViewEditorAccess(IView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            _view = view;
        }

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _view.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _view.ExecuteStandardCommand(gd);
        }
    }

    /// <summary>
    /// Same forwarding pattern as TabPageIViewEditorAccess, targeting the hotkeys configuration
    /// editor.
    /// </summary>
    class TabPageHotKeyEditorAccess : ITabPageEditorAccess
    {
        private readonly IHotkeysConfigurationEditor _editor;

        public TabPageHotKeyEditorAccess(IHotkeysConfigurationEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            _editor = editor;
        }

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _editor.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _editor.ExecuteStandardCommand(gd);
        }
    }

    /// <summary>
    /// Same forwarding pattern, targeting the visual element list editor.
    /// </summary>
    class TabPageVisualElemListEditorAccess : ITabPageEditorAccess
    {
        private readonly IVisualElemListEditor _editor;

        public TabPageVisualElemListEditorAccess(IVisualElemListEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            _editor = editor;
        }

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _editor.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _editor.ExecuteStandardCommand(gd);
        }
    }

    class TabPageFrameInterfaceEditorAccess : ITabPageEditorAccess
    {
        private readonly IHierarchicalPropertiesEditor _editor;

        public TabPageFrameInterfaceEditorAccess(IHierarchicalPropertiesEditor editor)
        {
            // The throw expression gives the same null rejection as the explicit checks in the
            // other tab-page adapters.
            _editor = editor ?? throw new ArgumentNullException("editor");
        }

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _editor.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _editor.ExecuteStandardCommand(gd);
        }
    }

    /// <summary>
    /// Provides a gradient rendering target.
    /// </summary>
    [TypeGuid("{5C0EDB7C-3577-40D2-8D3B-4BBDD7C7FA80}")]
    [StorageVersion("3.5.0.0")]
    public class StandardGradientProvider : IAvailableTargetProvider
    {
        /// <summary>
        /// Gets the unique identifier of this instance.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                // Reflection runs on every access. Index 0 relies on the TypeGuid attribute on
                // this class; removing the attribute would make this throw
                // IndexOutOfRangeException.
                TypeGuidAttribute typeGuid = (TypeGuidAttribute)typeof(StandardGradientProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
                return typeGuid.Guid;
            }
        }

        /// <summary>
        /// Shared by all instances and built once by the static constructor, so every instance
        /// returns the same constraint object.
        /// </summary>
        private static IVisualElemTargetConstraint targetConstraints;

        static StandardGradientProvider()
        {
            // Unlike the semi-transparency and real-paint providers, this passes null rather than
            // true as the second argument.
            targetConstraints = new VisualElemTargetConstraint("SupportGradientFill", null, string.Empty, VisualElemTargetContraintFlags.None, true);
        }

        #region IAvailableTargetProvider Members

        /// <summary>
        /// Gets a target regarding gradient support.
        /// </summary>
        public IVisualElemTargetConstraint AvailableGradient
        {
            get
            {
                return targetConstraints;
            }
        }
        #endregion
    }

    /// <summary>
    /// Provides a semi transparent rendering target.
    /// </summary>
    [TypeGuid("{A3D11991-ED5F-4F5B-9B5A-014EE4B4C199}")]
    [StorageVersion("3.5.6.0")]
    public class StandardSemiTransparentDrawingProvider : IAvailableTargetProvider
    {
        private static IVisualElemTargetConstraint targetConstraints;

        static StandardSemiTransparentDrawingProvider()
        {
            targetConstraints = new VisualElemTargetConstraint("SupportSemiTransparentDrawing", true, string.Empty, VisualElemTargetContraintFlags.None, true);
        }

        /// <summary>
        /// Gets the unique identifier of this instance.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                // Same reflection lookup as the gradient provider; this class's own TypeGuid
                // attribute must stay in place.
                TypeGuidAttribute typeGuid = (TypeGuidAttribute)typeof(StandardSemiTransparentDrawingProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
                return typeGuid.Guid;
            }
        }

        #region IAvailableTargetProvider Members

        /// <summary>
        /// Gets a target regarding semi transparency.
        /// </summary>
        public IVisualElemTargetConstraint AvailableSemiTransparency
        {
            get
            {
                return targetConstraints;
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides a rendering target for real paint commands.
    /// </summary>
    [TypeGuid("{4696F2C6-557D-4D73-BB9B-97DCB4EE0F10}")]
    [StorageVersion("3.5.9.0")]
    public class StandardRealPaintCommandsProvider : IAvailableTargetProvider
    {
        private static IVisualElemTargetConstraint targetConstraints;

        static StandardRealPaintCommandsProvider()
        {
            // Built once per type before first use; all instances share this constraint.
            targetConstraints = new VisualElemTargetConstraint("SupportRealPaintCommands", true, string.Empty, VisualElemTargetContraintFlags.None, true);
        }

        /// <summary>
        /// Gets the unique identifier of this instance.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                TypeGuidAttribute typeGuid = (TypeGuidAttribute)typeof(StandardRealPaintCommandsProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
                return typeGuid.Guid;
            }
        }

        #region IAvailableTargetProvider Members

        /// <summary>
        /// Gets a target regarding real paint commands.
        /// </summary>
        public IVisualElemTargetConstraint AvailableRealPaintCommands
        {
            get
            {
                return targetConstraints;
            }
        }
        #endregion
    }

    /// <summary>
    /// Helps to manage the tab order.
    /// </summary>
    public class TabOrderManager
    {
        /// <summary>
        /// Keyed by the parent element's Id, or -1 for root-level elements.
        /// </summary>
        private Dictionary<int, ConfigurableTabOrder> _tabOrderCollection;
        private VisualEditor _editor;

        public TabOrderManager(VisualEditor editor)
        {
            _editor = editor;
            _tabOrderCollection = new Dictionary<int, ConfigurableTabOrder>();
            // The root entry exists from construction, so the parameterless GetTabOrder can index
            // -1 directly even before BuildTabOrder runs.
            _tabOrderCollection.Add(-1, new ConfigurableTabOrder(editor));
        }

        /// <summary>
        /// Tab orders are kept per nesting group; the key is the parent element's Id, and -1 stands
        /// for the root level. Groups that are already known are rebuilt in place, while a parent
        /// Id that has not been seen yet gets a new tab order built from the elements of its group.
        /// </summary>
        public void BuildTabOrder()
        {
            // The current element list is wrapped before grouping. GroupElementListByParent casts
            // every item to IVisualElem22, so an element without that interface makes Cast throw
            // InvalidCastException.
            IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
            list.Initialize(_editor.CurrentVisualElemList);
            var groupedLists = GroupElementListByParent(list);

            foreach (var group in groupedLists)
            {
                // Known groups keep their ConfigurableTabOrder and are rebuilt in place. Groups
                // whose elements have all disappeared are not removed and keep their last order.
                if (!_tabOrderCollection.ContainsKey(group.Key))
                    _tabOrderCollection[group.Key] = new ConfigurableTabOrder(_editor); // new tab order
                _tabOrderCollection[group.Key].BuildTabOrder(group.Value);
            }
        }

        private Dictionary<int, List<IVisualElem22>> GroupElementListByParent(IEnumerable<IVisualElem> elemList)
        {
            // Example: root elements A and B plus C and D nested under a parent with Id 7 give
            // {-1: [A, B], 7: [C, D]}. A parent that is not an IVisualElem6 yields null here, so
            // its children fall into the -1 group.
            return elemList.Cast<IVisualElem22>()
                            .GroupBy(i => (((IVisualElem13)i).NestedElementParent as IVisualElem6)?.Id ?? -1)
                            .ToDictionary(g => g.Key, g => g.ToList());
        }

        public ConfigurableTabOrder GetTabOrder(IVisualElem element)
        {
            // Returns null when no tab order has been built yet for the element's parent.
            int groupId = GetGroupId(element as IVisualElem22);
            return _tabOrderCollection.ContainsKey(groupId) ? _tabOrderCollection[groupId] : null;
        }

        /// <summary>
        /// Gets the corresponding tab order for the given elements (has to belong to one group).
        /// </summary>
        public ConfigurableTabOrder GetTabOrder(IEnumerable<IVisualElem> elements)
        {
            // Only the first element decides the group, so the others are assumed to share its
            // parent. An empty sequence makes First throw InvalidOperationException.
            return GetTabOrder(elements.First() as IVisualElem22);
        }

        /// <summary>
        /// Returns root-level tab order
        /// </summary>
        public ConfigurableTabOrder GetTabOrder()
        {
            return _tabOrderCollection[-1];
        }

        /// <summary>
        /// Uses the same key rule as the grouping: the nesting parent's Id, or -1 when there is no
        /// parent.
        /// </summary>
        private int GetGroupId(IVisualElem22 element)
        {
            return ((IVisualElem13)element).NestedElementParent != null
                ? ((IVisualElem6)((IVisualElem13)element).NestedElementParent).Id
                : -1;
        }

        /// <summary>
        /// Groups the selection the same way BuildTabOrder does and resets each group's elements in
        /// that group's tab order. Every group must already exist in the collection, otherwise the
        /// indexer throws KeyNotFoundException, so BuildTabOrder has to cover those parents first.
        /// </summary>
        public void SetElementsToDefault(IVisualElem[] selectedElements)
        {
            foreach (var group in GroupElementListByParent(selectedElements))
                _tabOrderCollection[group.Key].ResetSelectedElements(group.Value);
        }
    }
}
