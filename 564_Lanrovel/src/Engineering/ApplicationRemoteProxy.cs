using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;
using System.Security.Principal;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Helper class for control close and activate events of two applications.
    /// </summary>
    internal class ApplicationRemoteProxy : MarshalByRefObject
    {
        #region Static Events

        /// <summary>
        /// Occurs when [do close].
        /// </summary>
        public static event EventHandler DoClose;

        /// <summary>
        /// Occurs when [do activate].
        /// </summary>
        public static event EventHandler<ActivationEventArgs> DoActivate;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the receiver.
        /// </summary>
        /// <param name="name">The name.</param>
        public void InitializeReceiver(string name)
        {
            try
            {
                // The port name includes the Windows user, so each user's instance gets its own
                // channel and a sender only reaches its own user's process.
                var channel = new IpcServerChannel(GetPortName(name));
                ChannelServices.RegisterChannel(channel, false);
                // Singleton mode means one shared server object handles every call. The events are
                // static, so handlers belong to the receiving process.
                RemotingConfiguration.RegisterWellKnownServiceType(GetType(), name, WellKnownObjectMode.Singleton);
            }
            catch
            {
                // A failure here, for example when another instance already owns the port, is
                // logged and the process continues without a receiver.
                WriteLog("Can not register server channel");
            }
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        /// <param name="name">The name.</param>
        [SecurityCritical]
        public static void CloseApplication(string name)
        {
            try
            {
                var easyStarterRunningChecker = GetRemotingObject(name);
                if (easyStarterRunningChecker != null)
                {
                    // This call crosses to the other process. It throws when no receiver is
                    // listening, which is logged by the catch.
                    easyStarterRunningChecker.OnCloseApplication();
                }
            }
            catch
            {
                WriteLog("Error at sending close event");
            }
        }

        /// <summary>
        /// Called when [close application].
        /// </summary>
        public void OnCloseApplication()
        {
            // Runs in the receiving process. Without subscribers, the close request is silently
            // dropped.
            if (DoClose != null)
            {
                DoClose(this, new EventArgs());
            }
        }

        /// <summary>
        /// Activates the application.
        /// </summary>
        /// <param name="name">The name.</param>
        [SecurityCritical]
        public static void ActivateApplication(string name)
        {
            try
            {
                var easyStarterRunningChecker = GetRemotingObject(name);
                if (easyStarterRunningChecker != null)
                {
                    // A null argument array means activation without command-line arguments.
                    // ActivationEventArgs then carries null.
                    easyStarterRunningChecker.OnActivateApplication(null);
                }
            }
            catch
            {
                WriteLog("Error at sending activating event");
            }
        }

        /// <summary>
        /// Activates the application.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="args">Commandline arguments</param>
        [SecurityCritical]
        public static void ActivateApplication(string name, string[] args)
        {
            try
            {
                var easyStarterRunningChecker = GetRemotingObject(name);
                if (easyStarterRunningChecker != null)
                {
                    easyStarterRunningChecker.OnActivateApplication(args);
                }
            }
            catch
            {
                WriteLog("Error at sending activating event");
            }
        }

        /// <summary>
        /// Called when [activate application].
        /// </summary>
        public void OnActivateApplication(string[] args)
        {
            if (DoActivate != null)
            {
                DoActivate(this, new ActivationEventArgs(args));
            }
        }

        /// <summary>
        /// Gets the remoting object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>the remote proxy for accessing the client service</returns>
        [SecurityCritical]
        private static ApplicationRemoteProxy GetRemotingObject(string name)
        {
            // A client channel is registered only for the duration of the proxy lookup.
            var channelClient = new IpcClientChannel();

            try
            {
                ChannelServices.RegisterChannel(channelClient, false);
                string url = string.Format(CultureInfo.InvariantCulture, "ipc://{0}/{1}", GetPortName(name), name);
                // Activator.GetObject only builds a proxy and does not contact the server.
                // Connection errors appear on the first call.
                return Activator.GetObject(typeof(ApplicationRemoteProxy), url) as ApplicationRemoteProxy;
            }
            finally
            {
                // The channel is unregistered before the proxy is used. Calls still go through
                // because the proxy builds its sink from the URL when it is created.
                ChannelServices.UnregisterChannel(channelClient);
            }
        }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>the port name of the ipc connection</returns>
        private static string GetPortName(string name)
        {
            // Falls back to "User" if no identity is returned, and then all users would share one
            // port name.
            var userName = "User";

            var currentIdentity = WindowsIdentity.GetCurrent();
            if (currentIdentity != null)
            {
                userName = currentIdentity.Name;
            }

            string result = string.Format(CultureInfo.InvariantCulture, "Lanrovel.Engineering.{0}.{1}", userName, name);

            return result;
        }

        /// <summary>
        /// Write message into eventlog.
        /// </summary>
        /// <param name="message">the message to writing</param>
        private static void WriteLog(string message)
        {
            try
            {
                // Uses CurrentEventSource, so nothing is written until that property has been set.
                EventLogWriter.WriteLog(EventLogEntryType.Error, message);
            }
            catch
            {
                // especially EventLogger needs admin rights than only ignore it!
            }
        }

        #endregion
    }


    /// <summary>
    /// In charge to provide the data of the activation event
    /// </summary>
    internal class ActivationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationEventArgs" /> class.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public ActivationEventArgs(IEnumerable<string> arguments)
        {
            Arguments = arguments;
        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        public IEnumerable<string> Arguments { get; private set; }
    }
}
