/*
 * Splits an integer code into the start of its 3000-wide band and its position within that band.
 */
namespace Dep8400TopLine
{
	public partial class Dep8400TopLine
	{
		public Dep8400TopLine()
		{
		}

	    private static int GetCodeOffset(int code)
	    {
	        if (code < 3000)
	        {
                return 0;
	        }
	        else if (code < 6000)
	        {
                return 3000;
	        }
            else if (code < 9000)
            {
                return 6000;
            }
            else
            {
                // Codes of 9000 or more all share this top band, and negative codes land in band
                // 0, so the base code can fall outside 0 to 2999.
                return 9000;
            }
	    }

	    private static int GetBaseCode(int code)
	    {
	        // For example, 7450 gets offset 6000 and base 1450.
	        return code - GetCodeOffset(code);
	    }
	}
}
