/*
 * Turns arrow-key presses in the ladder editor into the path of the next element to select.
 * Navigate filters the keys and passes the current primary selection to NavigateInside.
 * NavigateInside first steps within the selected object with ChangeSelection, skipping elements
 * that are not selectable. If that runs off the object, or the object changes, it asks the layout
 * service again with the parent-switching flag and checks the result with CheckChangedObject.
 * SetEditorId must be called first, because every navigation request carries the editor id.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.Parameter;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using PELTELOR.ELREVIA.LadderObjectAP;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
  public class KeyboardSelectionHandler
  {
    private string _editorId;
    /// <summary>
    /// Set only by SetEditorId; guards against navigating with no editor id.
    /// </summary>
    private bool _isInitalized;

    public KeyboardSelectionHandler() { }

    public void SetEditorId(string editorId)
    {
      _editorId = editorId;
      _isInitalized = true;
    }

    private void CheckInitializedBeforeUse()
    {
      // Throws ArgumentException while SetEditorId has not been called.
      if (!_isInitalized)
        throw new ArgumentException(nameof(_editorId));
    }

    public ILadderPath[] Navigate(LadderEditor parentEditor, ILayoutElementBase layout, ILayoutElementBase primarySelection, Keys keyData, out bool handled,
      out bool keepSelection)
    {
      CheckInitializedBeforeUse();

      // Only the four plain arrows or an arrow with exactly Control or Shift match; for example
      // Control+Shift+Left is not handled.
      if ((keyData == Keys.Left) ||
          (keyData == Keys.Right) ||
          (keyData == Keys.Up) ||
          (keyData == Keys.Down) ||
          (keyData == (Keys.Left | Keys.Control)) ||
          (keyData == (Keys.Right | Keys.Control)) ||
          (keyData == (Keys.Up | Keys.Control)) ||
          (keyData == (Keys.Down | Keys.Control)) ||
          (keyData == (Keys.Left | Keys.Shift)) ||
          (keyData == (Keys.Right | Keys.Shift)) ||
          (keyData == (Keys.Up | Keys.Shift)) ||
          (keyData == (Keys.Down | Keys.Shift)))
      {
        handled = true;
        // Control or Shift tells the caller to add to the existing selection rather than replace
        // it.
        keepSelection = keyData.HasFlag(Keys.Control) || keyData.HasFlag(Keys.Shift);

        ILadderPath navigatedItemPath = NavigateInside(parentEditor.GetImplementationObject(false), layout, primarySelection, keyData);

        // Returns an empty array, not null, when nothing can be navigated to, such as when there
        // is no primary selection.
        if (navigatedItemPath == null)
          return Array.Empty<ILadderPath>();

        return new[] { navigatedItemPath };
      }
      else
      {
        // Any other key is left for the caller to handle.
        handled = false;
        keepSelection = false;
        return Array.Empty<ILadderPath>();
      }
    }

    private ILadderPath NavigateInside(ILadderImplementationObject impl, ILayoutElementBase layout, ILayoutElementBase primarySelection, Keys keyData)
    {
      if (primarySelection == null)
        return null;

      ILadderPath selectedItemPath = primarySelection.Path;

      bool switchToParent = false;

      // Collects the layout elements found for the selected path; candidates from each step are
      // matched against this set.
      ILayoutElementBase[] elements = APEnvironment.LayoutService.Find(layout, new[] { selectedItemPath }, false, out _).ToArray();

      bool changeObject, endOfObject;

      // Takes the first step in the key's direction without switching to the parent.
      ILadderPath newPath = ChangeSelection(impl, selectedItemPath, keyData, switchToParent, out endOfObject, out changeObject);
      ILayoutElementBase newSelectedElement = null;

      // Keeps stepping while still inside the same object, returning the first step whose path
      // matches a selectable layout element; non-selectable elements are skipped over.
      while (!changeObject && !endOfObject)
      {
        newSelectedElement = elements.Where(ele => ele.Path.Equals(newPath) && IsSelectableElement(ele)).FirstOrDefault();
        if (newSelectedElement != null)
        {
          return newSelectedElement.Path;
        }
        else
        {
          selectedItemPath = newPath;
          newPath = ChangeSelection(impl, selectedItemPath, keyData, switchToParent, out endOfObject, out changeObject);

          // Gives up when both the previous and the new step yielded no path.
          if (newPath == null && selectedItemPath == null)
            return null;
        }
      }

      // Reached when a step ran past the end of the object: the path found there is resolved with
      // direction None to its navigation element.
      if (endOfObject)
      {
        //new selection outside the ladder object
        NavigationParams np = new NavigationParams()
        {
          CurrentPath = newPath,
          NavDirection = NavigationDirection.None,
          SwitchToParent = false,
          EditorId = _editorId
        };

        _ = APEnvironment.LayoutService.GetPathOfNextNavigationElement(impl.IdentificationModel, np, out ILadderPath newSelectedItemPath, out changeObject, out endOfObject);

        // A non-null result is returned, adapted to the operand's name if it is an operand; a null
        // result falls through to the parent-switching step below.
        if (CheckChangedObject(impl.IdentificationModel, newSelectedItemPath, out ILadderPath adaptedItemPathToSelect))
          return adaptedItemPathToSelect;
      }

      // Also reached directly when a step changed object. Steps again from the last path tried,
      // this time letting ChangeSelection climb to parent paths.
      newPath = ChangeSelection(impl, selectedItemPath, keyData, true, out endOfObject, out changeObject);

      NavigationParams np2 = new NavigationParams()
      {
        CurrentPath = newPath,
        NavDirection = NavigationDirection.None,
        SwitchToParent = false,
        EditorId = _editorId
      };
      _ = APEnvironment.LayoutService.GetPathOfNextNavigationElement(impl.IdentificationModel, np2, out ILadderPath newSelectedItemPath2, out changeObject, out endOfObject);

      if (CheckChangedObject(impl.IdentificationModel, newSelectedItemPath2, out ILadderPath adaptedItemPathToSelect2))
        return adaptedItemPathToSelect2;

      // Returns the resolved path, which may be null.
      return newSelectedItemPath2;
    }

    /// <summary>
    /// Returns false only for a null path. For a path with no part that resolves to an Operand, the
    /// result is re-resolved from the same path with the Name part, so the operand's name becomes
    /// the selection.
    /// </summary>
    private bool CheckChangedObject(IIdentificationModel identificationModel, ILadderPath itemPathToSelect, out ILadderPath adaptedItemPathToSelect)
    {
      adaptedItemPathToSelect = itemPathToSelect;
      if (itemPathToSelect == null)
        return false;

      if (itemPathToSelect.Part == LadderPathPart.None && identificationModel.GetObject(itemPathToSelect) is Operand)
      {
        NavigationParams np3 = new NavigationParams()
        {
          CurrentPath = itemPathToSelect.WithPart(LadderPathPart.Name),
          NavDirection = NavigationDirection.None,
          SwitchToParent = false,
          EditorId = _editorId
        };

        _ = APEnvironment.LayoutService.GetPathOfNextNavigationElement(identificationModel, np3, out adaptedItemPathToSelect, out bool objChanged2, out bool endOfObject2);
      }
      return true;
    }
    /// <summary>
    ///  Check if an ILayoutElement is relevant for selection
    /// </summary>
    /// <param name="elem"></param>
    /// <returns></returns>
    private bool IsSelectableElement(ILayoutElementBase elem)
    {
      //top level ladder objects must be selectable
      if (elem.RenderingAttributes.ContainsKey(GraphicalElement.ResizeMarker)
        //string and plain texts are shown when selected 
        || elem is IPlainElement || elem is IStaticTextElement)
        return true;

      return false;
    }

    /// <summary>
    /// Converts the key into a navigation direction and asks the layout service for the next path
    /// from currentPath. Keys outside the twelve arrow combinations leave the direction as None.
    /// </summary>
    private ILadderPath ChangeSelection(ILadderImplementationObject impl, ILadderPath currentPath, Keys keyData, bool switchToParent, out bool endOfObjectReached, out bool changeObject)
    {
      NavigationDirection navDirection = NavigationDirection.None;

      switch (keyData)
      {
        case Keys.Left:
        case Keys.Left | Keys.Control:
        case Keys.Left | Keys.Shift:
          navDirection = NavigationDirection.Backward;
          break;

        case Keys.Right:
        case Keys.Right | Keys.Control:
        case Keys.Right | Keys.Shift:
          navDirection = NavigationDirection.Forward;
          break;

        case Keys.Up:
        case Keys.Up | Keys.Control:
        case Keys.Up | Keys.Shift:
          navDirection = NavigationDirection.Up;
          break;

        case Keys.Down:
        case Keys.Down | Keys.Control:
        case Keys.Down | Keys.Shift:
          navDirection = NavigationDirection.Down;
          break;
      }
      ILadderPath newPath;

      // Without switchToParent a single request is made and its result is returned as is.
      if (!switchToParent)
      {
        NavigationParams np = new NavigationParams()
        {
          CurrentPath = currentPath,
          NavDirection = navDirection,
          SwitchToParent = false,
          EditorId = _editorId
        };
        return APEnvironment.LayoutService.GetPathOfNextNavigationElement(impl.IdentificationModel, np, out _, out changeObject, out endOfObjectReached);
      }
      ILadderPath currentPathLocal = currentPath;
      {
        NavigationParams np = new NavigationParams()
        {
          CurrentPath = currentPath,
          NavDirection = navDirection,
          SwitchToParent = switchToParent,
          EditorId = _editorId
        };

        newPath = APEnvironment.LayoutService.GetPathOfNextNavigationElement(impl.IdentificationModel, np, out _, out changeObject, out endOfObjectReached);
      }

      // While no path is found, retries from each ancestor in turn, stopping at the root;
      // changeObject and endOfObjectReached reflect the last request made.
      while (newPath == null && !currentPathLocal.IsRoot())
      {
        currentPathLocal = currentPathLocal.GetParent();

        NavigationParams np = new NavigationParams()
        {
          CurrentPath = currentPathLocal,
          NavDirection = navDirection,
          SwitchToParent = switchToParent,
          EditorId = _editorId
        };

        newPath = APEnvironment.LayoutService.GetPathOfNextNavigationElement(impl.IdentificationModel, np, out _, out changeObject, out endOfObjectReached);
      }

      // A result with an empty element path is rejected in two cases: moving forward to a path
      // different from currentPath, or moving up to currentPath with only its part removed.
      if (newPath != null && newPath.ElementPath.Length == 0)
      {
        if (navDirection == NavigationDirection.Forward && !currentPath.Equals(newPath))
          return null;

        if (navDirection == NavigationDirection.Up && currentPath.WithoutPart().Equals(newPath))
          return null;
      }

      return newPath;
    }
  }
}
