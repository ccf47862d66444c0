/*
 * Accepts every file without checking it, so configuration loading goes ahead even for unsigned
 * documents.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Security
{
    public class ConfigValidatorDummy : IConfigValidator
    {
        #region IConfigValidator Members

        public void CheckSignature(string file)
        {
        }

        #endregion
    }
}
