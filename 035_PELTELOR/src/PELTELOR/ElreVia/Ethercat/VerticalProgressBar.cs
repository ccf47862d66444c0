/*
 * Progress bar whose native window style gets one extra bit set whenever its control handle is
 * created.
 */
using System.Windows.Forms;


namespace PELTELOR.ElreVia.Ethercat 
{
	public class VerticalProgressBar : ProgressBar
	{
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams param = base.CreateParams;

				param.Style = param.Style | 0x04;
				return param;
			}
		}
	}
}
