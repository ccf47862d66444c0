/*
 * Pairs an LED status flag with hint text; HintText reads and writes a private auto-property.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
	public class HintInformation
	{
		public bool LedStatus
		{
			get; set;
		}

		public string HintText
		{
			get { return this.hintText; }
			set { this.hintText = value; }
		}

		private string hintText
		{
			get; set;
		}
	}
}
