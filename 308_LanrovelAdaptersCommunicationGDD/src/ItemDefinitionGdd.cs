/*
 * Pairs a parameter identifier with the connection it belongs to, and uses the parameter's
 * IdString as the definition's Id.
 */
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.GDD
{
  internal class ItemDefinitionGdd : IItemDefinition
  {  
    #region public member (IItemDefinition)

    public ItemDefinitionGdd( ConnectionGdd connectionGdd, ParameterId parameterId )
    {
      ConnectionGdd = connectionGdd;
      ParameterId = parameterId;

      // New definitions start active. ItemGdd copies this flag when it is built, so later changes
      // do not reach existing items.
      IsActive = true;
    }

    public string Id
    {
      get
      {
        return ParameterId.IdString;
      }
    }

    public bool IsActive
    { 
      get;
      set;
    }

    public ConnectionGdd ConnectionGdd
    {
      get;
      private set;
    }

    public ParameterId ParameterId
    {
      get;
      private set;
    }

    #endregion public member (IItemDefinition)
  }
}
