using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskEditor
{
	public class StepSupportingNumericUpDown : NumericUpDown
	{
	    private bool _bEventHandlerEnabled = true;
	    private uint _uiModulo;
		
		/// <summary>
		/// The modulo is stored first because both align methods use it. Bounds are moved inward
		/// onto the grid: modulo 5, min 3, max 22 gives 5..20.
		/// </summary>
		public void SetLimits(uint uiMin, uint uiMax, uint uiModulo)
        {
            this._uiModulo = uiModulo;
            uiMin = AlignToNext(uiMin);
            uiMax = AlignToPrev(uiMax);
            try
            {
                _bEventHandlerEnabled = false;	// don't trigger event
                Minimum = (decimal)uiMin;
                Maximum = (decimal)uiMax;
                Increment = (decimal)uiModulo;
            }
            finally
            {
                _bEventHandlerEnabled = true;
            }
        }

	    public bool EventHandlerEnabled
	    {
	    	get
	    	{
	    		return _bEventHandlerEnabled;
			}
	    }
	    
		public bool Valid
		{
			get
			{
				TextBox texBoxChild = null;
				// The child at index 1 is taken as the edit box; empty text counts as invalid.
				if (1 < Controls.Count)
				{
					texBoxChild = Controls[1] as TextBox;
				}
				if (texBoxChild != null && string.IsNullOrEmpty(texBoxChild.Text))
				{
					return false;
				}

				// calculate how often UpDown-value falls into a certain step
				uint number = System.Convert.ToUInt32(Value);
				// A modulo of 0 accepts any value.
				return (_uiModulo == 0 || number % _uiModulo == 0);
			}
		}

		private uint AlignToNext(uint uiValue)
        {
            if (_uiModulo == 0)
            {
                return uiValue;
            }
            uint uiRest = uiValue % _uiModulo;
            if (uiRest != 0)
            {
                // Rounds up: 7 with modulo 5 gives 10.
                uiValue += _uiModulo - uiRest;
            }
            return uiValue;
        }

        private uint AlignToPrev(uint uiValue)
        {
            if (_uiModulo == 0)
            {
                return uiValue;
            }
	        uint uiRest = uiValue % _uiModulo;
	        // Rounds down: 7 with modulo 5 gives 5.
	        uiValue -= uiRest;
	        return uiValue;
        }

		/// <summary>
		/// Erhöht den Wert der Nud. wenn möglich wird auf den nächstgrößeren modulowert auf erweitert
		/// </summary>
		public override void UpButton()
		{
			base.UpButton();

			uint uiValue = System.Convert.ToUInt32(Value);
			// From 7 with step 5, the base gives 12, which snaps to 10.
			uiValue = AlignToPrev(uiValue);

			if (Maximum < uiValue)
			{
				uiValue -= _uiModulo;
			}
			Value = uiValue;
		}


		/// <summary>
		/// Reduziert den Wert der Nud. wenn möglich wird auf den nächstkleineren modulowert auf reduziert
		/// </summary>
		public override void DownButton()
		{
			base.DownButton();
			uint uiValue  = System.Convert.ToUInt32(Value);
			// From 12 with step 5, the base gives 7, which snaps to 10.
			uiValue = AlignToNext(uiValue);

			if (uiValue < Minimum)
			{
				uiValue += _uiModulo;
			}
			Value = uiValue;
		}

		/// <summary>
		/// parses the typed text into Value
		/// </summary>
		protected override void ValidateEditText()
		{
			base.ValidateEditText();
		}
	}
}
