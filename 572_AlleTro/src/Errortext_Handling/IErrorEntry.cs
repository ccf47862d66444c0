/*
 * Contract for one error-text entry, which is initialised from a line, written into a
 * StringBuilder and accessed by column index.
 */
using System.Text;

namespace AlleTro.Errortext_Handling
{
	public interface IErrorEntry 
	{
		void Init(string stLine);
		void GetImplementation(System.Text.StringBuilder sb, bool bLastLine);
		object GetValue(int nColumnIndex);
		void SetValue(int nColumnIndex, object value);
	}
}
