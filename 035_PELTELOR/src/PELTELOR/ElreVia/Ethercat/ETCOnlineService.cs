/*
 * Describes one online service request as settable properties: target module instance, slave
 * address, service type, an untyped payload object, and writer, reader and completion callbacks.
 * Only the constructor does any work. It gives each instance a new reference GUID and keeps the
 * services object it was passed. The class itself calls neither the callbacks nor the services
 * object.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    public class ETCOnlineService : IETCOnlineService
    {
        #region const

        public const uint TAG_ETC_SERVICE = 129u;
        public const uint TAG_ETC_SENDHEADER = 1u;
        public const uint TAG_ETC_RECEIVEHEADER = 2u;
        public const uint TAG_ETC_SENDDATA = 3u;
        public const uint TAG_ETC_RECEIVEDATA = 4u;

        #endregion const

        #region Inner Types

        // command groups of this service
        public enum CommandGroup : ushort
        {
            ETC_SG = 0x17,
        };
        // commands of this service
        public enum EtcCommands : ushort
        {
            ETCCommand = 0x0001,
        };

        #endregion Inner Tyes

        #region Fields

        private readonly IETCServices _etcService;

        #endregion Fields

        #region Constructor


        public ETCOnlineService(IETCServices etcService)
        {
            // A fresh GUID per instance keeps two requests built on the same services object
            // distinct; the public setter still lets callers replace it afterwards.
            ReferenceNumber = Guid.NewGuid();

            _etcService = etcService;
        }

        #endregion Constructor

        #region public Properties
        public IETCServices EtcService
        {
            get
            {
                return _etcService;
            }
        }

        public uint ModuleInstance { get; set; }

        public ushort SlaveAddress { get; set; }

        public ETCOnlineServiceType ServiceType { get; set; }

        public object Service { get; set; }

        public Guid ReferenceNumber { get; set; }

        public EtcWriterCallback WriterCallback { get; set; }

        public EtcReaderCallback ReaderCallback { get; set; }

        public AsyncCallback ServiceEndCallback { get; set; }

        #endregion public Properties

    }
}
