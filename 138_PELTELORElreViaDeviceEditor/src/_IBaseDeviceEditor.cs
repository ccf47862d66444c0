/*
 * Declares the base editor contract of pages, reload and save, plus IBaseDeviceEditor2 for
 * selecting and comparing positions. IBaseDeviceEditor2 does not derive from IBaseDeviceEditor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides an interface to communicate with device editors.
	/// </summary>
	[ReleasedInterface]
	public interface IBaseDeviceEditor
	{
    bool HideGenericEditor { get ; }

 	  IEditorPage[] Pages { get;}
    
    void Reload();
    void Save(bool bCommit);
  }

  [ReleasedInterface]
  public interface IBaseDeviceEditor2
  {
    IEditorPage Select(long lPosition, int nOffset, int nLength);
    int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2);
  }
}
