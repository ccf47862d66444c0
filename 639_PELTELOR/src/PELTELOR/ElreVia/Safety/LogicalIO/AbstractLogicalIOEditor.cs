namespace PELTELOR.ElreVia.Safety.LogicalIO
{
  using PELTELOR.ElreVia.DeviceEditor;
  using PELTELOR.ElreVia.SafetyEditor;
  using PELTELOR.ElreVia.Utilities;

  //------------------------------------------------------------------------------
  /// <summary>
  /// Summary description for: AbstractLogicalIOEditor
  /// </summary>
  /// 
  public abstract class AbstractLogicalIOEditor : IDeviceEditor, IBaseDeviceEditor, 
    IConnectorEditor, IBaseDeviceEditor2
  {
    private IDeviceEditorFrame _devFrame = null;
    private IConnectorEditorFrame _connFrame = null;
    private int _nConnectorId;

    /// <summary>
    /// Subclasses must fill _pages before Pages, Select, Reload, Save or the HandleDestroyed
    /// handler run. Every loop over it uses it without a null check.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", 
      "AvoidNonPrivateInstanceFields")]
    protected ISafetyLogicalIOEditorPage[] _pages;

    /// <summary>
    ///  Provides the parameter filter, none by default
    /// </summary>
    /// <returns>
    /// HideParameterDelegate
    /// </returns>
    public virtual HideParameterDelegate GetParameterFilter()
    {
      HideParameterDelegate del = null;
      return (del);
    }

    /// <summary>
    /// Provides the editor with the device editor frame
    /// </summary>
    /// <value>
    /// IDeviceEditorFrame
    /// </value>
    public IDeviceEditorFrame DeviceEditorFrame
    {
      get
      {
        IDeviceEditorFrame ret = _devFrame;
        return (ret);
      }
      set
      {
        _devFrame = value;
      }
    }

    /// <summary>
    /// Tells whether the device editor should hide the generic editor
    /// </summary>
    /// <value>
    /// bool
    /// </value>
    public bool HideGenericEditor
    {
      get
      {
        bool ret = true;
        return (ret);
      }
    }



    /// <summary>
    /// Provides an array with the device editor pages
    /// </summary>
    /// <value>
    /// array of IEditorPage
    /// </value>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", 
      "AvoidPropertiesReturningArrays")]
    public IEditorPage[] Pages
    {
      get
      {
        // This returns the field's own array, not a copy, so changes a caller makes to its
        // elements show in this editor.
        IEditorPage[] pages = _pages;
        IEditorPage[] ret = pages;
        return (ret);
      }
    }

    /// <summary>
    /// used when there are more objects in one project for the same device type 
    /// </summary>
    /// <value>
    /// int
    /// </value>
    public int ConnectorId
    {
      get
      {
        int nID = _nConnectorId;
        return (nID);
      }
      set
      {
        _nConnectorId = value;
      }
    }

    /// <summary>
    /// Provides the editor with the connector editor frame
    /// </summary>
    /// <value>
    /// IConnectorEditorFrame
    /// </value>
    public IConnectorEditorFrame ConnectorEditorFrame
    {
      get
      {
        IConnectorEditorFrame ret = _connFrame;
        return (ret);
      }
      set
      {
        _connFrame = value;
        if (_connFrame != null)
        {
          // The subscription is removed in DeviceEditor_HandleDestroyed, and only when a
          // SafetySPTEditor page is among _pages.
          _connFrame.Control.HandleDestroyed += 
            new System.EventHandler(DeviceEditor_HandleDestroyed);
        }
      }
    }
    /// <summary>
    /// Destroy the real-time parameter view when the parameter list editor is closed.
    /// </summary>
    /// <param name="sender">
    /// object
    /// </param>
    /// <param name="e">
    /// EventArgs
    /// </param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", 
      "MethodName")]
    private void DeviceEditor_HandleDestroyed(object sender, 
      System.EventArgs e)
    {
      foreach (IEditorPage editorPage in _pages)
      {
        if (editorPage is SafetySPTEditor)
        {
          ((SafetySPTEditor) editorPage).DestroyParameterView();
  
          if (_connFrame!=null)
          {
            // A newly created delegate removes the earlier one because delegates compare equal by
            // target and method.
            _connFrame.Control.HandleDestroyed -= 
              new System.EventHandler(DeviceEditor_HandleDestroyed);
          }
        }
      }
    }

    /// <summary>
    /// Selects an object or the parameters at the given positions
    /// </summary>
    /// <param name="lPosition">
    /// position in the device tree (API Device node attribute)
    /// </param>
    /// <param name="nOffset">
    /// world offset within the device
    /// </param>
    /// <param name="nLength">
    /// length of the object
    /// </param>
    /// <returns>
    /// IEditorPage
    /// </returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", 
             "AvoidReservedWords")]
    public IEditorPage Select(long lPosition, int nOffset, int nLength)
    {
      short editorNo = -1;

      // The three ranges are half-open and adjoin, so a position matches at most one editor. A
      // position outside all of them leaves editorNo at -1, and Select returns null.
      if ((lPosition >= 0x000003E800000000) && (lPosition < 0x000007D000000000))
                editorNo = 0;
                // we have an parameterobject position so invoke the parameter editor
      else if ((lPosition >= 0x000007D000000000) && (lPosition < 0x00000BB800000000))
                editorNo = 1;
                //we have an ioobject position so invoke the io editor
      else if ((lPosition >= 0x00000BB800000000) && (lPosition < 0x00000FA000000000))
                editorNo = 2;
                // we have an deviceobject position so invoke the device description editor

      switch (editorNo)
      {
        case 0:
          foreach (IEditorPage editorPage in _pages)
          {
            if (editorPage is SafetyProtocolParameterPage)
            {
              short nLine = -1;
              short nColumn = -1;
              ((SafetyProtocolParameterPage) editorPage).UniqueIdToLineAndColumn(
                lPosition, out nLine, out nColumn);

              // A line of -1 means the position is not on this page, so the search goes on with
              // the next parameter page.
              if (nLine != -1)
              {
                ((SafetyProtocolParameterPage) editorPage).Select(nLine, nColumn);
                return (editorPage);
              }
            }
          }
          break;
        case 1:
          foreach (IEditorPage editorPage in _pages)
          {
            if (editorPage is SafetyMappingPage)
            {
              // dynamic parameters and IO-Mapping can not be selected on the same position
              // dynamic parameters have a offset given by nOffset otherwise 0 should be passed
              lPosition = PositionHelper.CombinePosition(lPosition, (short) nOffset);

              if (lPosition != -1)
              {
                if (editorPage is SafetyMappingPage)
                {
                  ((SafetyMappingPage) editorPage).Select(lPosition, nLength);
                  return (editorPage);
                }
              }
            }
          }
          break;
        case 2:
          foreach (IEditorPage editorPage in _pages)
          {
            if (editorPage is SafetySPTEditor)
            {
              // Device object positions have no finer selection, so the first SafetySPTEditor page
              // is returned as it is.
              return (editorPage);
            }
          }
          return (null);
      }
      return (null);
    }

    /// <summary>
    /// Compares two positions
    /// </summary>
    /// <param name="nPosition1">
    /// position in the device tree (API Device node attribute)
    /// </param>
    /// <param name="nOffset1">
    /// every position has a offset
    /// </param>
    /// <param name="nPosition2">
    /// position in the device tree (API Device node attribute)
    /// </param>
    /// <param name="nOffset2">
    /// world offset within the device
    /// </param>
    /// <returns>
    /// always -1
    /// </returns>
    public int ComparePositions(long nPosition1, int nOffset1, 
      long nPosition2, int nOffset2)
    {
      int nResult = -1;

      return (nResult);
    }

    /// <summary>
    /// Reload whole dialog 
    /// </summary>
    public void Reload()
    {
      for (int i = 0; i < _pages.Length; i++)
        _pages[i].Reload();
    }

    /// <summary>
    /// Save.
    /// </summary>
    /// <param name="bCommit">
    /// bool
    /// </param>
    public void Save(bool bCommit)
    {
      // Only SafetySPTEditor pages are saved. Other pages get no Save call here.
      foreach (IEditorPage editorPage in _pages)
      {
        if (editorPage is SafetySPTEditor)
          ((SafetySPTEditor) editorPage).Save(bCommit);
      }
    }
  }
}
