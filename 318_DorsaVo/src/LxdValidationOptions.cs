/*
 * Holds two public boolean switches, each false until a caller sets it.
 */
namespace DorsaVo
{
    public class LxdValidationOptions
    {
        public bool BeyondSchemaValidation;
        public bool CheckStringPool;
    }
}
