/*
 * Abstract base for typed cell data. Subclasses report their GenericCellDataType and define how
 * they sort.
 */
using System;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public abstract class GenericCellTreeTableViewCellData : IComparable
  {

    public abstract GenericCellDataType Type
    {
      get;
    }
    
    public abstract int CompareTo(object obj);
  }

}
