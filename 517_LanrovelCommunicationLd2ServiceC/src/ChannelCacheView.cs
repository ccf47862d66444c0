/*
 * Holds one client's view of a channel cache entry: its open or closed state and whether
 * data-changed events are enabled for it. Both setters ignore assignments of the current value and
 * otherwise log the change, so only real transitions appear in the log. The view does no locking
 * of its own.
 */
#region
using System.Runtime.CompilerServices;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Logging.Contracts;
#endregion

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    public class ChannelCacheView : IChannelCacheView
    {
        private readonly ILog log;
        private readonly ChannelCacheEntry parent;
        private bool dataChangedEventsEnabled = true;
        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        private ChannelStateType state;
        public ChannelCacheView(ChannelCacheEntry parent, ClientHandle clientHandle, ILog log)
        {
            this.parent = parent;
            ClientHandle = clientHandle;
            this.log = log;
        }

        public ClientHandle ClientHandle { get; }

        public bool DataChangedEventsEnabled
        {
            get => dataChangedEventsEnabled;
            set
            {
                if (value == dataChangedEventsEnabled)
                    return;
                dataChangedEventsEnabled = value;
                CreateLog(LogLevel.Information).Text(TextData.LogChannelCacheViewDataChangedEnabledChanged, dataChangedEventsEnabled).Write();
            }
        }

        public IChannelCacheEntry Parent => parent;

        public ChannelStateType State
        {
            get => state;
            set
            {
                if (value == state)
                    return;
                // The log is written before the assignment so it can show both the old and the new
                // state.
                CreateLog(LogLevel.Information).Text(TextData.LogChannelCacheViewStateChanged, state, value).Write();
                state = value;
            }
        }

        public override string ToString() => string.Format(TextData.ToStringChannelCacheView, ClientHandle, Parent.Info.Handle);

        /// <summary>
        /// The caller attributes forward the calling member, file and line, so each log entry names
        /// the setter that wrote it rather than this helper.
        /// </summary>
        private ILogExpression CreateLog(LogLevel lvl, [CallerMemberName] string method = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => log.Create(method, file, line).Level(lvl).Text(ToString);
    }
}
