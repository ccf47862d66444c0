/*
 * Declares a strategy that keeps all of DefaultInstallStrategy's behaviour and overrides only the
 * name it reports, "PackagesAttributesStrategy".
 */
#region Using directives


using Lanrovel.Engineering;
#endregion

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
  public class PackagesAttributesInstallStrategy : DefaultInstallStrategy
  {

    #region Overrides of DefaultInstallStrategy

    /// <summary>
    /// Strategy name
    /// </summary>
    public override string Name
    {

      get { return "PackagesAttributesStrategy"; }
    
    }

    #endregion

  }
}
