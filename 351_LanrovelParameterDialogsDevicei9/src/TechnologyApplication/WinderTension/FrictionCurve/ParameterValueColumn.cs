/*
 * Column that hands out a new ParameterValueCell on every CellTemplate read, so no template is
 * stored.
 */
using System;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    /// <summary>
    /// Spalte mit Parameterwerten
    /// </summary>
    public class ParameterValueColumn : DataGridViewTextBoxColumn
    {
        public override DataGridViewCell CellTemplate
        {
            get { return new ParameterValueCell(); }
            set { throw new NotImplementedException(); }
        }
    }
}
