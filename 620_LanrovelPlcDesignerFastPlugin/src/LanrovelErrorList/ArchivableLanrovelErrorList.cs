using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// The rows the editor copies to the clipboard, as one archivable list: ID, default text and
  /// language texts of each row in turn.
  /// </summary>
  [TypeGuid("{6A3C2E91-0D4B-4F7A-9E15-8B2C7D40A613}")]
  [StorageVersion("3.23.0.0")]
  public class ArchivableLanrovelErrorList : GenericObject2
  {
    [DefaultSerialization("TextList")]
    [StorageVersion("3.23.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private ArrayList textList = new ArrayList();

    public ArrayList TextList => this.textList;

    public void Add(object value)
    {
      this.textList.Add(value);
    }
  }
}
