/*
 * Wraps one IDriver as an IChannel and forwards connect, disconnect, property, read and write
 * calls to it by connection id or parameter. Open initializes the driver and starts a timer that
 * calls Poll every 500 ms on a thread-pool thread. Close stops that timer, closes the open
 * connections and shuts the driver down. Poll reads the parameters of all active items on open
 * connections in one batch and passes changed results to the adapter's data change event, or to
 * the buffer while updates are suspended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.GDD
{
  /// <summary>
  /// One registered driver as a channel: connections are the ids the driver's scan returns, reads and
  /// writes go to the driver, and the active items are polled while the channel is open; changed
  /// results are reported through the adapter's data change event, or buffered while suspended.
  /// </summary>
  internal class ChannelGdd : IChannel
  {
    /// <summary>
    /// Milliseconds, used both as the timer's first delay and as its period.
    /// </summary>
    private const int PollInterval = 500;

    /// <summary>
    /// Keyed by connection id and guarded by locking the dictionary itself. This class only adds
    /// entries, so a lookup or scan for a known id returns the same object, even after Close.
    /// </summary>
    private readonly Dictionary<string, ConnectionGdd> connections = new Dictionary<string, ConnectionGdd>();
    /// <summary>
    /// Locked on every access because Poll reads the list on the timer thread while callers add and
    /// remove items.
    /// </summary>
    private readonly List<ItemGdd> items = new List<ItemGdd>();
    /// <summary>
    /// Its lock also guards suspended, so Poll's check-and-append and ResumeUpdate's flush cannot
    /// interleave.
    /// </summary>
    private readonly List<IResult<IItem, object>> buffer = new List<IResult<IItem, object>>();
    private Timer pollTimer;
    private bool suspended;

    public ChannelGdd(CommunicationAdapterGdd adapter, IDriver driver)
    {
      Adapter = adapter;
      Driver = driver;
    }

    public CommunicationAdapterGdd Adapter { get; private set; }

    public IDriver Driver { get; private set; }

    #region IChannel

    public ICommunicationAdapter CommunicationAdapter => Adapter;

    public string Id => Driver.Name;

    public string Name => Driver.Name;

    public bool IsOpen { get; private set; }

    public string ScanPath { get; set; }

    public bool IsOperational => IsOpen;

    public bool RequiresAuthentication => false;

    public UserIdentity UserIdentity { get; set; }

    public Credentials DefaultCredentials => null;

    public event EventHandler<CertificateArgs> CertificateValidating;

    #endregion

    public void Open()
    {
      if (IsOpen)
      {
        return;
      }

      // The driver is initialized before the timer starts, so no poll reaches an uninitialized
      // driver.
      Driver.Initialize();
      IsOpen = true;
      pollTimer = new Timer(state => Poll(), null, PollInterval, PollInterval);
    }

    public void Close()
    {
      if (!IsOpen)
      {
        return;
      }

      pollTimer.Dispose();
      pollTimer = null;
      lock (connections)
      {
        foreach (var connection in connections.Values.Where(c => c.IsOpen).ToList())
        {
          connection.Close();
        }
      }

      // The driver is shut down only after polling has stopped and the open connections are
      // closed.
      Driver.ShutDown();
      IsOpen = false;
    }

    public IEnumerable<IConnection> SearchAvailableConnections()
    {
      // Each scanned id goes through GetConnection, and ToList runs the scan now rather than on
      // later enumeration.
      return Driver.Scan().Select(GetConnection).ToList();
    }

    public IConnection GetConnection(string connectionId)
    {
      lock (connections)
      {
        ConnectionGdd connection;
        if (!connections.TryGetValue(connectionId, out connection))
        {
          connection = new ConnectionGdd(this, connectionId);
          connections.Add(connectionId, connection);
        }

        return connection;
      }
    }

    public ConnectResult Open(ConnectionGdd connection)
    {
      return Driver.Connect(connection.Id);
    }

    public void Close(ConnectionGdd connection)
    {
      Driver.Disconnect(connection.Id);
    }

    public IDictionary<string, object> GetConnectionProperties(ConnectionGdd connection)
    {
      return Driver.ConnectionProperties(connection.Id);
    }

    public IItem AddItem(ItemDefinitionGdd itemDefinition)
    {
      var item = new ItemGdd(itemDefinition);
      lock (items)
      {
        items.Add(item);
      }

      return item;
    }

    public void RemoveItem(ItemGdd item)
    {
      lock (items)
      {
        // Removing an item that is not in the list throws ArgumentException naming its Id.
        if (!items.Remove(item))
        {
          throw new ArgumentException("Item not found: " + item.Id, nameof(item));
        }
      }
    }

    public ReadParameterResult Read(ParameterId parameter)
    {
      return Driver.ReadParameter(parameter);
    }

    public IEnumerable<ReadParameterResult> Read(IEnumerable<ParameterId> parameters)
    {
      return Driver.ReadParameters(parameters);
    }

    public WriteParameterResult Write(ParameterId parameter, object value)
    {
      return Driver.WriteParameter(parameter, value);
    }

    public IEnumerable<WriteParameterResult> Write(IDictionary<ParameterId, object> parameterValues)
    {
      return Driver.WriteParameters(parameterValues);
    }

    public void SuspendUpdate()
    {
      lock (buffer)
      {
        suspended = true;
      }
    }

    public void ResumeUpdate()
    {
      List<IResult<IItem, object>> pending;
      lock (buffer)
      {
        suspended = false;
        // The buffer is copied and cleared under the lock, and the event is raised outside it, so
        // handlers never run while holding the buffer lock.
        pending = new List<IResult<IItem, object>>(buffer);
        buffer.Clear();
      }

      if (pending.Count > 0)
      {
        Adapter.FireDataChangeEvent(this, new ReadOnlyCollection<IResult<IItem, object>>(pending));
      }
    }

    /// <summary>
    /// Reads the active items of open connections once and reports those whose result changed.
    /// </summary>
    internal void Poll()
    {
      List<ItemGdd> activeItems;
      lock (items)
      {
        // The snapshot is taken under the lock so the driver read runs without holding it. Items
        // on closed connections are skipped.
        activeItems = items.Where(i => i.IsActive && i.Connection.IsOpen).ToList();
      }

      if (activeItems.Count == 0)
      {
        return;
      }

      var changed = new List<IResult<IItem, object>>();
      try
      {
        // The HashSet merges items that watch the same parameter. For example, items on A, A and B
        // produce one read of {A, B}, and both A items then match the same result.
        var results = Driver.ReadParameters(new HashSet<ParameterId>(activeItems.Select(i => i.ParameterId))).ToList();
        foreach (var item in activeItems)
        {
          var result = results.FirstOrDefault(r => r.Parameter == item.ParameterId);
          // A parameter missing from the results leaves its item untouched, and UpdateState
          // decides whether the item counts as changed.
          if (result != null && item.UpdateState(result))
          {
            changed.Add(new Result<IItem, object>(item, result.Value, result.ErrorObject));
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception from the read or the matching reports every active item with a null value
        // and the exception as its error, without consulting UpdateState. This repeats on each
        // poll for as long as the failure lasts.
        changed.AddRange(activeItems.Select(i => new Result<IItem, object>(i, null, ex)));
      }

      lock (buffer)
      {
        // While suspended, changed results are buffered, error results included, and no event is
        // raised until ResumeUpdate.
        if (suspended)
        {
          buffer.AddRange(changed);
          return;
        }
      }

      if (changed.Count > 0)
      {
        Adapter.FireDataChangeEvent(this, new ReadOnlyCollection<IResult<IItem, object>>(changed));
      }
    }
  }
}
