/*
 * Wraps a device's communication connection as a project data element that sends byte requests and
 * reads byte responses through one item on the connection's channel. The communication service is
 * injected on first use, the channel is taken from Connection when first needed, and the item is
 * created by the first SendRequest or ReadResponse, so Connection must be set before either is
 * called. PackageSize is worked out once and kept until Close, which also removes the item so that
 * the next request builds it again.
 */
namespace Lanrovel.Implementations.GciManager
{
    using System;
    using System.Globalization;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.GciManager.Contracts.Model;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using IConnection = Lanrovel.Engineering.Communication.Contracts.Model.IConnection;

    internal class GciConnection : IGciConnection, IDataElement
    {
        private readonly ITracing tracing;
        private ICommunication communication;
        public const string Key = "GciConnection";
        private const int ItemCode = 0x3E76;
        private const int ItemSubCode = 0;
        private IChannel channel;
        private IItem item;
        private uint packageSize;

        public GciConnection()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public static GciConnection GetInstance(IDevice device)
        {
            return SystemManager.GetService<IProjectManager>().GetDataElement<GciConnection>(device, Key);
        }

        [Microsoft.Practices.Unity.Dependency]
        public ICommunication Communication
        {
            get
            {
                // A null field starts service injection, which is expected to fill the field
                // through the Dependency-marked setter; whatever is stored afterwards is returned,
                // even if it is still null.
                if (this.communication == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communication;
            }

            set
            {
                this.communication = value;
            }
        }

        public void Initialize(IProjectElement projectElement)
        {
        }

        private IChannel Channel
        {
            get
            {
                // The channel is cached only once Connection is set, so an early access returns
                // null and later accesses try again.
                if (this.channel == null && this.Connection != null)
                {
                    this.channel = this.Connection.Channel;
                }

                return this.channel;
            }
        }

        internal IConnection Connection { get; set; }

        private IItem Item
        {
            get
            {
                // A failed create or add step is traced and leaves the field null, so the getter
                // returns null and the next access tries the whole setup again.
                if (this.item == null)
                {
                    IResult<IConnection, IItemDefinition> result = this.Communication.CreateItemDefinitionByCode(this.Connection, ItemCode, ItemSubCode, ItemDataType.Dint | ItemDataType.Array, 0);

                    if (!result.HasError)
                    {
                        IItemDefinition itemDefinition = result.ResultObject;
                        // The definition is made inactive before AddItem, so the item is added in
                        // that state.
                        itemDefinition.IsActive = false;
                        IResult<IItemDefinition, IItem> itemResult = this.Communication.AddItem(this.Channel, itemDefinition);

                        if (!itemResult.HasError)
                        {
                            this.item = itemResult.ResultObject;
                        }
                        else
                        {
                            this.tracing.Error("Could not add gci item: {0}", itemResult.ErrorObject);
                        }
                    }
                    else
                    {
                        this.tracing.Error("Could not create gci item: {0}", result.ErrorObject);
                    }
                }

                return this.item;
            }
        }

        public bool SendRequest(byte[] request)
        {
            this.tracing.EnterMethod(request);
            // The Item getter runs here, so the first send also creates the item; the method
            // returns true only when the write result has no error.
            bool retval = !this.Communication.Write(this.Channel, this.Item, request).HasError;
            this.tracing.LeaveMethod(retval);
            return retval;
        }

        public byte[] ReadResponse()
        {
            this.tracing.EnterMethod();
            byte[] retval;
            IResult<IItem, object> result = this.Communication.Read(this.Channel, this.Item);

            // A failed read gives null, and so does a result that is not a byte array, because of
            // the as cast.
            if (result.HasError)
            {
                retval = null;
            }
            else
            {
                retval = result.ResultObject as byte[];
            }

            this.tracing.LeaveMethod(retval);
            return retval;
        }

        public uint PackageSize
        {
            get
            {
                // Zero means the size is not yet known, and Close sets it back to zero so it is
                // worked out again.
                if (this.packageSize == 0)
                {
                    this.packageSize = this.GetPacketSize();
                }

                return this.packageSize;
            }
        }

        private uint GetPacketSize()
        {
            // 1024 is returned unchanged when the manager gives no segment-size result.
            uint retval = 1024;
            bool isTcpConnection = false;

            try
            {
                // The flag is set only when the item with code 200 can be created and read and its
                // text starts with "E94" in any case; any error or exception leaves it false.
                IResult<IConnection, IItemDefinition> definitionResult = this.Communication.CreateItemDefinitionByCode(this.Connection, 200, 0, ItemDataType.VisibleString, 0);

                if (!definitionResult.HasError)
                {
                    IItemDefinition item = definitionResult.ResultObject;
                    // Reads through the Channel property, so a channel that was never fetched is
                    // taken from the connection here.
                    IResult<IItemDefinition, object> result = this.Communication.Read(this.Channel, item);

                    if (!result.HasError)
                    {
                        isTcpConnection = result.ResultObject.ToString().StartsWith("E94", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is only traced, and the size is still taken from the GCI manager
                // below.
                this.tracing.Exception("Could not read C200 for GCI segment size. Continue with default.", e);
            }

            IGetSegmentSizeResult pc2wSegmentSizeResult = SystemManager.GetService<IGciManager>().GetSegmentSize(this);

            // With a segment size of 512, a true isTcpConnection gives 512, and a false one gives
            // 512 + 28 = 540.
            if (pc2wSegmentSizeResult != null)
            {
                if (isTcpConnection)
                {
                    retval = pc2wSegmentSizeResult.SegmentSize;
                }
                else
                {
                    retval = pc2wSegmentSizeResult.SegmentSize + 28;
                }
            }

            return retval;
        }

        public void SuspendUpdates()
        {
            // Both methods pass straight through to the communication service, and resume always
            // passes false.
            this.Communication.SuspendDataChange();
        }

        public void ResumeUpdates()
        {
            this.Communication.ResumeDataChange(false);
        }

        public override string ToString()
        {
            if (this.Connection != null)
            {
                // With no Connection set, the default object text is used instead of the
                // connection id.
                return string.Format(CultureInfo.InvariantCulture, "GciConnection '{0}'", this.Connection.Id);
            }
            else
            {
                return base.ToString();
            }
        }

        public void Close()
        {
            // The channel is kept, but the item is removed through it and cleared, so the next
            // send or read creates a new item.
            this.packageSize = 0;

            if (this.item != null)
            {
                this.Communication.RemoveItem(this.Channel, this.item);
                this.item = null;
            }
        }
    }
}
