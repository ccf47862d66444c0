/*
 * Connector editor that wraps a single PLCNextParameterPage. The host reads Pages, calls Reload to
 * refresh the page and Save to write changes. On the first Reload the editor registers itself with
 * the page and unregisters when the page is disposed. Exceptions from Reload and Save are shown
 * through the message service instead of being passed to the caller.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorPLCNext.Pages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO
{
  /// <summary>
  /// Connector Editor for PLCNext Config (parameters for PLCNext properties)
  /// </summary>
  internal class PLCNextModuleEditor : IConnectorEditor
  {
	#region Construction and Destruction

    /// <summary>
    /// The page and the one-element Pages array are created once here and are never replaced, since
    /// both fields are readonly.
    /// </summary>
    public PLCNextModuleEditor( IConnector moduleCon )
	{
		_configPage = new PLCNextParameterPage();
        _pages = new IEditorPage[]{_configPage};
	}

	public void Dispose()
	{
	}

	#endregion // Construction and Destruction

    #region IConnectorEditor Members
    public IEditorPage[] Pages { get { return _pages; } }

    private int _ConnectorId;
    public int ConnectorId
    {
      get { return _ConnectorId; }
      set { _ConnectorId = value; }
    }

    private IConnectorEditorFrame _ParentFrame;
    public IConnectorEditorFrame ConnectorEditorFrame 
	{ 
	  get { return _ParentFrame; }
      set 
	  {
		_ParentFrame = value;
	  }
    }

	/// <summary>
	/// Always true, asking that the generic parameter editor be hidden for this connector.
	/// </summary>
	public bool HideGenericEditor { get { return true; } }

    public void Reload() 
	{
		try{
			// _bInit makes registration happen once however often Reload is called; the Disposed
			// handler undoes it.
			if(!_bInit)
			{
				_configPage.register(this);
				_configPage.Disposed += (a, b) => {_configPage.unregister(this);};
			    _bInit = true;
			}

			// call update on all views
			_configPage.Reload();
		}
		catch(Exception exc){APEnvironment.MessageService.Error(exc.ToString(), "Exception", new Object[] {});}
	}

    public void Save( bool bCommit )     
	{
		// A save without commit does nothing; the page is asked to save only when committing.
		if(bCommit)
		{
		  try
		  {
			_configPage.Save(bCommit);
		  }
		  catch(Exception exc){APEnvironment.MessageService.Error(exc.ToString(), "Exception", new Object[] {});}
      }
	}

	/// <summary>
	/// No parameter filter is supplied.
	/// </summary>
	public HideParameterDelegate GetParameterFilter()	{ return null; }
    #endregion	

    #region variable declares

    private readonly PLCNextParameterPage _configPage;
    private readonly IEditorPage[] _pages;
    private bool _bInit = false;

    #endregion
  }
}
