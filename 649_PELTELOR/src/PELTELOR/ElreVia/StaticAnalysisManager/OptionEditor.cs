/*
 * Plugs the static analysis settings into the options dialog. Common.bLicensed picks between a
 * licensed and a light variant for the name, description, icon, control and saving. PrintPage
 * builds the settings text once and then draws it across as many pages as needed. The line list
 * and the current position are kept in fields between calls.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	[TypeGuid("{D997BEA1-6A25-4ade-947A-E98F993B52C1}")]
	public class OptionEditor : IOptionEditor, IPrintableOptionEditor
	{
		public OptionRoot OptionRoot
		{
			get { return default(OptionRoot); }
		}

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get 
			{
				if (Common.bLicensed)
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisDescription");
				else
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisLightDescription");
			}
		}

		public string Name
		{
			get 
			{
				if (Common.bLicensed)
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisName");	
				else
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisLightName");
			}
		}

		public Control CreateControl()
		{
			if (Common.bLicensed)
			{
				OptionControlProfessional professionalControl = new OptionControlProfessional();
				// Falls back to the OptionControlProfessionalLE4_2_4_0 control when the external
				// configuration dialog cannot be created.
				if (true == professionalControl.CanBeUsed)
				{
					return professionalControl;
				}

				return new OptionControlProfessionalLE4_2_4_0();
			}
			else
			{
				return new OptionControlLight();
			}
		}

		public Icon SmallIcon
		{
			get 
			{ 
				if (Common.bLicensed)
					return Common.GetIcon(Common.ICON_STATIC_ANALYSIS);
				else
					return Common.GetIcon(Common.ICON_STATIC_ANALYSIS_LIGHT);
			}
		}
	
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			if (Common.bLicensed)
			{
				// Any licensed control other than the LE4_2_4_0 type, such as
				// OptionControlProfessional, is accepted without saving.
				OptionControlProfessionalLE4_2_4_0 professionalControl = control as OptionControlProfessionalLE4_2_4_0;
				if (null != professionalControl)
				{
					// The active application is cleaned only when the settings actually changed,
					// and for the licensed control only while static analysis is enabled. This
					// happens before the new settings are saved.
					if (Common.SAM.PerformStaticAnalysis && professionalControl.Changed())
					{
						Common.CleanActiveApplication();
					}

					return professionalControl.Save(ref stMessage, ref failedControl);
				}
				else
				{
					return (true);
				}
			}
			else
			{
				// The direct cast throws InvalidCastException if the control is not an
				// OptionControlLight.
				OptionControlLight lightControl = (OptionControlLight)control;
				if (lightControl.Changed())
				{
					Common.CleanActiveApplication();
				}
				return lightControl.Save(ref stMessage, ref failedControl);
			}
		}


		#region IPrintableOptionEditor Members

		/// <summary>
		/// Print state kept between PrintPage calls: the lines to print and the index of the next
		/// one. They are null and -1 when no print run is in progress.
		/// </summary>
		List<string> _stlPrintLines = null;
		int _iCurrentPrintLine = -1;
		/// <summary>
		/// Returns true when the page is full and lines remain, so the caller asks for another
		/// page. Returns false when everything is printed or an exception occurred, and in both
		/// cases the state is reset so the next call starts over.
		/// </summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight)
		{
			nConsumedHeight = 0;

			try
			{
				if (_stlPrintLines == null)
				{
					_stlPrintLines = new List<string>();
					if (Common.bLicensed)
					{
						_stlPrintLines.Add(Strings.StaticAnalysisName + ":");
						// If there is no external settings printer, a new LE4_2_4_0 control
						// supplies the lines instead.
						object settingsPrinter = SANEnvironment.TryCreateStaticAnalysisSettingsPrinter();
						if (null == settingsPrinter)
						{
							OptionControlProfessionalLE4_2_4_0 professionalOptionControl = new OptionControlProfessionalLE4_2_4_0();
							professionalOptionControl.Print(this._stlPrintLines);
						}
						else
						{
							SANEnvironment.Print(settingsPrinter, this._stlPrintLines);
						}
					}
					else
					{
						OptionControlLight control = new OptionControlLight();
						_stlPrintLines.Add(Strings.StaticAnalysisLightName + ":");
						control.Print(_stlPrintLines);
					}
					_iCurrentPrintLine = 0;
				}

				Font font = new Font(FontFamily.GenericSansSerif, 8.25f);
				Brush brush = new SolidBrush(Color.Black);
				int nTop = pageRect.Top;
				while (this._iCurrentPrintLine < this._stlPrintLines.Count)
				{
					string printLine = this._stlPrintLines[_iCurrentPrintLine];
					// The rectangle's height is the page height minus the height already used. Its
					// bottom therefore always equals the page bottom while its top moves down.
					Rectangle printRect = new Rectangle(pageRect.X, nTop, pageRect.Width, pageRect.Height - nConsumedHeight);
					int nLineHeight = PrintLine(g, printRect, font, brush, printLine);
					// The line that did not fit stays current and is printed first on the next
					// page.
					if (nLineHeight < 0)
						return true; // no more space on page 
					else
					{
						_iCurrentPrintLine++; //next printline
						nTop += nLineHeight;
						nConsumedHeight += nLineHeight;
					}
				}
				this._stlPrintLines = null;
				this._iCurrentPrintLine = -1;
				return false;
			}
			catch
			{
				this._stlPrintLines = null;
				this._iCurrentPrintLine = -1;
			}
			return false;
		}

		private int PrintLine(Graphics g, Rectangle pageRect, System.Drawing.Font font, Brush brush, string stText)
		{
			int nTop = pageRect.Top;
			
			int nWidthOfText = pageRect.Width;

			int nLineHeight = 0;
			//calculate the height of the text line from the available width.
			nLineHeight = g.MeasureString(stText, font, nWidthOfText).ToSize().Height;
			if (nTop + nLineHeight > pageRect.Bottom)
				return -1; // not enough space on page
		
			Rectangle headrect = new Rectangle(pageRect.X, nTop, pageRect.Width, nLineHeight);
			g.DrawString(stText, font, brush, headrect);
			return nLineHeight;
		}
		#endregion
	}
}
