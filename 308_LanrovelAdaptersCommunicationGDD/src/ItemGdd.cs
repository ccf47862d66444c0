/*
 * Builds an item from a definition, copying its Id and active flag once and reaching the
 * connection and parameter through the definition. UpdateState keeps the last read result so it
 * can report whether a new read differs.
 */
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.GDD
{
  internal class ItemGdd : IItem
  {
    public ItemGdd( ItemDefinitionGdd itemDefinition )
    {
      ItemDefinitionGdd = itemDefinition;
      Id = itemDefinition.Id;
      IsActive = itemDefinition.IsActive;

      LastReadResult = null;
    }

    #region public member (IItem)

    public string Id { get; private set; }

    public IConnection Connection
    {
      get
      {
        return ItemDefinitionGdd.ConnectionGdd;
      }
    }

    #endregion public member (IItem)

    public ItemDefinitionGdd ItemDefinitionGdd
    {
      get;
      private set;
    }

    public ParameterId ParameterId
    {
      get
      {
        return ItemDefinitionGdd.ParameterId;
      }
    }

    public bool IsActive { get; private set; } 

    private ReadParameterResult LastReadResult
    {
      get;
      set;
    }

    /// <summary>
    /// Returns true on the first call. After that it returns true only when the error object or the
    /// value is a different instance from last time, so equal content in a new instance still
    /// counts as a change.
    /// </summary>
    public bool UpdateState( ReadParameterResult readParameterResult )
    {
      bool changed = false;
      if( (object)LastReadResult == null )
      {
        changed = true;
      }
      else if( (object)LastReadResult.ErrorObject != (object)readParameterResult.ErrorObject )
      {
        changed = true;
      }
      else if( (object)LastReadResult.Value != (object)readParameterResult.Value )
      {
        changed = true;
      }

      LastReadResult = readParameterResult;

      return changed;
    }
  }
}
