/*
 * Tracks where the debugger is currently stopped for one editor, keeping it in fields that
 * subclasses read while painting. Initialize stores the editor, subscribes to the breakpoint
 * manager's CurrentStatementChanged event and runs one refresh right away, so the fields are
 * filled before the first paint. Uninitialize removes that handler. Each refresh queries the
 * online application's call stack, turns the returned position into a physical line and an offset,
 * checks whether it is the implicit return, and repaints the margin and text area. ApplyZoomFactor
 * scales pixel sizes by the control's zoom.
 */
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
  abstract class CurrentStatementExtension : TextAreaExtension
  {
    protected IECTextEditor _textEditor;
    protected bool _bHasCurrentStatement;
    protected bool _bIsOnStackTop;
    protected int _nCurrentProjectHandle;
    protected Guid _currentObjectGuid;
    protected int _nCurrentLine;
    /// <summary>
    /// Column offset within the line, split out of the combined position by
    /// PositionHelper.SplitPosition.
    /// </summary>
    protected short _nCurrentOffset;
    protected int _nCurrentLength;
    protected string _stCurrentInstancePath;
    /// <summary>
    /// True when the statement's position equals the object's implicit return position; only
    /// recomputed while implicit returns are shown, otherwise it keeps its previous value.
    /// </summary>
    protected bool _bImplicitReturn;

    public virtual void Initialize(IECTextEditor textEditor)
    { 
      if (textEditor == null)
        throw new ArgumentNullException("textEditor");
      _textEditor = textEditor;
      APEnvironment.BPMgr.CurrentStatementChanged += OnCurrentStatementChanged;
      // The immediate call picks up a statement that already exists when the editor is attached,
      // without waiting for the next event.
      OnCurrentStatementChanged(this, EventArgs.Empty);
    }
    public virtual void Uninitialize()
    {
      APEnvironment.BPMgr.CurrentStatementChanged -= OnCurrentStatementChanged;
    }

    public void Invalidate()
    {
      OnCurrentStatementChanged(this, EventArgs.Empty);
    }

    private void OnCurrentStatementChanged(object sender, EventArgs e)
    {
      // An empty application guid means offline; both flags are then cleared and nothing is
      // repainted.
      if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
      {
        long nPosition;
        string stDescription;
        int nFlags;
        // The out parameters write project handle, object guid, length, instance path and the
        // stack-top flag straight into the shared fields.
        _bHasCurrentStatement = APEnvironment.BPMgr.GetStatementOnCallstack(_textEditor.OnlineState.OnlineApplication, out _nCurrentProjectHandle, out _currentObjectGuid, out nPosition, out _nCurrentLength, out _stCurrentInstancePath, out stDescription, out nFlags, out _bIsOnStackTop);
        if (_bHasCurrentStatement)
        {
          long lId;
          // The position combines a line id and an offset; the id is mapped to a physical line
          // through the document.
          PositionHelper.SplitPosition(nPosition, out lId, out _nCurrentOffset);
          ITextDocument textDocument = _textEditor.GetTextDocument(false);
          System.Diagnostics.Debug.Assert(textDocument != null);
          _nCurrentLine = textDocument.FindLineById(lId);
          if (!_textEditor.IsImplictReturnHiddden)
          {
            long nImplicitReturnPosition;
            _bImplicitReturn = APEnvironment.BPMgr.GetImplicitReturnPosition(_nCurrentProjectHandle, _currentObjectGuid, out nImplicitReturnPosition, out nFlags) && (nPosition == nImplicitReturnPosition);
          }
          // The flag is narrowed to this editor's project, object and instance only after line and
          // implicit return are computed, so those fields may still describe another object's
          // statement.
          _bHasCurrentStatement = (_nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath);
        }
        else
        {
          _bIsOnStackTop = false;
        }

        // Both margin and text area show the statement, so both are refreshed.
        _textEditor.SynEdControl.MarginArea.Repaint();
        _textEditor.SynEdControl.TextArea.Invalidate();
        return;
      }
      _bHasCurrentStatement = false;
      _bIsOnStackTop = false;
    }

    protected int ApplyZoomFactor(int nValue)
    {
      return (int)(nValue * _textEditor.SynEdControl.ZoomFactor);
    }
  }
}
