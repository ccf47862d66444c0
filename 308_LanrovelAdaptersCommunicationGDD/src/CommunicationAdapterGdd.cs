/*
 * Exposes a set of registered driver channels through the ICommunicationAdapter contract, so that
 * callers can open channels and connections, build item definitions, and read or write parameters.
 * Every public call casts the interface arguments to this library's own Gdd types (ChannelGdd,
 * ConnectionGdd, ItemDefinitionGdd, ItemGdd) and delegates the work to them. Most calls then turn
 * the outcome into a Result, and exceptions are traced and placed in the result. Drivers must
 * first be added through Register, either directly or after LoadDrivers finds them. Each driver
 * becomes one ChannelGdd in the shared channel list, and that list is guarded by locking on
 * itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.GDD
{
  public class CommunicationAdapterGdd : ICommunicationAdapter
  {
    /// <summary>
    /// Channels created by Register, one per driver, in registration order. The list also serves as
    /// its own lock object, and every enumeration or mutation takes that lock.
    /// </summary>
    private readonly List<ChannelGdd> channels = new List<ChannelGdd>();
    /// <summary>
    /// The tracing instance is obtained once per adapter from SystemManager and records entry, exit
    /// and exceptions for each call.
    /// </summary>
    private readonly ITracing tracing;

    public CommunicationAdapterGdd()
    {
      tracing = SystemManager.GetTracing(this);
    }

    #region ICommunicationAdapter
    #region Connection Handling
    public IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
    {
      // Returns null for every connection, so callers must handle a null adapter.
      return null;
    }

    public ReadOnlyCollection<IChannel> SearchAvailableChannels()
    {
      tracing.EnterMethod();
      // Copies the channels while holding the lock and returns that snapshot. Callers can
      // enumerate it without holding the lock, and a concurrent Register does not affect a
      // snapshot that was already taken.
      var result = new List<IChannel>(channels.Count);
      lock (channels)
      {
        foreach (var channel in channels)
        {
          result.Add(channel);
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IChannel>(result);
    }

    public IResult<IChannel, bool> Open(IChannel channel)
    {
      tracing.EnterMethod(channel);
      IResult<IChannel, bool> result;
      // The cast sits inside the try, so a channel that is not a ChannelGdd produces a false
      // result carrying an InvalidCastException instead of throwing.
      try
      {
        ((ChannelGdd)channel).Open();
        result = new Result<IChannel, bool>(channel, true, null);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IChannel, bool>(channel, false, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public void Close(IChannel channel)
    {
      tracing.EnterMethod(channel);
      // Exceptions are traced and swallowed, so a caller cannot tell from this method whether the
      // close succeeded.
      try
      {
        ((ChannelGdd)channel).Close();
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
      }

      tracing.LeaveMethod();
    }

    public event EventHandler<ChannelEventArgs> ChannelStateChanged;

    public ReadOnlyCollection<IConnection> SearchAvailableConnections(IChannel channel)
    {
      tracing.EnterMethod(channel);

      // The empty list is the fallback, so a failed search returns an empty collection and not
      // null.
      IEnumerable<IConnection> connections = new List<IConnection>();
      try
      {
        connections = ((ChannelGdd)channel).SearchAvailableConnections();
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
      }

      tracing.LeaveMethod(connections);
      return new ReadOnlyCollection<IConnection>(connections);
    }

    public ReadOnlyCollection<IDictionary<string, object>> ScanExtended(IChannel channel)
    {
      // We do not support extended scanning
      return new ReadOnlyCollection<IDictionary<string, object>>(Array.Empty<IDictionary<string, object>>());
    }

    public bool ConfigureDevice(IChannel channel, IDictionary<string, object> configureRequest)
    {
      // We do not support configuring of devices
      return false;
    }

    public IResult<IChannel, IConnection> CreateConnection(IChannel channel, string connectionId)
    {
      tracing.EnterMethod(channel);
      IResult<IChannel, IConnection> result;
      try
      {
        // If the channel returns something that is not a ConnectionGdd, the as-cast makes it null,
        // and it is reported the same way as a missing connection.
        var connection = ((ChannelGdd)channel).GetConnection(connectionId) as ConnectionGdd;
        if (connection != null)
        {
          result = new Result<IChannel, IConnection>(channel, connection, null);
        }
        else
        {
          // A missing connection gives a null value with false as the third constructor argument,
          // which is different from the exception passed on failure.
          result = new Result<IChannel, IConnection>(channel, null, false);
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        // This returns straight from the catch block, so LeaveMethod is not traced on this path.
        return new Result<IChannel, IConnection>(channel, null, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public IResult<IEnumerable<IResult<IChannel, IConnection>>, bool> CreateMultiConnections(IChannel channel, IEnumerable<string> connectionIds)
    {
      // Starts as true and becomes false once any single result reports HasError. For example,
      // with three ids where the second fails, all three results are still returned and the
      // overall success is false.
      bool success = true;
      var result = new List<IResult<IChannel, IConnection>>();
      foreach (var connectionId in connectionIds)
      {
        var itemResult = CreateConnection(channel, connectionId);
        result.Add(itemResult);
        if (itemResult.HasError)
        {
          success = false;
        }
      }

      // On failure the aggregate error object is the boxed value true. On success it is null.
      return new Result<IEnumerable<IResult<IChannel, IConnection>>, bool>(result, success, success ? null : (object)true);
    }

    public IResult<IConnection, bool> Open(IConnection connection)
    {
      tracing.EnterMethod(connection);
      IResult<IConnection, bool> result;
      try
      {
        var connectResult = ((ConnectionGdd)connection).Open();
        // A null result from the connection's Open counts as success. Otherwise success is the
        // inverse of HasError, and the connection's error object is passed on.
        if (connectResult != null)
        {
          result = new Result<IConnection, bool>(connection, !connectResult.HasError, connectResult.ErrorObject);
        }
        else
        {
          result = new Result<IConnection, bool>(connection, true, null);
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IConnection, bool>(connection, false, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public IResult<IEnumerable<IResult<IConnection, bool>>, bool> OpenMultiConnections(IEnumerable<IConnection> connections)
    {
      // Connections are opened one at a time in enumeration order. A failure does not stop the
      // rest; it only clears the overall success flag.
      bool success = true;
      var result = new List<IResult<IConnection, bool>>();
      foreach (var connection in connections)
      {
        var itemResult = Open(connection);
        result.Add(itemResult);
        if (itemResult.HasError)
        {
          success = false;
        }
      }

      return new Result<IEnumerable<IResult<IConnection, bool>>, bool>(result, success, success ? null : (object)true);
    }

    public void Close(IConnection connection)
    {
      tracing.EnterMethod(connection);
      try
      {
        ((ConnectionGdd)connection).Close();
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
      }

      tracing.LeaveMethod();
    }

    public IResult<IEnumerable<IConnection>, bool> CloseMultiConnections(IEnumerable<IConnection> connections)
    {
      // The input is materialized once, so the returned collection holds the same connections that
      // were closed. Close traps exceptions from each connection, so this reports true even if an
      // individual close fails.
      var result = connections.ToList();
      foreach (var connection in result)
      {
        Close(connection);
      }

      return new Result<IEnumerable<IConnection>, bool>(result, true, null);
    }
    #endregion

    #region ItemDefinition
    public IResult<IConnection, IItemDefinition> CreateItemDefinitionByIndex(IConnection connection, int index, int subIndex, ItemDataType itemDataType, int byteLength)
    {
      // Only builds a definition object and does no device I/O. The connection cast is outside any
      // try, so a connection of another type throws to the caller.
      tracing.EnterMethod(connection, index, subIndex, itemDataType);
      // The data type enum is passed as its integer value together with the connection id, so the
      // definition stays tied to that connection.
      var parameterId = ParameterId.FromIndex(connection.Id, index, subIndex, (int)itemDataType);
      var result = new ItemDefinitionGdd((ConnectionGdd)connection, parameterId);
      var itemResult = new Result<IConnection, IItemDefinition>(connection, result, null);
      tracing.LeaveMethod(itemResult);
      return itemResult;
    }

    public IResult<IConnection, IItemDefinition> CreateItemDefinitionByCode(IConnection connection, int code, int subCode, ItemDataType itemDataType, int byteLength)
    {
      // Same as CreateItemDefinitionByIndex, except that the parameter id is built from code and
      // subCode instead of index and subIndex.
      tracing.EnterMethod(connection, code, subCode, itemDataType);
      var parameterId = ParameterId.FromCode(connection.Id, code, subCode, (int)itemDataType);
      var result = new ItemDefinitionGdd((ConnectionGdd)connection, parameterId);
      var itemResult = new Result<IConnection, IItemDefinition>(connection, result, null);
      tracing.LeaveMethod(itemResult);
      return itemResult;
    }
    #endregion

    #region Item
    public IResult<IItemDefinition, IItem> AddItem(IChannel channel, IItemDefinition itemDefinition)
    {
      tracing.EnterMethod(channel, itemDefinition);
      IResult<IItemDefinition, IItem> result;
      try
      {
        // Both the channel cast and the definition cast happen inside the try, so a type mismatch
        // becomes an error result.
        var item = ((ChannelGdd)channel).AddItem((ItemDefinitionGdd)itemDefinition);
        result = new Result<IItemDefinition, IItem>(itemDefinition, item, null);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItemDefinition, IItem>(itemDefinition, null, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
    {
      tracing.EnterMethod(channel, itemDefinitions);
      var result = new List<IResult<IItemDefinition, IItem>>();
      // The channel cast is outside the try, so a foreign channel throws to the caller. Casts of
      // individual definitions are caught per item.
      var channelGdd = (ChannelGdd)channel;
      foreach (var itemDefinition in itemDefinitions)
      {
        // Each definition has its own try, so one failure does not stop the others. The results
        // follow the input order.
        try
        {
          var item = channelGdd.AddItem((ItemDefinitionGdd)itemDefinition);
          result.Add(new Result<IItemDefinition, IItem>(itemDefinition, item, null));
        }
        catch (Exception ex)
        {
          tracing.Exception(ex);
          result.Add(new Result<IItemDefinition, IItem>(itemDefinition, null, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(result);
    }

    public IResult<IItem, bool> RemoveItem(IChannel channel, IItem item)
    {
      tracing.EnterMethod(channel, item);
      IResult<IItem, bool> result;
      try
      {
        ((ChannelGdd)channel).RemoveItem((ItemGdd)item);
        result = new Result<IItem, bool>(item, true, null);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItem, bool>(item, false, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IChannel channel, IEnumerable<IItem> items)
    {
      tracing.EnterMethod(channel, items);
      var result = new List<IResult<IItem, bool>>();
      // As in AddItems, the channel cast throws to the caller, while failures of individual items
      // are recorded per item in input order.
      var channelGdd = (ChannelGdd)channel;
      foreach (var item in items)
      {
        try
        {
          channelGdd.RemoveItem((ItemGdd)item);
          result.Add(new Result<IItem, bool>(item, true, null));
        }
        catch (Exception ex)
        {
          tracing.Exception(ex);
          result.Add(new Result<IItem, bool>(item, false, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItem, bool>>(result);
    }
    #endregion

    #region Read/Write
    public IResult<IItemDefinition, object> Read(IChannel channel, IItemDefinition itemDefinition)
    {
      tracing.EnterMethod(channel, itemDefinition);
      IResult<IItemDefinition, object> result;
      try
      {
        var channelGdd = (ChannelGdd)channel;
        var item = (ItemDefinitionGdd)itemDefinition;
        // The read is keyed only by the definition's ParameterId. The channel's value and error
        // object are passed through unchanged.
        var readResult = channelGdd.Read(item.ParameterId);
        result = new Result<IItemDefinition, object>(itemDefinition, readResult.Value, readResult.ErrorObject);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItemDefinition, object>(itemDefinition, null, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public IResult<IItem, object> Read(IChannel channel, IItem item)
    {
      tracing.EnterMethod(channel, item);
      IResult<IItem, object> result;
      try
      {
        var channelGdd = (ChannelGdd)channel;
        var itemGdd = (ItemGdd)item;
        // Same path as the definition overload, but keyed by the item's ParameterId.
        var readResult = channelGdd.Read(itemGdd.ParameterId);
        result = new Result<IItem, object>(item, readResult.Value, readResult.ErrorObject);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItem, object>(item, null, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public ReadOnlyCollection<IResult<IItemDefinition, object>> Read(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions)
    {
      tracing.EnterMethod(channel, itemDefinitions);
      var result = new List<IResult<IItemDefinition, object>>();
      var channelGdd = (ChannelGdd)channel;
      try
      {
        // Collecting ids in a HashSet sends each distinct parameter to the channel only once. For
        // example, three definitions where two share an id produce a set of two, but still three
        // results.
        var parameterSet = new HashSet<ParameterId>();
        // The foreach casts each element to ItemDefinitionGdd. A definition of another type throws
        // inside the try and sends execution to the catch.
        foreach (ItemDefinitionGdd itemDefinition in itemDefinitions)
        {
          parameterSet.Add(itemDefinition.ParameterId);
        }

        var readResult = channelGdd.Read(parameterSet);

        // The definitions are enumerated a second time, so the input must be re-enumerable and
        // must yield the same items in the same order.
        foreach (ItemDefinitionGdd itemDefinition in itemDefinitions)
        {
          object value = null;
          // This remains the error when the channel returns no entry for the parameter, and the
          // value then stays null.
          object error = "No result found!";
          // A linear search runs for each definition, so the cost grows with definitions times
          // replies. When definitions share an id, each one takes the first matching reply.
          foreach (var parameter in readResult)
          {
            if (parameter.Parameter == itemDefinition.ParameterId)
            {
              value = parameter.Value;
              error = parameter.ErrorObject;
              break;
            }
          }

          result.Add(new Result<IItemDefinition, object>(itemDefinition, value, error));
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        // Every definition is given the same exception. Entries already added before the failure
        // remain in the list ahead of these.
        foreach (ItemDefinitionGdd itemDefinition in itemDefinitions)
        {
          result.Add(new Result<IItemDefinition, object>(itemDefinition, null, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItemDefinition, object>>(result);
    }

    public ReadOnlyCollection<IResult<IItem, object>> Read(IChannel channel, IEnumerable<IItem> items)
    {
      tracing.EnterMethod(channel, items);
      var result = new List<IResult<IItem, object>>();
      var channelGdd = (ChannelGdd)channel;
      try
      {
        // Same batching as the definition overload: distinct ParameterIds go in one channel read,
        // and each item is matched back to its reply.
        var parameterSet = new HashSet<ParameterId>();
        foreach (ItemGdd item in items)
        {
          parameterSet.Add(item.ParameterId);
        }

        var readResult = channelGdd.Read(parameterSet);

        // The items are enumerated again in the same order, and the first reply whose Parameter
        // matches is used.
        foreach (ItemGdd itemDefinition in items)
        {
          object value = null;
          object error = "No result found!";
          foreach (var parameter in readResult)
          {
            if (parameter.Parameter == itemDefinition.ParameterId)
            {
              value = parameter.Value;
              error = parameter.ErrorObject;
              break;
            }
          }

          result.Add(new Result<IItem, object>(itemDefinition, value, error));
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        foreach (ItemGdd itemDefinition in items)
        {
          result.Add(new Result<IItem, object>(itemDefinition, null, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItem, object>>(result);
    }

    public IResult<IItemDefinition, bool> Write(IChannel channel, IItemDefinition itemDefinition, object value)
    {
      tracing.EnterMethod(channel, itemDefinition, value);
      IResult<IItemDefinition, bool> result;
      try
      {
        var channelGdd = (ChannelGdd)channel;
        var item = (ItemDefinitionGdd)itemDefinition;
        // A write succeeds when the channel result has no error, and the channel's error object is
        // passed on in both cases.
        var writeResult = channelGdd.Write(item.ParameterId, value);
        result = new Result<IItemDefinition, bool>(itemDefinition, !writeResult.HasError, writeResult.ErrorObject);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItemDefinition, bool>(itemDefinition, false, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public IResult<IItem, bool> Write(IChannel channel, IItem item, object value)
    {
      tracing.EnterMethod(channel, item, value);
      IResult<IItem, bool> result;
      try
      {
        var channelGdd = (ChannelGdd)channel;
        var itemGdd = (ItemGdd)item;
        var writeResult = channelGdd.Write(itemGdd.ParameterId, value);
        result = new Result<IItem, bool>(item, !writeResult.HasError, writeResult.ErrorObject);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        result = new Result<IItem, bool>(item, false, ex);
      }

      tracing.LeaveMethod(result);
      return result;
    }

    public ReadOnlyCollection<IResult<IItemDefinition, bool>> Write(IChannel channel, IDictionary<IItemDefinition, object> itemValues)
    {
      tracing.EnterMethod(channel, itemValues);
      var result = new List<IResult<IItemDefinition, bool>>();
      var channelGdd = (ChannelGdd)channel;
      try
      {
        // Dictionary.Add throws ArgumentException if two definitions share a ParameterId. The
        // catch below then marks every key false with that exception, so nothing in the batch is
        // reported as written.
        var valuesDictionary = new Dictionary<ParameterId, object>();
        foreach (var itemValue in itemValues)
        {
          var itemDefinition = (ItemDefinitionGdd)itemValue.Key;
          valuesDictionary.Add(itemDefinition.ParameterId, itemValue.Value);
        }

        // All values go to the channel in one call. Results are then matched back per definition
        // by ParameterId.
        var writeResult = channelGdd.Write(valuesDictionary);
        foreach (ItemDefinitionGdd itemDefinition in itemValues.Keys)
        {
          var success = false;
          // This is the default error, used with success false, when the channel returns no entry
          // for that parameter.
          object error = "No result found!";
          foreach (var parameter in writeResult)
          {
            if (parameter.Parameter == itemDefinition.ParameterId)
            {
              success = !parameter.HasError;
              error = parameter.ErrorObject;
              break;
            }
          }

          result.Add(new Result<IItemDefinition, bool>(itemDefinition, success, error));
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        // Every key gets the same exception as its error. Any results added before the failure
        // remain in front of these.
        foreach (ItemDefinitionGdd itemDefinition in itemValues.Keys)
        {
          result.Add(new Result<IItemDefinition, bool>(itemDefinition, false, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItemDefinition, bool>>(result);
    }

    public ReadOnlyCollection<IResult<IItem, bool>> Write(IChannel channel, IDictionary<IItem, object> itemValues)
    {
      tracing.EnterMethod(channel, itemValues);
      var result = new List<IResult<IItem, bool>>();
      var channelGdd = (ChannelGdd)channel;
      try
      {
        // Same batching as the definition overload. A duplicate ParameterId among the items makes
        // Add throw, and the whole batch then fails.
        var valuesDictionary = new Dictionary<ParameterId, object>();
        foreach (var itemValue in itemValues)
        {
          var item = (ItemGdd)itemValue.Key;
          valuesDictionary.Add(item.ParameterId, itemValue.Value);
        }

        var writeResult = channelGdd.Write(valuesDictionary);
        // Each key is matched against the write replies, and the first reply with an equal
        // Parameter supplies the success flag and the error.
        foreach (ItemGdd item in itemValues.Keys)
        {
          var success = false;
          object error = "No result found!";
          foreach (var parameter in writeResult)
          {
            if (parameter.Parameter == item.ParameterId)
            {
              success = !parameter.HasError;
              error = parameter.ErrorObject;
              break;
            }
          }

          result.Add(new Result<IItem, bool>(item, success, error));
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        foreach (ItemGdd item in itemValues.Keys)
        {
          result.Add(new Result<IItem, bool>(item, false, ex));
        }
      }

      tracing.LeaveMethod(result);
      return new ReadOnlyCollection<IResult<IItem, bool>>(result);
    }
    #endregion

    #region Data Change Handling
    public event EventHandler<OnDataChangeEventArgs> OnDataChange;

    /// <summary>
    /// Starts with buffering the online data.
    /// </summary>
    public void SuspendDataChange()
    {
      tracing.EnterMethod();

      // The lock is held for the whole loop, so Register cannot add a channel partway through and
      // leave it unsuspended.
      lock (channels)
      {
        foreach (var channel in channels)
        {
          channel.SuspendUpdate();
        }
      }

      tracing.LeaveMethod();
    }

    /// <summary>
    /// Ends buffering the online data and sends all updates from buffer to the subscribers.
    /// </summary>
    public void ResumeDataChange()
    {
      tracing.EnterMethod();

      // Same lock as SuspendDataChange, so both calls see the same set of channels unless Register
      // runs between them.
      lock (channels)
      {
        foreach (var channel in channels)
        {
          channel.ResumeUpdate();
        }
      }

      tracing.LeaveMethod();
    }
    #endregion

    public void ShutDown()
    {
      tracing.EnterMethod();
      try
      {
        // Close all channels
        lock (channels)
        {
          foreach (var channel in channels)
          {
            channel.Close();
          }
        }
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
      }

      tracing.LeaveMethod();
    }
    #endregion

    /// <summary>
    /// Registers a custom driver.
    /// </summary>
    /// <param name="driver">Driver implementation.</param>
    public void Register(IDriver driver)
    {
      tracing.EnterMethod(driver);

      lock (channels)
      {
        // Each call creates a new channel that holds this adapter and the driver. Registering the
        // same driver twice creates two channels.
        channels.Add(new ChannelGdd(this, driver));
      }

      tracing.LeaveMethod();
    }

    /// <summary>
    /// Registers custom drivers.
    /// </summary>
    /// <param name="drivers">Driver enumeration.</param>
    public void Register(IEnumerable<IDriver> drivers)
    {
      tracing.EnterMethod(drivers);

      // Each driver takes the lock separately, so another thread may see only part of the drivers
      // registered.
      foreach (var driver in drivers)
      {
        Register(driver);
      }

      tracing.LeaveMethod();
    }

    /// <summary>
    /// Search for custom drivers in the given directory.
    /// </summary>
    /// <param name="directory">Driver directory.</param>
    /// <returns>Returns the loaded drivers.</returns>
    public IEnumerable<IDriver> LoadDrivers(string directory)
    {
      // Only finds and instantiates drivers, and does not register them: the caller must pass the
      // result to Register.
      tracing.EnterMethod(directory);

      var result = new List<IDriver>();

      // Searches only the given directory, not its subdirectories. A missing directory throws to
      // the caller because this call is outside the try.
      foreach (var file in Directory.GetFiles(directory, "*.dll"))
      {
        // A failure while loading, listing types or constructing stops the rest of that file.
        // Drivers already added from earlier types in the same file stay in the result.
        try
        {
          var assembly = Assembly.LoadFrom(file);
          foreach (Type type in assembly.GetTypes())
          {
            // GetInterface matches the interface by its simple name. Interfaces are abstract, so
            // they are excluded, and the as-cast below drops any type whose matching interface is
            // not this IDriver.
            if (!type.IsAbstract && type.GetInterface(typeof(IDriver).Name) != null)
            {
              // CreateInstance needs a public parameterless constructor. A type without one
              // throws, and the catch skips the rest of that file.
              var driver = Activator.CreateInstance(type) as IDriver;
              if (driver != null)
              {
                result.Add(driver);
              }
            }
          }
        }
        catch (Exception ex)
        {
          tracing.Exception(ex);
        }
      }

      tracing.LeaveMethod(result);
      return result;
    }

    internal void FireDataChangeEvent(IChannel channel, ReadOnlyCollection<IResult<IItem, object>> itemResults)
    {
      // With no subscribers it returns before building event args. Otherwise handlers run
      // synchronously on the calling thread.
      if (OnDataChange == null)
      {
        return;
      }

      OnDataChange(this, new OnDataChangeEventArgs(channel, itemResults));
    }
  }
}
