/*
 * Gives a grid column a new ParameterValueCell each time its template is read; assigning a
 * template throws, so the template always comes from that class.
 */
using System;
using System.Windows.Forms;
// ReSharper disable ClassNeverInstantiated.Global

namespace Lanrovel.Implementations.SliceIO.Controls.Common
{
  public class ParameterValueColumn : DataGridViewTextBoxColumn
  {
    public override DataGridViewCell CellTemplate
    {
      get { return new ParameterValueCell(); }
      set { throw new NotImplementedException(); }
    }
  }
}
