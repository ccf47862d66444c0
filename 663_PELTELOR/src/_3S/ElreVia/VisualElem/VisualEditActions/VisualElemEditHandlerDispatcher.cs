using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.VisualEditActions
{
  /// <summary>
  /// Dispatches calls on an <see cref="IVisualElemEditHandler"/> to several <see cref="IVisualElemEditHandler"/>.
  /// This class is derived by <see cref="SelectActionHandler"/> and <see cref="AddActionHandler"/>. 
  /// They provide the <see cref="IVisualElemEditHandler"/> which has to be called by implementing the method
  /// <see cref="VisualElemEditHandlerDispatcher.GetVisualElemEditHandler()"/>
  /// </summary>
  abstract class VisualElemEditHandlerDispatcher : IVisualElemEditHandler
  {
    #region IVisualElemEditHandler Members
    /// <summary>
    /// Calls in the order of the array returned from <see cref="VisualElemEditHandlerDispatcher.GetVisualElemEditHandler()"/>
    /// the method <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.IsClickedToModify(Int32,Int32)"/>
    /// until a handler returns <see langword="true"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Often only one handler handles the passed coordinates.
    /// E.g. <see cref="SelectActionHandler"/> return a <see cref="FrameHandler"/> for a click on a frame and a
    /// <see cref="DefaultHandler"/> for a click somewhere else.
    /// First the <see cref="FrameHandler"/> is called. If it returns <see langword="false"/> then the <see cref="DefaultHandler"/>
    /// is asked.
    /// </para>
    /// </remarks>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool IsClickedToModify(int x, int y)
    {
      // The handler array must be non-null. Length is read right after this call, so a null array
      // throws NullReferenceException.
      GetVisualElemEditHandlers();

      bool bClickedToModify = false;
      int i = 0;
      // The first handler that returns true wins. Handlers after it are not asked.
      while (!bClickedToModify && i < _visualElemEditHandlers.Length)
      {
        bClickedToModify = _visualElemEditHandlers[i].IsClickedToModify(x, y);
        if (!bClickedToModify)
        {
          i++;
        }
      }
      return bClickedToModify;
    }

    /// <summary>
    /// Calls in the order of the array returned from <see cref="VisualElemEditHandlerDispatcher.GetVisualElemEditHandler()"/>
    /// the method <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.GetCursor(Int32,Int32,PELTELOR.ElreVia.VisualElem.VisualEditActions.CursorState)"/>
    /// until a handler returns a cursor not empty.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Often only one handler handles the passed coordinates.
    /// E.g. <see cref="SelectActionHandler"/> return a <see cref="FrameHandler"/> for a click on a frame and a 
    /// <see cref="DefaultHandler"/> for a click somewhere else.
    /// First the <see cref="FrameHandler"/> is called. If it returns <see langword="null"/> then the <see cref="DefaultHandler"/>
    /// is asked.
    /// </para>
    /// </remarks>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="csState"></param>
    /// <returns></returns>
    public Cursor GetCursor(int x, int y, ref CursorState csState)
    {
      // csState is passed by ref to each handler that is asked, so a handler that returns null can
      // still have changed it for the next handler.
      GetVisualElemEditHandlers();

      Cursor cursor = null;
      bool bCursorSet = false;
      int i = 0;
      while (!bCursorSet && i < _visualElemEditHandlers.Length)
      {
        // The first non-null cursor is returned. If every handler returns null, the result is
        // null.
        cursor = _visualElemEditHandlers[i].GetCursor(x, y, ref csState);
        if (null == cursor)
        {
          i++;
        }
        else
        {
          bCursorSet = true;
        }
      }
      return cursor;
    }

    /// <summary>
    /// See <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.HandleMouseDown(Int32,Int32,System.Boolean@)"/> for the functionality.
    /// </summary>
    public IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
    {
      // If bProcessed is already true when the call starts, no handler runs and null is returned.
      GetVisualElemEditHandlers();

      IUndoableAction[] actions = null;
      int i = 0;
      while (!bProcessed && i < _visualElemEditHandlers.Length)
      {
        // Only the actions of the handler that set bProcessed are returned. Actions from earlier
        // handlers that left it false are discarded.
        actions = _visualElemEditHandlers[i].HandleMouseDown(x, y, ref bProcessed);
        if (!bProcessed)
        {
          i++;
        }
      }
      return actions;
    }

    /// <summary>
    /// See <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.HandleMouseMove(Int32,Int32,System.Boolean@)"/> for the functionality.
    /// </summary>
    public IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
    {
      GetVisualElemEditHandlers();

      IUndoableAction[] actions = null;
      int i = 0;
      while (!bProcessed && i < _visualElemEditHandlers.Length)
      {
        // The same rules apply as for HandleMouseDown: stop at the first handler that sets
        // bProcessed, and return only that handler's actions.
        actions = _visualElemEditHandlers[i].HandleMouseMove(x, y, ref bProcessed);
        if (!bProcessed)
        {
          i++;
        }
      }
      return actions;
    }

    /// <summary>
    /// See <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.HandleMouseUp(Int32,Int32,System.Boolean@)"/> for the functionality.
    /// </summary>
    public IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
    {
      GetVisualElemEditHandlers();

      IUndoableAction[] actions = null;
      int i = 0;
      while (!bProcessed && i < _visualElemEditHandlers.Length)
      {
        // The same rules apply as for HandleMouseDown: stop at the first handler that sets
        // bProcessed, and return only that handler's actions.
        actions = _visualElemEditHandlers[i].HandleMouseUp(x, y, ref bProcessed);
        if (!bProcessed)
        {
          i++;
        }
      }
      return actions; 
    }

    /// <summary>
    /// See <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.HandleKeyDown(System.Windows.Forms.Keys,System.Windows.Forms.Keys,System.Int32,System.Int32)"/> for the functionality.
    /// </summary>
    public bool HandleKeyDown(Keys key, Keys modifiers,int iMouseX,int iMouseY)
    {
      GetVisualElemEditHandlers();

      bool bProcessed = false;
      int i = 0;
      while (!bProcessed && i < _visualElemEditHandlers.Length)
      {
        // The first handler that returns true handles the key, and the ones after it are skipped.
        if (_visualElemEditHandlers[i].HandleKeyDown(key, modifiers, iMouseX, iMouseY))
        {
          bProcessed = true;
        }
        else
        {
          i++;
        }
      }
      return bProcessed;
    }

    /// <summary>
    /// See <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.HandleKeyUp(System.Windows.Forms.Keys,System.Windows.Forms.Keys,System.Int32,System.Int32)"/> for the functionality.
    /// </summary>
    public bool HandleKeyUp(Keys key, Keys modifiers,int iMouseX,int iMouseY)
    {
      GetVisualElemEditHandlers();

      bool bProcessed = false;
      int i = 0;
      while (!bProcessed && i < _visualElemEditHandlers.Length)
      {
        // The first handler that returns true handles the key, and the ones after it are skipped.
        if (_visualElemEditHandlers[i].HandleKeyUp(key, modifiers, iMouseX, iMouseY))
        {
          bProcessed = true;
        }
        else
        {
          i++;
        }
      }
      return bProcessed;
    }

    /// <summary>
    /// Calls in the order of the array returned from <see cref="VisualElemEditHandlerDispatcher.GetVisualElemEditHandler()"/>
    /// the method <see cref="PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler.DoAdditionalPainting(System.Drawing.Graphics)"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Only <see cref="FrameHandler"/> currently implements the method and draws the handles.
    /// </para>
    /// </remarks>
    /// <param name="graphics"></param>
    public void DoAdditionalPainting(Graphics graphics)
    {
      GetVisualElemEditHandlers();

      // Unlike the other methods, this one does not stop early. Every handler paints, in array
      // order, so later handlers draw over earlier ones.
      for (int i = 0; i < _visualElemEditHandlers.Length; i++)
      {
        _visualElemEditHandlers[i].DoAdditionalPainting(graphics);
      }
    }
    #endregion

    #region private methods

    /// <summary>
    /// Calls <see cref="VisualElemEditHandlerDispatcher.GetVisualElemEditHandler()"/> and caches the result.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The cached result is used in all other public methods.
    /// </para>
    /// </remarks>
    private void GetVisualElemEditHandlers()
    {
      // The array is fetched only once. Handlers that a subclass adds or replaces later are not
      // seen by this dispatcher.
      if (_visualElemEditHandlers == null)
      {
        _visualElemEditHandlers = GetVisualElemEditHandler();
      }
    }
    #endregion

    #region protected methods

    /// <summary>
    /// Overwritten by derived classes to return an array of <see cref="IVisualElemEditHandler"/> that shall
    /// be called in the calling order of this array.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The preferred order is a implicit priority. 
    /// E.g. <see cref="SelectActionHandler"/> 
    /// checks the ability to handle the passed coordinates in the order of the array. Preferred are the
    /// handles to resize an element followed by the <see cref="FrameHandler"/> to move an element and the
    /// <see cref="DefaultHandler"/> that informs the user about a wrong position.
    /// </para>
    /// </remarks>
    /// <returns></returns>
    protected abstract IVisualElemEditHandler[] GetVisualElemEditHandler();

    #endregion

    #region Fields
    /// <summary>
    /// Null until the first call of any public method. After that it is never reset.
    /// </summary>
    private IVisualElemEditHandler[] _visualElemEditHandlers;
    #endregion
  }
}
