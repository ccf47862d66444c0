/*
 * Provides file services for a device on an ADS LD2 channel. Each call checks that the connection
 * is a non-null AdsLd2Connection, then passes the request and that connection to the connection's
 * own AdsLd2Channel. The adapter keeps no state between calls.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using System;

namespace Lanrovel.Adapters.Communication.Ld2
{
    /// <summary>
    /// This class provides file services for a device on an ADS Ld2 channel.
    /// </summary>
    internal class AdsLd2FileAdapter : IDeviceFileServicesAdapter
    {
        /// <exclude />
        public IResult ChangeCurrentDirectory(IConnection connection, string directoryName)
        {
            throw new NotImplementedException();
        }

        /// <exclude />
        public IResult DeleteDirectory(IConnection connection, string path)
        {
            throw new NotImplementedException();
        }

        /// <exclude />
        public IResult DeleteFile(IConnection connection, string path)
        {
            // Both guards throw ArgumentNullException: one for a null connection and one for a
            // connection of another type. The pattern match also binds c, which the channel needs
            // for the request.
            if (connection == null)
            {
                throw new ArgumentNullException("Invalid connection");
            }

            if (!(connection is AdsLd2Connection c))
            {
                throw new ArgumentNullException("Invalid connection type");
            }

            // If the connection's channel is not an AdsLd2Channel, the null-conditional call makes
            // this method return null instead of throwing. FileExists and GetFileSize handle the
            // channel the same way.
            return (connection.Channel as AdsLd2Channel)?.DeleteFile(path, c);
        }

        /// <exclude />
        public IResult<bool> FileExists(IConnection connection, string path)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("Invalid connection");
            }

            if (!(connection is AdsLd2Connection c))
            {
                throw new ArgumentNullException("Invalid connection type");
            }

            return (connection.Channel as AdsLd2Channel)?.FileExists(path, c);
        }

        /// <exclude />
        public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
        {
            throw new NotImplementedException();
        }

        /// <exclude />
        public IResult<uint> GetFileSize(IConnection connection, string path)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("Invalid connection");
            }

            if (!(connection is AdsLd2Connection c))
            {
                throw new ArgumentNullException("Invalid connection type");
            }

            return (connection.Channel as AdsLd2Channel)?.GetFileSize(path, c);
        }

        /// <exclude />
        public IResult<string> ReadDirectory(IConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <exclude />
        public IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("Invalid connection");
            }

            if (!(connection is AdsLd2Connection c))
            {
                throw new ArgumentNullException("Invalid connection type");
            }

            // The channel returns a task here. This cast has no null-conditional, so a channel of
            // another type throws at this point rather than giving null.
            var t = (connection.Channel as AdsLd2Channel).ReadFile(path, progress, c);
            // Wait blocks the calling thread until the read finishes, which makes this method
            // synchronous. If the task fails, Wait rethrows the failure wrapped in an
            // AggregateException.
            t.Wait();
            return t.Result;
        }

        /// <exclude />
        public IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress)
        {
            throw new NotImplementedException();
        }
    }
}
