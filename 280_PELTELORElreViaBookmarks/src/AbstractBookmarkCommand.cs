/*
 * Provides the shared plumbing for the editor bookmark commands: display strings looked up by the
 * concrete class name, menu visibility, enablement and batch execution. ExecuteBatch checks that
 * no arguments were given, finds the focused element that holds bookmarks, and calls the
 * subclass's DoExecute only when that element is also an editor view. Subclasses supply the icon,
 * the batch command words and DoExecute. The global commands override ExecuteBatch instead and use
 * GoToSourcePosition to open the bookmarked object.
 */
using System;
using PELTELOR.ElreVia.Bookmarks.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Bookmarks
{
  public abstract class AbstractBookmarkCommand : IStandardCommand
  {
    #region [Methods].[Public]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", 
      Justification="args are not allowed to be null here.")]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }
    #endregion

    #region [IStandardCommand Members]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public string ToolTipText
    {
      get { return this.Name; }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public bool IsVisible(bool bContextMenu)
    {
      // Shown in normal menus and toolbars but hidden from context menus.
      return (!bContextMenu);
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public string Description
    {
      // The resource key is built from the runtime type name, so ClearBookmarksCommand needs a
      // string named "ClearBookmarksCommandDescription"; renaming a subclass means renaming its
      // resources too.
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name + "Description"); }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public string Name
    {
      // Same lookup scheme as Description with the suffix "Name", for example
      // "ToggleBookmarkCommandName"; ToolTipText returns this same value.
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name + "Name"); }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public virtual bool Enabled
    {
      // True only while some focused UI element implements IHasBookmarks; the global commands
      // override this.
      get { return (Common.GetFocusedIHasBookmarks() != null); }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public virtual void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      // Exactly zero arguments are accepted; passing one raises BatchTooManyArgumentsException
      // with counts 1 and 0.
      if (arguments.Length != 0)
        throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

      IHasBookmarks hasBookmarks = Common.GetFocusedIHasBookmarks();
      IEditorView editorView = hasBookmarks as IEditorView;
      // If the focused element holds bookmarks but is not an editor view, nothing happens and no
      // error is raised.
      if ((hasBookmarks != null) && (editorView != null))
        this.DoExecute(editorView, hasBookmarks);
    }

    public void AddedToUI()
    {
    }
    
    public void RemovedFromUI()
    {
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public Guid Category
    {
      get { return BookmarkCommandCategory.TypeGuid; }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    private Guid TypeGuid    
    {
      get { return TypeGuidAttribute.FromObject(this).Guid; }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public abstract Icon SmallIcon { get; }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]// By Design.
    public abstract string[] BatchCommand { get; }

    #endregion

    #region [Methods].[Protected].[Abstract]
    protected abstract void DoExecute(IEditorView editorView, IHasBookmarks hasBookmarks);
    #endregion

    #region [Methods].[Protected]
    /// <summary>
    /// Opens the object a bookmark points to in its default editor and puts the caret at the
    /// bookmark's position with an empty selection. Nothing happens if the object no longer exists
    /// in the project. Any exception while reading the stub, choosing the factory or opening the
    /// view is caught and discarded, so a failed navigation simply leaves the UI as it was.
    /// </summary>
    protected void GoToSourcePosition(IBookmark bookmark)
    {
      int projectHandle = bookmark.ProjectHandle;
      Guid objectGuid = bookmark.ObjectGuid;
      long position = bookmark.Position;

      if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
      {
        try
        {
          IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
          if (mos != null)
          {
            Type type = mos.ObjectType;
            Type[] typeArray = mos.EmbeddedObjectTypes;
            // The default editor factory is chosen from both the object's own type and its
            // embedded object types.
            Guid guid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, typeArray);
            IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(mos, guid);
            if (editorView != null)
              editorView.Select(position, 0);
          }
        }
        catch
        {
        }
      }
    }
    #endregion
  }
}
