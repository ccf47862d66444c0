using Lanrovel.Engineering.Communication.Contracts.Model;
using System;
using System.Collections.Generic;

namespace Lanrovel.Adapters.Communication.Ld2
{
    /// <summary>
    /// This class represents an ADS LD2 connection
    /// </summary>
    public class AdsLd2Connection : IConnection
    {
        /// <summary>
        /// Kept as the concrete type so the adapter can reach channel file calls; exposed to
        /// callers only as IChannel.
        /// </summary>
        private readonly AdsLd2Channel channel;

        /// <inheritdoc />
        public int ConnectionHandle { get; set; } = -1;

        /// <summary>
        /// Constructs a AdsLd2Connection
        /// </summary>
        /// <param name="channel">the parent AdsLd2Channel</param>
        /// <param name="accessPath">the connections access path</param>
        public AdsLd2Connection(AdsLd2Channel channel, string accessPath)
        {
            this.channel = channel;
            AccessPath = accessPath;
            Credentials = null;
        }

        /// <summary>
        /// Gets the access path.
        /// </summary>
        /// <value>
        /// The access path.
        /// </value>
        public string AccessPath { get; }

        /// <summary>
        /// Gets the underlying channel over which this connection is operating.
        /// </summary>
        /// <value>
        /// The channel.
        /// </value>
        public IChannel Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Gets the unique connection identifier.
        /// </summary>
        /// <value>The Id.</value>
        public string Id
        {
            // The access path doubles as the identifier, so two connections with the same path
            // count as the same connection.
            get { return AccessPath; }
        }

        /// <summary>
        /// Gets a value indicating whether a connection is open
        /// </summary>
        /// <value><c>true</c> if connection is open; otherwise, <c>false</c>.</value>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// The parameterized service context to be added in the invocation request context
        /// during the service call.
        /// </summary>
        public IDictionary<string, object> Properties => throw new NotImplementedException();

        /// <summary>
        /// Gets or sets the credentials.
        /// </summary>
        /// <value>The credentials.</value>
        public Credentials Credentials { get; set; }

        public UserIdentity UserIdentity { get; set; }

        /// <summary>
        /// Gets a value indicating whether we should save the credentials when saving the project.
        /// </summary>
        /// <value>
        /// <c>true</c> if we will save the credentials on save; otherwise, <c>false</c>.
        /// </value>
        public bool StoreCredentials => true;

        /// <summary>
        /// Writes the credentials.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public void WriteCredentials()
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        public void Open()
        {
            // Only a local flag changes here; nothing is sent over the channel, so IsOpen says
            // nothing about the device being reachable.
            IsOpen = true;
        }

        /// <inheritdoc />
        public void Close()
        {
            IsOpen = false;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var c = obj as AdsLd2Connection;

            if (c == null)
            {
                return false;
            }

            // Equality rests on the access path alone; channel, handle, credentials and open state
            // are ignored. A null AccessPath on this instance throws here.
            return AccessPath.Equals(c.AccessPath);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null access path hashes to 0 so hashing never throws, keeping GetHashCode
            // consistent with Equals for non-null paths.
            if (AccessPath == null)
            {
                return 0;
            }

            return AccessPath.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="opcConnectionA">The OpcConnection a.</param>
        /// <param name="opcConnectionB">The OpcConnection b.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(AdsLd2Connection opcConnectionA, AdsLd2Connection opcConnectionB)
        {
            // The object casts force reference comparison; using == on the operands here would
            // recurse into this operator.
            if ((object)opcConnectionA == null)
            {
                return (object)opcConnectionB == null;
            }

            if ((object)opcConnectionB == null)
            {
                return false;
            }

            // Must stay in step with Equals, since both compare only AccessPath; a null path on
            // the left operand throws.
            return opcConnectionA.AccessPath.Equals(opcConnectionB.AccessPath);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="opcConnectionA">The OpcConnection a.</param>
        /// <param name="opcConnectionB">The OpcConnection b.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(AdsLd2Connection opcConnectionA, AdsLd2Connection opcConnectionB)
        {
            // Defined through == so the two operators can never disagree.
            return !(opcConnectionA == opcConnectionB);
        }
    }
}
