using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    /// <summary>
    /// Repräsentiert den LanrovelMonitoringService 3.0.
    /// </summary>
    /// <remarks>
    /// <para>Es wird nur die SV3.0-Version des LanrovelMonitoringService-Dienstes benutzt.</para>
    /// </remarks>
    internal static class LanrovelMonitoringService
    {
        /// <summary>
        /// Definiert den Rückgabewert 'ERR_OK' für Erfolg.
        /// </summary>
        public const uint ERR_OK = 0;
        /// <summary>
        /// Definiert den Rückgabewert 'ERR_FAILED' für Fehler.
        /// </summary>
        public const uint ERR_FAILED = 1;
        /// <summary>
        /// Definiert den Rückgabewert 'ERR_PENDING' als Pending.
        /// </summary>
        public const uint ERR_PENDING = 0xA;
        #region Constants für die ReplayCommands(Antworten)
        /// <summary>
        /// CommandTag für datensätzebasierte Kommunikation.
        /// </summary>
        public const byte NewRuntimeItemDefinitionArray = 209;
        #endregion
        #region Constants für die Commands(Requests)
        /// <summary>
        /// Wird verwendet um einen Feldbuskanal zu öffnen.
        /// </summary>
        private const ushort COMMAND_SRV_OPEN_FIELDBUS_CHANNEL = 1;
        /// <summary>
        /// Wird verwendet um einen Feldbuskanal zu schliessen.
        /// </summary>
        private const ushort COMMAND_SRV_CLOSE_FIELDBUS_CHANNEL = 2;
        /// <summary>
        /// Wird verwendet um eine Verbindung zum Feldgerät zu öffnen.
        /// </summary>
        private const ushort COMMAND_SRV_OPEN_DEVICE_CONNECTION = 3;
        /// <summary>
        /// Wird verwendet um eine Verbindung zum Feldgerät zu schliessen.
        /// </summary>
        private const ushort COMMAND_SRV_CLOSE_DEVICE_CONNECTION = 4;
        /// <summary>
        /// Wird verwendet um einen Datenpunkt anzumelden.
        /// </summary>
        private const ushort COMMAND_SRV_ADD_ITEM = 5;
        /// <summary>
        /// Wird verwendet um einen Datenpunkt abzumelden.
        /// </summary>
        private const ushort COMMAND_SRV_REMOVE_ITEM = 6;
        /// <summary>
        /// Wird verwendet um einen Datenpunkt in ein Gerät zu schreiben.
        /// </summary>
        private const ushort COMMAND_SRV_WRITE_ITEM = 7;
        /// <summary>
        /// Wird verwendet um einen Response-Write-Request zu starten.<br />
        /// Diese Funktion muss in einer Schleife aufgerufen werden,
        /// solange bis Response-Write-Request nicht mehr ERR_PENDING zurück liefert.
        /// </summary>
        private const ushort COMMAND_SRV_WRITE_ITEM_RESPONSE = 8;
        /// <summary>
        /// Wird verwendet um alle Datenpunkt anzumelden.
        /// </summary>
        private const ushort COMMAND_SRV_ADD_ITEMS = 9;
        /// <summary>
        /// Wird verwendet um alle Datenpunkte abzumelden.
        /// </summary>
        private const ushort COMMAND_SRV_REMOVE_ITEMS = 10;
        /// <summary>
        /// Wird verwendet um die geänderten Daten zu lesen.
        /// </summary>
        private const ushort COMMAND_SRV_READ_CHANGED_DATA = 11;
        /// <summary>
        /// Wird verwendet um einen Datenpunkt aus einem Gerät zu lesen.
        /// </summary>
        private const ushort COMMAND_SRV_READ_ITEM = 12;
        /// <summary>
        /// Wird verwendet um einen Response-Read-Request zu starten.<br />
        /// Diese Funktion muss in einer Schleife aufgerufen werden,
        /// solange bis Response-Read-Request nicht mehr ERR_PENDING zurück liefert.
        /// </summary>
        private const ushort COMMAND_SRV_READ_ITEM_RESPONSE = 13;
        /// <summary>
        /// Wird verwendet um eine Verbindung zu einem Gerät offen zu halten.<br />
        /// Der Wächter muss mit dieser Funktion z.B. nach einem festgelegten Zeitraum zurückgesetzt werden.
        /// </summary>
        private const ushort COMMAND_SRV_KEEP_ALIVE_TICK = 17;
        /// <summary>
        /// Wird verwendet um zu erkennen, ob der PLCDesigner der angebundene LES ist.
        /// </summary>
        private const ushort COMMAND_SRV_I_AM_LES = 22;
        /// <summary>
        /// Sendet ein Schreibkommando an den LanrovelMonitoringService im NonBlock-Verfahren.
        /// Das Ergebnis wird anschließend mehrmalig über COMMAND_SRV_ITEM_NON_BLOCK_RESPONSE abgeholt.
        /// </summary>
        private const ushort COMMAND_SRV_WRITE_ITEM_NON_BLOCK = 42;
        /// <summary>
        /// Sendet ein Lesekommando an den LanrovelMonitoringService im NonBlock-Verfahren.
        /// Das Ergebnis wird anschließend mehrmalig über COMMAND_SRV_ITEM_NON_BLOCK_RESPONSE abgeholt.
        /// </summary>
        private const ushort COMMAND_SRV_READ_ITEM_NON_BLOCK = 43;
        /// <summary>
        /// Wird verwendet um das Endergebnis des Befehls abzuholen.
        /// </summary>
        private const ushort COMMAND_SRV_ITEM_NON_BLOCK_RESPONSE = 44;
        #endregion
        #region Constants für die Dialoganpassung
        /// <summary>
        /// Ab hier zusätzliches Dialog. Dient der Steuerung des Parametersätze speicherns
        /// </summary>
        private const ushort COMMAND_SRV_STATE_SAVE_FIELDDEVICE_PARSETS = 25;
        /// <summary>
        /// Startet die Operation Parametersätze am Feldgerät speichern Das "set_fetch" bleibt im Zustand saving,
        /// bis der Vorgang beendet ist
        /// </summary>
        private const ushort CommandSrvCommandSaveFieldDeviceParSets = 24;
        #endregion
        #region Constants für Page- Indikatoren
        /// <summary>
        /// Definiert die Anzahl der maximalen Datenpunkte, die in einem AddItems-Befehl übergeben werden können.
        /// </summary>
        private const int MAX_ADDITEMS_COUNT = 50;
        /// <summary>
        /// Definiert die minimale Anzahl von Millisekunden nach einem Fehler für neue Anfragen.
        /// </summary>
        private const int MIN_TIME_FOR_NEXT_REQUEST_IN_MILLISECONDS = 5;
        #endregion
        #region Konstanten für die Tags
        /// <summary>
        /// Wird verwendet um ein CAM-File-Name zu identifizieren.
        /// </summary>
        private const ushort TAG_CAM_FILE_NAME = 21;
        /// <summary>
        /// Wird verwendet um einen Channel-Id zu identifizieren.
        /// </summary>
        private const ushort TAG_CHANNEL_ID = 2;
        /// <summary>
        /// Wird verwendet um einen Count zu identifizieren.
        /// </summary>
        private const ushort TAG_COUNT = 10;
        /// <summary>
        /// Wird verwendet um eine Node-Address-Id zu identifizieren.
        /// </summary>
        private const ushort TAG_NODE_ADDRESS_ID = 3;
        /// <summary>
        /// Wird verwendet um einen Connection-Id zu identifizieren.
        /// </summary>
        private const ushort TAG_NODE_CONNECTION_ID = 4;
        /// <summary>
        /// Wird verwendet um eine Node-Item-Definition zu identifizieren.
        /// </summary>
        private const ushort TAG_NODE_ITEM_DEF = 5;
        /// <summary>
        /// Wird verwendet um die PLCD-Guid zu identifizieren.
        /// </summary>
        private const ushort TAG_PLCD_GUID = 11;
        /// <summary>
        /// Wird verwendet um einen Replay-Datenwert zu identifizieren.
        /// </summary>
        private const ushort TAG_RESPONES_VALUE = 1;
        /// <summary>
        /// Wird verwendet um die geänderten Daten eines Gerätes zu identifizieren.
        /// </summary>
        private const ushort TAG_RESPONSE_CHANGED_DATA_DEVICE = 7;
        /// <summary>
        /// Wird verwendet um den Count zu identifizieren.
        /// </summary>
        private const ushort TAG_RESPONSE_CHANGED_DATA_DEVICE_COUNT = 6;
        /// <summary>
        /// Wird verwendet um die Antwort auf eine Leseanfrage zu identifizieren.
        /// </summary>
        private const ushort TAG_RESPONSE_READ_REQUEST = 8;
        /// <summary>
        /// Wird verwendet um die Antwort auf eine Schreibanfrage zu identifizieren.
        /// </summary>
        private const ushort TAG_RESPONSE_WRITE_REQUEST = 9;
        /// <summary>
        /// Dialog - Parametersätze am Feldgerät speichern. Das "set_fetch" bleibt im Zustand saving, bis der Vorgang beendet ist
        /// </summary>
        private const ushort TAG_STATUS_SAVE_FIELDDEVICE_PARSETS = 18;
        /// <summary>
        /// Wird verwendet um einen Tag-Wert zu identifizieren.
        /// </summary>
        private const ushort TAG_VALUE = 1;

        #endregion

        #region Konstanten für die Dienstaufrufe
        /// <summary>
        /// Definiert die max. Wartezeit von 15 Sekunden bei den Services mit Rückantwort
        /// </summary>
        private const int TIME_OUT_IN_MILLISECOND = 15000;

        /// <summary>
        /// Eine statische Konstante für das Speichern des 'PLCD_GUID'.
        /// </summary>
        private static readonly byte[] ByteFieldGuid = Guid.NewGuid().ToByteArray();

        /// <summary>
        /// Objekt für die globale Serialisierung aller Zugriffe
        /// </summary>
        private static readonly object GlobalOnlineAccessLockObject = new Object();

        /// <summary>
        /// Objekt für die globale Serialisierung aller Schreib-/Lesezugriffe auf einzelne Parameter.
        /// </summary>
        private static readonly object GlobalOnlineReadWriteItemLockObject = new Object();

        /// <summary>
        /// Die Max. Zeit für einen ExecuteSynchronous-Aufruf.
        /// </summary>
        private static readonly TimeSpan TimeoutForExecuteSynchronous = new TimeSpan(0, 0, 35);

        /// <summary>
        /// Die aktuelle Anzahl der Aufrufe für die Funktion 'ReadItemResponseNonBlock'.
        /// </summary>
        private static int ReadItemResponseNonBlockCounter = 0;

        #endregion

        #region Typen

        /// <summary>
        /// Beschreibt eine Ta-Auswahl mit aktuellem, minimalem und maximalem Wert.
        /// </summary>
        public struct TaSelection
        {
            /// <summary>Der aktuelle Wert.</summary>
            public uint CurrentTa;
            /// <summary>Der maximale Wert.</summary>
            public uint MaxPta;
            /// <summary>Der minimale Wert.</summary>
            public uint MinPta;

            /// <summary>
            /// Erzeugt eine neue Ta-Auswahl.
            /// </summary>
            /// <param name="theCurrentTa">Der aktuelle Wert.</param>
            /// <param name="theMinPta">Der minimale Wert.</param>
            /// <param name="theMaxPta">Der maximale Wert.</param>
            public TaSelection(uint theCurrentTa, uint theMinPta, uint theMaxPta)
            {
                CurrentTa = theCurrentTa;
                MinPta = theMinPta;
                MaxPta = theMaxPta;
            }
        }

        /// <summary>
        /// Zustand eines im Hintergrund ausgeführten Dienstaufrufes.
        /// </summary>
        private class ExecuteServiceThreadedState
        {
            /// <summary>Gibt an, ob der Dienst beendet ist.</summary>
            public bool IsServiceFinished { get; set; }
            /// <summary>Gibt an, ob ein Kommunikationsfehler aufgetreten ist.</summary>
            public bool IsCommunicationError { get; set; }
            /// <summary>Enthält die Antwort des Dienstes.</summary>
            public IServiceReader ResponseReader { get; set; }
            /// <summary>Enthält das Kommunikationsartefakt.</summary>
            public IOnlineDevice OnlineDevice { get; private set; }
            /// <summary>Enthält den Feldbuskanal.</summary>
            public Channel Channel { get; private set; }
            /// <summary>Enthält die Meldung einer aufgetretenen Ausnahme.</summary>
            public string ServiceExceptionMessage { get; set; }
            /// <summary>Wird gesetzt, wenn der Dienst beendet ist.</summary>
            public EventWaitHandle AsyncWaitHandle { get; set; }

            /// <summary>
            /// Erzeugt einen neuen Zustand.
            /// </summary>
            /// <param name="onlineDevice">Enthält das Kommunikationsartefakt.</param>
            /// <param name="channel">Enthält den Feldbuskanal.</param>
            public ExecuteServiceThreadedState(IOnlineDevice onlineDevice, Channel channel)
            {
                OnlineDevice = onlineDevice;
                this.Channel = channel;
            }
        }

        /// <summary>
        /// Zustand eines asynchron ausgeführten Dienstaufrufes.
        /// </summary>
        private class ExecuteServiceAsyncState
        {
            /// <summary>Gibt an, ob der Dienst beendet ist.</summary>
            public bool IsServiceFinished { get; set; }
            /// <summary>Gibt an, ob ein Kommunikationsfehler aufgetreten ist.</summary>
            public bool IsCommunicationError { get; set; }
            /// <summary>Enthält die Antwort des Dienstes.</summary>
            public IServiceReader ResponseReader { get; set; }
            /// <summary>Enthält das Kommunikationsartefakt.</summary>
            public IOnlineDevice OnlineDevice { get; private set; }
            /// <summary>Enthält den Feldbuskanal.</summary>
            public Channel Channel { get; private set; }
            /// <summary>Enthält die Meldung einer aufgetretenen Ausnahme.</summary>
            public string ServiceExceptionMessage { get; set; }
            /// <summary>Wird gesetzt, wenn der Dienst beendet ist.</summary>
            public EventWaitHandle AsyncWaitHandle { get; set; }
            /// <summary>Enthält den ausgeführten Befehl.</summary>
            public int Command { get; set; }

            /// <summary>
            /// Erzeugt einen neuen Zustand.
            /// </summary>
            /// <param name="onlineDevice">Enthält das Kommunikationsartefakt.</param>
            /// <param name="channel">Enthält den Feldbuskanal.</param>
            public ExecuteServiceAsyncState(IOnlineDevice onlineDevice, Channel channel)
            {
                OnlineDevice = onlineDevice;
                this.Channel = channel;
            }
        }

        #endregion

        #region Enumerationen

        /// <summary>
        /// APPL_STOP/APPL_STOP_PBOOT/APPL_PBOOT : @see IEC61131-3_Ed3.pdf
        /// </summary>
        public enum ApplicationType
        {
            /// <summary>Entspricht APPL_STOP.</summary>
            Current = 0,
            /// <summary>Entspricht APPL_STOP_PBOOT.</summary>
            NoBootProject = 1,
            /// <summary>Entspricht APPL_PBOOT.</summary>
            BootProject = 2
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Meldet einen Datenpunkt an.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="itemDefinition">Beschreibt die Merkmale eines Datenpunktes für das Gerät.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool AddItem(IOnlineDevice onlineDevice, uint channelHandle, ItemDefinition itemDefinition)
        {
            return AddOrRemoveItem(onlineDevice, channelHandle, itemDefinition, COMMAND_SRV_ADD_ITEM);
        }

        /// <summary>
        /// Meldet alle merkmalsbeschriebenen Datenpunkte an.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="list">Enthält die Liste der Datenpunkte bzw. Ergebnisse.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool AddItems(IOnlineDevice onlineDevice, uint channelHandle, List<IResult<IItemDefinition, IItem>> list)
        {
            return AddOrRemoveItems(onlineDevice, channelHandle, list, COMMAND_SRV_ADD_ITEMS);
        }

        /// <summary>
        /// Wird verwendet, um zu erkennen, ob der PLCDesigner der angebundene LES ist.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <returns>-1 = Dienst konnte nicht ausgeführt werden, sonst das Ergebnis des Dienstes.</returns>
        public static int IAmLesMessage(IOnlineDevice onlineDevice)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected ||
                onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return -1;
            // Erzeugt die Anfrage.
            var request = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_I_AM_LES);

            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;
            try
            {
                responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, request);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return -1;
            }

            // Die Dienstantwort abarbeiten.
            return APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(responseReader);
        }

        /// <summary>
        /// Setzt den Wächter der Verbindung zum LanrovelMonitoringService zurück (KeepAlive).
        /// </summary>
        /// <param name="onlinedevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool ClientKeepAliveTick(IOnlineDevice onlinedevice)
        {
            if (onlinedevice == null || !onlinedevice.IsConnected || onlinedevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlinedevice).DeviceObjectGuid))
                return false;
            var taggedServiceWriter = onlinedevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_KEEP_ALIVE_TICK);
            // Byte[16] Extent = SKGUID
            taggedServiceWriter.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(ByteFieldGuid);
            var responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlinedevice, taggedServiceWriter);
            return APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(responseReader) == false;
        }

        /// <summary>
        /// Schliesst die bestehende Verbindung zum Device.
        /// </summary>
        /// <param name="onlinedevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="hConnectionHandle">Enthält das Handle zur Feldbusverbindung.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool CloseDeviceConnection(IOnlineDevice onlinedevice, uint hConnectionHandle)
        {
            if (onlinedevice == null || !onlinedevice.IsConnected || onlinedevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlinedevice).DeviceObjectGuid))
                return false;
            var taggedServiceWriter = onlinedevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_CLOSE_DEVICE_CONNECTION);

            // Tag1: In = UINT : Enthält das ConnectionHandle zum Device.
            taggedServiceWriter.AddDataTag(TAG_VALUE, ContentAlignment.Align40).Write(hConnectionHandle);

            var responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlinedevice, taggedServiceWriter);
            return APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(responseReader) == false;
        }

        /// <summary>
        /// Schliesst den bestehenden Feldbuskanal.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="hChannelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool CloseFieldbusChannel(IOnlineDevice onlineDevice, uint hChannelHandle)
        {
            //Alle evtl. laufenden NonBlockreadWriteItem-Anfragen löschen
            NonBlockReadWriteItemPool.RemoveAllItemsFromChannel(onlineDevice, hChannelHandle);
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_CLOSE_FIELDBUS_CHANNEL);
            // Tag1: IN UINT : Enthält das Runtimehandle des bestehenden Feldbuskanals.
            taggedServiceWriter.AddDataTag(TAG_VALUE, ContentAlignment.Align40).Write(hChannelHandle);
            // Byte[16] Extent = SKGUID
            taggedServiceWriter.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(ByteFieldGuid);

            var responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
            return APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(responseReader) == false;
        }

        /// <summary>
        /// Erzeugt eine Verbindung zum Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="nodeAddress">Enthält die Feldbusadresse für die Verbindung zum Device.</param>
        /// <returns>&lt;>0 = HandleVbinding, 0 = Dienst konnte nicht ausgeführt werden.</returns>
        public static uint OpenDeviceConnection(IOnlineDevice onlineDevice, uint channelHandle, int nodeAddress)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle;
            var request = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_OPEN_DEVICE_CONNECTION);
            // IN UINT  Enthält Channelhandle des Feldbuskanal
            request.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
            // IN UINT  Enthält die Knotenadresse des gewünschten Gerätes
            request.AddDataTag(TAG_NODE_ADDRESS_ID, ContentAlignment.Align40).Write(nodeAddress);

            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;
            try
            {
                responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, request);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle;
            }
            // The service result is returned as the handle. InvalidHandle signals a failure.
            return (uint)APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(responseReader);
        }

        /// <summary>
        /// Öffnet einen Feldbuskanal.
        /// </summary>
        /// <param name="onlinedevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="masterModuleType">Enthält den Masterdevice Typ der für die Netzwerkanbindung verwendet wird.</param>
        /// <param name="netId">Enthält die ID des Kommunikationsnetzwerkes welches verwendet wird.</param>
        /// <returns>&lt;>0 = Runtimenummer, 0 = Dienst konnte nicht ausgeführt werden.</returns>
        public static uint OpenFieldbusChannel(IOnlineDevice onlinedevice, int masterModuleType, int netId)
        {
            if (onlinedevice == null || !onlinedevice.IsConnected || onlinedevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlinedevice).DeviceObjectGuid))
                return APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle;

            // Values outside 0..65535 would not fit in their 16-bit half of the combined tag
            // value.
            if (masterModuleType < 0 || masterModuleType > ushort.MaxValue || netId < 0 || netId > ushort.MaxValue)
                return APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle;

            // Erzeugt die Anfrage.
            var request = onlinedevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_OPEN_FIELDBUS_CHANNEL);

            // Tag1: In = UINT : besteht aus MasterModuleType (High-Word) und Net_Id (Low-Word) des benötigten Netzwerkes
            var moduleTypeNetId = Convert.ToUInt32(masterModuleType) << 16 | Convert.ToUInt32(netId);
            request.AddDataTag(TAG_VALUE, ContentAlignment.Align40).Write(moduleTypeNetId);

            // Byte[16] Extent = SKGUID
            request.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(ByteFieldGuid);

            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;
            try
            {
                responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlinedevice, request);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle;
            }
            return (uint)APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(responseReader);
        }

        /// <summary>
        /// Sendet eine Anfrage an das Device um die Liste der geänderten Daten zu ermitteln. Dieser Dienst ruft ReadChangedDataThreadedAsyncCallback auf,
        /// um das Ergebnis an den Feldbuskanal zu übergeben.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channel">Enthält den aktuellen Feldbuskanal.</param>
        /// <param name="channelHandle">Enthält den Handle des Feldbuskanal.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool ReadChangedDataRequestThreadedAsync(IOnlineDevice onlineDevice, Channel channel, uint channelHandle)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            try
            {
                var request = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_READ_CHANGED_DATA);
                // IN UINT  Enthält Channelhandle des Feldbuskanal
                request.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
                // Byte[16] Extent = SKGUID
                request.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(ByteFieldGuid);
                // Aufruf des Service via ExecuteService.
                var executeServiceThreadedState = new ExecuteServiceThreadedState(onlineDevice, channel);
                var asyncResult = ((IOnlineDevice12)onlineDevice)
                    .BeginExecuteThreadedService(request, ReadChangedDataThreadedAsyncCallback, executeServiceThreadedState, Thread.CurrentThread.ManagedThreadId);
                // If the service finished synchronously, the callback is run here directly, so the
                // result is still processed.
                if (asyncResult.CompletedSynchronously)
                    ReadChangedDataThreadedAsyncCallback(asyncResult);
            }
            catch (Exception)
            {
                // On failure the channel is marked closed and its polling is stopped, so the timer
                // does not keep sending requests to a broken connection.
                channel.IsOpen = false;
                channel.StopCheckDataChangeRequestTimer();
                channel.SuspendDataChange();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wird asynchron als Rückruf bei ReadChangedDataRequestThreadedAsync ausgeführt.
        /// </summary>
        /// <param name="result">Enthält das Ergebnis der Operation.</param>
        private static void ReadChangedDataThreadedAsyncCallback(IAsyncResult result)
        {
            // Ermittelt den From-Zustand und ggf. den Feldbuskanal.
            var executeServiceThreadedState = result.AsyncState as ExecuteServiceThreadedState;
            if (executeServiceThreadedState == null)
                return;
            if (result.IsCompleted)
            {
                executeServiceThreadedState.IsServiceFinished = result.IsCompleted;
                if (!executeServiceThreadedState.OnlineDevice.IsConnected)
                    return;
                try
                {
                    var onlineDeviceServices = executeServiceThreadedState.OnlineDevice;
                    var responseReader = onlineDeviceServices.EndExecuteService(result);
                    if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
                    {
                        var itemRuntimeResults = new List<ItemRuntimeResult>();

                        foreach (IServiceTagReader tagReader in responseReader)
                        {
                            // The count tag is read only to move past it. The number of results
                            // comes from the per-device tags instead.
                            if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE_COUNT)
                            {
                                // COUNT
                                tagReader.ReadUShort();
                            }
                            else if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE)
                            {
                                // Each device tag holds the connection handle, then a ushort
                                // count, then that many values in the layout read by
                                // ReadDeviceValue.
                                var runtimeConnectionHandle = tagReader.ReadUInt();
                                var tagCount = tagReader.ReadUShort();
                                for (var i = 0; i < tagCount; i++)
                                {
                                    itemRuntimeResults.Add(ReadDeviceValue(tagReader, runtimeConnectionHandle));
                                }
                            }
                        }
                        if (itemRuntimeResults.Count > 0)
                        {
                            // Wenn mindestens ein 'RuntimeResult' gemeldet wird, dann wird ein Event gefeuert.
                            executeServiceThreadedState.Channel.SendCheckDataChangeResult(itemRuntimeResults);
                        }
                        else
                        {
                            // Wenn kein 'RuntimeResult' gemeldet wird, dann wird der Timer neu gestartet, um Buschlast zu minimieren.
                            executeServiceThreadedState.Channel.RestartCheckDataChangeRequestTimer();
                        }
                        // Alle Rückmeldungen wurden abgefertigt, so dass weitere Abfragen weitergeführt werden können.
                        executeServiceThreadedState.Channel.CheckDataChangeRequestActive = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while parsing closes the channel, stops polling and marks the
                    // device as lost.
                    executeServiceThreadedState.IsCommunicationError = true;
                    if (executeServiceThreadedState.Channel != null)
                    {
                        executeServiceThreadedState.Channel.IsOpen = false;
                        executeServiceThreadedState.Channel.SuspendDataChange();
                        executeServiceThreadedState.Channel.StopCheckDataChangeRequestTimer();
                    }
                    if (executeServiceThreadedState.OnlineDevice is IOnlineDevice10)
                    {
                        APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceThreadedState.OnlineDevice).DeviceObjectGuid, true);
                    }
                    executeServiceThreadedState.ServiceExceptionMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Liest einen bestehenden Datenpunkt aus dem Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu lesende Datenpunkt.</param>
        /// <returns>Enthält die Menge der Lese-Ergebnisse (RuntimeResult).</returns>
        public static IResult<IItemDefinition, object> ReadItemThreadedAsync(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition)
        {
            // Reads and writes share one lock, so only one request/response exchange with the
            // device is in progress at a time. The poll loop below runs while the lock is held,
            // for at most 15 seconds.
            lock (GlobalOnlineReadWriteItemLockObject) // die Operationen durch andere Threads sperren
            {
                try
                {
                    // Erzeugung der Read-Anfrage mit der Item-Definition (des zu lesenden Datenpunktes)
                    if (!ReadItemRequest(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, true))
                    {
                        return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
                    }

                    // Mit der Response auf die Anfrage wird der Wert abgeholt (dabei so lange, bis kein Pending "10" warten).
                    var beginningTimeOfThisRead = DateTime.Now;
                    var beginningTicks = beginningTimeOfThisRead.Ticks;
                    // The response is polled about every 5 ms until it is no longer pending or 15
                    // seconds have passed. A timeout is reported as a read error.
                    while (DateTime.Now.Ticks - beginningTicks < TimeSpan.TicksPerSecond * 15)
                    {
                        var itemRuntimeResult = ReadReadItemResponseThreadedAsync(onlineDevice, channelHandle, itemDefinition);
                        if (itemRuntimeResult != null)
                        {
                            // War die Anfrage erfolgreich?
                            if (itemRuntimeResult.ErrorCode != 0 /* ItemRuntimeResult.Errorcode_No_Error */)
                                return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);

                            return new Result<IItemDefinition, object>(itemDefinition, Item.GetConvertedRuntimeValue(((ItemDefinition)itemDefinition).DataType, itemRuntimeResult.RuntimeValue), null);
                        }
                        Thread.Sleep(MIN_TIME_FOR_NEXT_REQUEST_IN_MILLISECONDS);
                    }
                    return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
                }
                catch (Exception ex)
                {
                    return new Result<IItemDefinition, object>(itemDefinition, null, ex.Message);
                }
            }
        }

        /// <summary>
        /// Meldet einen Datenpunkt ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="itemDefinition">Beschreibt die Merkmale eines Datenpunktes für das Gerät.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool RemoveItem(IOnlineDevice onlineDevice, uint channelHandle, ItemDefinition itemDefinition)
        {
            return AddOrRemoveItem(onlineDevice, channelHandle, itemDefinition, COMMAND_SRV_REMOVE_ITEM);
        }

        /// <summary>
        /// Meldet alle Datenpunkte ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="list">Enthält die Liste der Datenpunkte bzw. Ergebnisse.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool RemoveItems(IOnlineDevice onlineDevice, uint channelHandle, List<IResult<IItemDefinition, IItem>> list)
        {
            return AddOrRemoveItems(onlineDevice, channelHandle, list, COMMAND_SRV_REMOVE_ITEMS);
        }

        /// <summary>
        /// Aufruf des Befehles "Parametersätze am Feldgerät speichern"
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool CommandSaveFieldDeviceParameterSets(IOnlineDevice onlineDevice)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            var request = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, CommandSrvCommandSaveFieldDeviceParSets);
            var responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, request);
            return APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(responseReader) == false;
        }

        /// <summary>
        /// Ermittlung des Status "Parametersätze am Feldgerät speichern" get_saving_parset()
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <returns>Enthält den ermittelten Status.</returns>
        public static StatusSavingParametersets GetStatusSaveFieldDeviceParametersets(IOnlineDevice onlineDevice)
        {
            var status = new StatusSavingParametersets();

            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return status;
            var request = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_STATE_SAVE_FIELDDEVICE_PARSETS);
            IServiceReader responseReader;
            try
            {
                responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, request);
            }
            catch
            {
                return status;
            }
            // A missing reply leaves the status at its default values.
            if (responseReader == null || responseReader.Header == null)
                return status;
            if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
            {
                try
                {
                    foreach (IServiceTagReader tagReader in responseReader)
                    {
                        if (tagReader.TagId == TAG_STATUS_SAVE_FIELDDEVICE_PARSETS)
                        {
                            // The status tag holds, in this order, a signed result, the progress
                            // and the status code.
                            status.Result = tagReader.ReadInt();
                            status.Progress = tagReader.ReadUInt();
                            status.Status = (CurrentStatusSavingParametersets)tagReader.ReadUInt();
                        }
                    }
                }
                catch
                {
                    // A parse error returns a fresh default status and discards any fields that
                    // were already partly read.
                    return new StatusSavingParametersets();
                }
            }

            return status;
        }

        /// <summary>
        /// Schreibt einen Datenpunkt in das Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu schreibenden Datenpunkt.</param>
        /// <param name="parValue">Enthält den zu schreibenden Wert.</param>
        /// <returns>Enthält die Menge der Schreib-Ergebnisse (RuntimeResult)</returns>
        public static IResult<IItemDefinition, bool> WriteItemThreadedAsync(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, object parValue)
        {
            lock (GlobalOnlineReadWriteItemLockObject) // die Operationen durch andere Threads sperren
            {
                try
                {
                    // Erzeugung der Write-Anfrage mit der Item-Definition (des zu schreibenden Datenpunktes)
                    if (!WriteItemRequest(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, parValue, true))
                    {
                        return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);
                    }

                    // Mit der Response auf die Anfrage wird der Wert abgeholt (dabei so lange, bis kein Pending "10" warten).
                    var beginningTimeOfThisWrite = DateTime.Now;
                    var beginningTicks = beginningTimeOfThisWrite.Ticks;
                    // Same 15-second polling as the read. A null result means the write is still
                    // pending or no reply was parsed, so polling continues.
                    while (DateTime.Now.Ticks - beginningTicks < TimeSpan.TicksPerSecond * 15)
                    {
                        var itemRuntimeResult = ReadWriteItemResponseMethode(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, true);
                        if (itemRuntimeResult != null)
                        {
                            // War die Anfrage erfolgreich?
                            if (itemRuntimeResult.ErrorCode != 0 /* ItemRuntimeResult.Errorcode_No_Error */)
                                return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);

                            return new Result<IItemDefinition, bool>(itemDefinition, true, null);
                        }
                        Thread.Sleep(MIN_TIME_FOR_NEXT_REQUEST_IN_MILLISECONDS);
                    }
                    return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);
                }
                catch (Exception ex)
                {
                    return new Result<IItemDefinition, bool>(itemDefinition, false, ex.Message);
                }
            }
        }

        #region Private Methoden
        /// <summary>
        /// Meldet eine Datenpunkt direkt an oder ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="itemDefinition">Beschreibt die Merkmale eines Datenpunktes für das Gerät.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItem oder RemoveItem).</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool AddOrRemoveItemThreadedAsync(IOnlineDevice onlineDevice, uint channelHandle, ItemDefinition itemDefinition, int nCommand)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            // Erzeugt die Anfrage.
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, nCommand);

            CreateStartItemTag(taggedServiceWriter, channelHandle, itemDefinition);
            var response = ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter);
            if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(response) == false)
                return true;

            if (nCommand == COMMAND_SRV_ADD_ITEM)
            {
                SystemInstances.Engine.MessageService.Information(Resources.ErrorAddItem);
            }
            return false;
        }

        /// <summary>
        /// Meldet alle merkmalsbeschriebenen Datenpunkte an oder ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="list">Enthält die Liste der Datenpunkte bzw. Ergebnisse.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItems oder RemoveItems).</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool AddOrRemoveItemsThreadedAsync(IOnlineDevice onlineDevice, uint channelHandle, List<IResult<IItemDefinition, IItem>> list, int nCommand)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            // An empty list counts as success without any request being sent.
            if (list.Count == 0)
                return true;
            var index = 0;
            do
            {
                // Erzeugt die Anfrage.
                var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, nCommand);

                // IN UINT  Enthält Channelhandle des Feldbuskanal
                taggedServiceWriter.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
                // Each request carries at most 50 items. Example: 120 items are sent as three
                // requests of 50, 50 and 20.
                for (var i = 0; i < MAX_ADDITEMS_COUNT; i++)
                {
                    var itemDefinition = (ItemDefinition)list[index].ContextObject;
                    taggedServiceWriter.AddDataTag(TAG_NODE_CONNECTION_ID, ContentAlignment.Align40).Write(((Connection)itemDefinition.Connection).RuntimeConnectionHandle);
                    taggedServiceWriter.AddDataTag(TAG_NODE_ITEM_DEF, ContentAlignment.Align40).Write(Item.GetItemRuntimeKey(itemDefinition));

                    // Zähle den Index hoch
                    index++;

                    // Frühzeitig abbrechen, wenn alle Items in diesem Durchlauf hinzugefügt wurden
                    if (index >= list.Count)
                        break;
                }
                // Die Anfrage abschicken.
                IServiceReader response;
                try
                {
                    response = ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter);
                }
                catch
                {
                    return false;
                }
                // The first failed batch stops the loop. Batches that were sent before stay
                // registered on the device.
                if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(response))
                {
                    if (nCommand == COMMAND_SRV_ADD_ITEMS)
                    {
                        SystemInstances.Engine.MessageService.Information(Resources.ErrorAddItem);
                    }
                    return false;
                }
            }
            while (index < list.Count);

            return true;
        }

        /// <summary>
        /// Fügt der Anfrage die Tags für den Feldbuskanal, die Verbindung und den Datenpunkt hinzu.
        /// </summary>
        /// <param name="taggedServiceWriter">Enthält die Menge der tagged Befehlsanforderungen.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu adressierenden Datenpunkt.</param>
        private static void CreateStartItemTag(ITaggedServiceWriter taggedServiceWriter, uint channelHandle, IItemDefinition itemDefinition)
        {
            // IN UINT  Enthält Channelhandle des Feldbuskanal
            taggedServiceWriter.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
            // IN UINT  Enthält das Runtimehandle der Verbindung zum Device
            taggedServiceWriter.AddDataTag(TAG_NODE_CONNECTION_ID, ContentAlignment.Align40).Write(((Connection)((ItemDefinition)itemDefinition).Connection).RuntimeConnectionHandle);
            // IN UINT  Enthält den RuntimeKey der zu adressierenden Datenpunktes
            taggedServiceWriter.AddDataTag(TAG_NODE_ITEM_DEF, ContentAlignment.Align40).Write(Item.GetItemRuntimeKey((ItemDefinition)itemDefinition));
        }

        /// <summary>
        /// Führt den Dienst außerhalb des GUI-Threads aus und wartet auf das Ergebnis.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="taggedServiceWriter">Enthält die Menge der tagged Befehlsanforderungen.</param>
        /// <returns>Enthält die Antwortparameter.</returns>
        private static IServiceReader ExecuteWriterThreadedAsync(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter)
        {
            // A caller that is not on the GUI thread runs the service directly, with no extra pool
            // thread.
            if (SystemInstances.FrameForm != null && SystemInstances.FrameForm.InvokeRequired)
            {
                // Bereits außerhalb des GUI-Threads, daher direkt ausführen.
                return CallExecuteServiceThreadedAsync(onlineDevice, taggedServiceWriter);
            }

            // When called on the GUI thread, the service runs on a pool thread and this thread
            // blocks until it finishes. If the 35-second wait expires, null is returned.
            ManualResetEvent completedEvent = new ManualResetEvent(false);
            IServiceReader responseReader = null;
            Exception workerException = null;

            ThreadPool.QueueUserWorkItem((object state) =>
            {
                try
                {
                    responseReader = CallExecuteServiceThreadedAsync(onlineDevice, taggedServiceWriter);
                }
                catch (Exception ex)
                {
                    workerException = ex;
                }
                completedEvent.Set();
            });

            completedEvent.WaitOne(TimeoutForExecuteSynchronous);
            if (workerException != null)
                throw workerException;

            return responseReader;
        }

        /// <summary>
        /// Ruft Funktionen auf, die über ausstehende asynchrone Vorgänge warten können.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="taggedServiceWriter">Enthält die Menge der tagged Befehlsanforderungen.</param>
        /// <returns>Enthält die Antwortparameter.</returns>
        private static IServiceReader CallExecuteServiceThreadedAsync(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter)
        {
            if (!onlineDevice.IsConnected ||
                onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return null;

            IServiceReader responseReader = null;
            var executeServiceThreadedState = new ExecuteServiceThreadedState(onlineDevice, null);
            executeServiceThreadedState.AsyncWaitHandle = new ManualResetEvent(false);
            // Aufruf des Service via ExecuteService
            var asyncResult = ((IOnlineDevice12)onlineDevice)
                .BeginExecuteThreadedService(taggedServiceWriter, ExecuteServiceThreadedCallback, executeServiceThreadedState, Thread.CurrentThread.ManagedThreadId);
            if (asyncResult.CompletedSynchronously)
                ExecuteServiceThreadedCallback(asyncResult);
            // The reader is taken only if the handle was signalled within the timeout and no
            // communication error was flagged. In every other case the result is null.
            if (executeServiceThreadedState.AsyncWaitHandle.WaitOne(TimeoutForExecuteSynchronous))
            {
                if (executeServiceThreadedState.IsCommunicationError == false)
                    responseReader = executeServiceThreadedState.ResponseReader;
            }
            // The handle is disposed even after a timeout. The callback therefore checks IsClosed
            // before it calls Set on the handle.
            executeServiceThreadedState.AsyncWaitHandle.Dispose();
            // A communication error marks the device as lost. After that, every method in this
            // class rejects the device at its entry check until the state is reset elsewhere.
            if (executeServiceThreadedState.IsCommunicationError && executeServiceThreadedState.OnlineDevice is IOnlineDevice10)
            {
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceThreadedState.OnlineDevice).DeviceObjectGuid, true);
            }

            return responseReader;
        }

        /// <summary>
        /// Wird asynchron als Rückruf bei CallExecuteServiceThreadedAsync ausgeführt.
        /// </summary>
        /// <param name="result">Enthält das Ergebnis der Operation.</param>
        private static void ExecuteServiceThreadedCallback(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                // Ermittelt den From-Zustand und ggf. den Feldbuskanal.
                var executeServiceThreadedState = result.AsyncState as ExecuteServiceThreadedState;
                if (executeServiceThreadedState == null)
                    return;

                if (result.IsCompleted)
                {
                    try
                    {
                        if (executeServiceThreadedState.OnlineDevice.IsConnected)
                        {
                            var onlineDeviceServices = executeServiceThreadedState.OnlineDevice;
                            var responseReader = onlineDeviceServices.EndExecuteService(result);

                            executeServiceThreadedState.ResponseReader = responseReader;
                        }
                        else
                            executeServiceThreadedState.IsCommunicationError = true;

                        executeServiceThreadedState.IsServiceFinished = true;
                        // The handle may already be closed after a timeout in
                        // CallExecuteServiceThreadedAsync. Setting a closed handle is avoided.
                        if (executeServiceThreadedState.AsyncWaitHandle != null && !executeServiceThreadedState.AsyncWaitHandle.SafeWaitHandle.IsClosed)
                            executeServiceThreadedState.AsyncWaitHandle?.Set();
                    }
                    catch (Exception ex)
                    {
                        executeServiceThreadedState.ServiceExceptionMessage = ex.Message;
                        executeServiceThreadedState.ResponseReader = null;
                        executeServiceThreadedState.IsServiceFinished = true;
                        executeServiceThreadedState.IsCommunicationError = true;
                        if (executeServiceThreadedState.OnlineDevice is IOnlineDevice10)
                        {
                            APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceThreadedState.OnlineDevice).DeviceObjectGuid, true);
                        }
                        if (executeServiceThreadedState.AsyncWaitHandle != null && !executeServiceThreadedState.AsyncWaitHandle.SafeWaitHandle.IsClosed)
                            executeServiceThreadedState.AsyncWaitHandle?.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Ausführung des angegebenen Funktionszeigers im Main-Thread (thread-safe).
        /// </summary>
        /// <typeparam name="T">Definiert den Rückgabetyp.</typeparam>
        /// <param name="callbackFunction">Der auszuführende Funktionszeiger.</param>
        /// <returns>Enthält das Ergebnis.</returns>
        private static T ExecuteInSync<T>(Func<T> callbackFunction)
        {
            Func<T> func2 =
                () =>
                {
                    // All calls through here run one at a time under the global access lock. From
                    // other threads they are run on the main thread by Invoke.
                    lock (GlobalOnlineAccessLockObject)
                    {
                        return callbackFunction();
                    }
                };
            if (SystemManager.Main.InvokeRequired)
                return ((T)(SystemManager.Main.Invoke(func2, null)));
            return func2();
        }

        /// <summary>
        /// Ausführung des angegebenen Funktionszeigers im Main-Thread (thread-safe).
        /// </summary>
        /// <typeparam name="T">Definiert den Rückgabetyp.</typeparam>
        /// <param name="callbackFunction">Der auszuführende Funktionszeiger.</param>
        /// <returns>Enthält das Ergebnis.</returns>
        private static T ExecuteInThread<T>(Func<T> callbackFunction)
        {
            Func<T> func2 =
                () =>
                {
                    lock (GlobalOnlineAccessLockObject)
                    {
                        return callbackFunction();
                    }
                };
            if (SystemManager.Main.InvokeRequired)
                return ((T)(SystemManager.Main.Invoke(func2, null)));
            return func2();
        }

        /// <summary>
        /// Liest einen Tag als Antwortparameter in einen 'RuntimeResult'.
        /// </summary>
        /// <param name="tagReader">Enthält das Interface für den lesenden Zugriff.</param>
        /// <param name="runtimeConnectionHandle">Enthält das Handle der Verbindung.</param>
        /// <returns>Enthält die Menge der Laufzeitergebnisse.</returns>
        private static ItemRuntimeResult ReadDeviceValue(IServiceTagReader tagReader,
            uint runtimeConnectionHandle)
        {
            // The key is not needed here. The overload only drops the out parameter.
            var indexKey = 0u;
            return ReadDeviceValue(tagReader, runtimeConnectionHandle, out indexKey);
        }

        /// <summary>
        /// Liest einen Tag als Antwortparameter in einen 'RuntimeResult'.
        /// </summary>
        /// <param name="tagReader">Enthält das Interface für den lesenden Zugriff.</param>
        /// <param name="runtimeConnectionHandle">Enthält das Handle der Verbindung.</param>
        /// <param name="indexKey">Gibt den Index des Tags zurück.</param>
        /// <returns>Enthält die Menge der Laufzeitergebnisse.</returns>
        private static ItemRuntimeResult ReadDeviceValue(IServiceTagReader tagReader,
            uint runtimeConnectionHandle, out uint indexKey)
        {
            indexKey = 0;
            try
            {
                indexKey = tagReader.ReadUInt();
                object parValue = null;
                // The low byte of the index key carries the data type. A string value is decoded
                // as ASCII, and every other type is passed on as a raw byte array.
                if ((indexKey & 0xFF) == (int)ItemDataType.ST_STRING)
                {
                    var parValueLength = tagReader.ReadInt();
                    // Value bytes are padded to a 4-byte boundary, so the byte count is rounded up
                    // to the next multiple of four. Example: a length of 5 gives 5 >> 2 = 1, the
                    // low bits 5 & 3 = 1 add one more, and 2 << 2 = 8 bytes are read.
                    var byteCountForReally = parValueLength >> 2;
                    if ((parValueLength & 0x3) > 0)
                        byteCountForReally++;
                    byteCountForReally = byteCountForReally << 2;
                    var parValueFromDevice = tagReader.ReadBytes(byteCountForReally);
                    var asciiEncoding = new ASCIIEncoding();
                    // Only the first parValueLength bytes are decoded, so the padding bytes read
                    // after the string never reach the result.
                    parValue = asciiEncoding.GetString(parValueFromDevice, 0, parValueLength);
                }
                else
                {
                    var parValueLength = tagReader.ReadInt();
                    var byteCountForReally = parValueLength >> 2;
                    if ((parValueLength & 0x3) > 0)
                        byteCountForReally++;
                    byteCountForReally = byteCountForReally << 2;
                    // Der eigentliche Wert ist ein Byte-Array.
                    // Der RumtimeResult braucht ein Objekt!
                    var parValueFromDevice = tagReader.ReadBytes(byteCountForReally);
                    // When the length is not a multiple of four, the padding is cut off so that
                    // the byte array holds exactly parValueLength bytes. Example: for length 6, 8
                    // bytes are read and 6 are copied.
                    if (byteCountForReally != parValueLength)
                    {
                        var returnedBytes = new Byte[parValueLength];
                        Array.Copy(parValueFromDevice, 0, returnedBytes, 0, parValueLength);
                        parValue = returnedBytes;
                    }
                    else
                    {
                        parValue = parValueFromDevice;
                    }
                }

                // The error code follows the padded value. If the padding were not read
                // completely, this read would land on the wrong bytes and so would every later
                // value in the same tag.
                var errorCode = tagReader.ReadUInt();

                return new ItemRuntimeResult(runtimeConnectionHandle, indexKey, parValue, errorCode);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Sorry, an error occurs in 'ReadDeviceValue'." + "\n\n" + ex.Message);
                // On a parse failure the result carries the error code 0xFFFF. Callers treat any
                // code other than 0 as a failure.
                return new ItemRuntimeResult(runtimeConnectionHandle, 0, null, 0xFFFF);
            }
        }

        /// <summary>
        /// Liest einen bestehenden Datenpunkt aus dem Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu lesende Datenpunkt.</param>
        /// <param name="threadedAsync">Gibt an, ob der Synchronen oder Asynchronen Pfad verwendet werden soll. TRUE, wir der Asynchronen Pfad verwendet, FALSE, wir der Synchrone Pfad verwendet.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool ReadItemRequest(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, bool threadedAsync)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            // An item of type None is never sent.
            if (((ItemDefinition)itemDefinition).DataType == ItemDataType.None)
                return false;

            // The blocking path uses READ_ITEM with a response poll. The non-blocking path uses
            // READ_ITEM_NON_BLOCK, whose results are fetched via
            // COMMAND_SRV_ITEM_NON_BLOCK_RESPONSE.
            ushort command = threadedAsync ? COMMAND_SRV_READ_ITEM : COMMAND_SRV_READ_ITEM_NON_BLOCK;

            // Erzeugt die Anfrage.
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, command);

            CreateStartItemTag(taggedServiceWriter, channelHandle, itemDefinition);

            // Aufruf des Service via ExecuteService
            IServiceReader response;
            try
            {
                response = threadedAsync ? ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter) : APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return false;
            }
            if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(response))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sendet ein Anfrage an das Device für einen Read (threaded, non-blocking).
        /// Der Service ist non-blocking und kann dahingehend mehrmalig aufgerufen werden.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu lesende Datenpunkt.</param>
        /// <returns>Enthält die Menge der Laufzeitergebnisse.</returns>
        private static ItemRuntimeResult ReadReadItemResponseThreadedAsync(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return null;

            // Erzeugt die Anfrage.
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_READ_ITEM_RESPONSE);

            CreateStartItemTag(taggedServiceWriter, channelHandle, itemDefinition);

            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;

            try
            {
                responseReader = ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return null;
            }

            if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
            {
                foreach (IServiceTagReader tagReader in responseReader)
                {
                    if (tagReader.TagId == TAG_RESPONSE_READ_REQUEST)
                    {
                        // Ist die Anfrage noch ausstehend (1), wird 'null' zurückgegeben.
                        var requestState = tagReader.ReadUShort();
                        // Request state 1 means the request is still pending. Any other state
                        // means a value follows, in the layout read by ReadDeviceValue.
                        if (requestState == 1)
                        {
                            return null;
                        }
                        // Der eigentliche Wert wird weitergeleitet.
                        return ReadDeviceValue(tagReader, 0);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sendet ein Anfrage an das Device für das Schreiben. Der Service ist non-blocking, der Aufruf kann dahingehend mehrmalig stattfinden.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu schreibenden Datenpunkt.</param>
        /// <param name="threadedAsync">Gibt an, ob der Synchronen oder Asynchronen Pfad verwendet werden soll. TRUE, wir der Asynchronen Pfad verwendet, FALSE, wir der Synchrone Pfad verwendet.</param>
        /// <returns>Enthält die Menge der Laufzeitergebnisse.</returns>
        private static ItemRuntimeResult ReadWriteItemResponseMethode(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, bool threadedAsync)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return null;

            // Erzeugt die Anfrage.
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_WRITE_ITEM_RESPONSE);

            CreateStartItemTag(taggedServiceWriter, channelHandle, itemDefinition);

            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;
            try
            {
                responseReader = threadedAsync ? ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter) : APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return null;
            }
            if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
            {
                foreach (IServiceTagReader tagReader in responseReader)
                {
                    if (tagReader.TagId == TAG_RESPONSE_WRITE_REQUEST)
                    {
                        // Ist die Anfrage noch ausstehend (1), wird abgebrochen.
                        var requestState = tagReader.ReadUShort();
                        // State 1 means the write is still pending. In that case break leaves the
                        // loop and null is returned, so the caller polls again.
                        if (requestState == 1)
                            break;
                        // Der eigentliche Wert.
                        return new ItemRuntimeResult(0, 0, null, tagReader.ReadUInt());
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sendet ein Anfrage an das Geräte zum Zwecke des schreibens.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu schreibenden Datenpunkt.</param>
        /// <param name="parValue">Enthält den zu schreibenden Wert.</param>
        /// <param name="threadedAsync">Gibt an, ob der Synchronen oder Asynchronen Pfad verwendet werden soll. TRUE, wir der Asynchronen Pfad verwendet, FALSE, wir der Synchrone Pfad verwendet.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool WriteItemRequest(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, object parValue, bool threadedAsync)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            ushort command = threadedAsync ? COMMAND_SRV_WRITE_ITEM : COMMAND_SRV_WRITE_ITEM_NON_BLOCK;

            var taggedServiceWriter = CreateTaggedServiceWriterForWriteItemRequest(onlineDevice, channelHandle, itemDefinition, parValue, command);
            if (taggedServiceWriter == null)
            {
                return false;
            }

            // Aufruf des Service via ExecuteService
            IServiceReader response;
            try
            {
                response = threadedAsync ? ExecuteWriterThreadedAsync(onlineDevice, taggedServiceWriter) : APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return false;
            }
            if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(response))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the write request: first the channel, connection and item tags, then the value
        /// length, then the value bytes. Returns null for a missing value, the type None, an
        /// unsupported type, or a value that cannot be converted.
        /// </summary>
        private static ITaggedServiceWriter CreateTaggedServiceWriterForWriteItemRequest(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, object parValue, int command)
        {
            if (onlineDevice == null || parValue == null)
                return null;

            byte[] byteWerte = null;
            if (((ItemDefinition)itemDefinition).DataType == ItemDataType.None)
                return null;
            // Erzeugt die Anfrage.
            ITaggedServiceWriter taggedServiceWriter =
                onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, command);

            CreateStartItemTag(taggedServiceWriter, channelHandle, itemDefinition);

            try
            {
                switch (((ItemDefinition)itemDefinition).DataType)
                {
                    case ItemDataType.ST_SINT:
                        // BitConverter has no sbyte overload, so the value is widened to short and
                        // only the low byte is kept, which matches the two's-complement byte of
                        // the sbyte.
                        var bytesSin = BitConverter.GetBytes(Convert.ToSByte(parValue));
                        byteWerte = new byte[1];
                        byteWerte[0] = bytesSin[0];
                        break;
                    case ItemDataType.ST_INT:
                        var iByte = BitConverter.GetBytes(Convert.ToInt16(parValue));
                        byteWerte = iByte;
                        break;
                    case ItemDataType.ST_DINT:
                        {
                            var dByte = BitConverter.GetBytes(Convert.ToInt32(parValue));
                            byteWerte = dByte;
                            break;
                        }
                    case ItemDataType.ST_LINT:
                        {
                            var dByte = BitConverter.GetBytes(Convert.ToInt64(parValue));
                            byteWerte = dByte;
                            break;
                        }
                    case ItemDataType.ST_USINT:
                        byteWerte = new byte[1];
                        byteWerte[0] = Convert.ToByte(parValue);
                        break;
                    case ItemDataType.ST_UINT:
                        var uiuint16 = Convert.ToUInt16(parValue);
                        byteWerte = BitConverter.GetBytes(uiuint16);
                        break;
                    case ItemDataType.ST_UDINT:
                        var uiuint32 = Convert.ToUInt32(parValue);
                        byteWerte = BitConverter.GetBytes(uiuint32);
                        break;
                    case ItemDataType.ST_ULINT:
                        var uiuint64 = Convert.ToUInt64(parValue);
                        byteWerte = BitConverter.GetBytes(uiuint64);
                        break;
                    case ItemDataType.ST_BOOL:
                        byteWerte = new byte[1];
                        // A boolean is sent as a single byte, 1 for true and 0 for false.
                        byteWerte[0] = (Convert.ToBoolean(parValue) ? Convert.ToByte(1) : Convert.ToByte(0));
                        break;
                    case ItemDataType.ST_REAL:
                        var iReal = BitConverter.GetBytes(Convert.ToSingle(parValue));
                        byteWerte = iReal;
                        break;
                    case ItemDataType.ST_LREAL:
                        var iLReal = BitConverter.GetBytes(Convert.ToDouble(parValue));
                        byteWerte = iLReal;
                        break;
                    case ItemDataType.ST_STRING:
                        // The string is sent as ASCII without a length prefix. Its byte count goes
                        // into TAG_COUNT, and characters outside ASCII become the encoder's
                        // replacement byte.
                        var iStString = new List<byte>(new ASCIIEncoding().GetBytes((string)parValue));
                        byteWerte = iStString.ToArray();
                        break;
                    case ItemDataType.VartypeNumTabWithParset:
                        // This data type expects a byte array that is sent unchanged. Any other
                        // value type throws and ends in the catch below, which returns null.
                        byteWerte = (byte[])parValue;
                        break;
                    default:
                        // An unsupported data type yields null, and the caller reports that as a
                        // failed write request.
                        return null;
                }

                // Hinzufuegen der Wert-Laenge
                var tagParValueLength = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_COUNT, ContentAlignment.Align40);
                tagParValueLength.Write((uint)byteWerte.Length);


                // Hinzufuegen des Wert-Tag
                IDataNodeWriter tag;
                // The alignment depends on the value length modulo 4. Lengths with remainder 1, 2
                // or 3 use Align43, Align42 or Align41, which differ from the Align40 used for
                // whole words.
                switch (byteWerte.Length & 0x3)
                {
                    case 0:
                        tag = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_VALUE, ContentAlignment.Align40);
                        break;
                    case 1:
                        tag = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_VALUE, ContentAlignment.Align43);
                        break;
                    case 2:
                        tag = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_VALUE, ContentAlignment.Align42);
                        break;
                    case 3:
                        tag = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_VALUE, ContentAlignment.Align41);
                        break;
                    default:
                        tag = ((IComplexNodeWriter)taggedServiceWriter).AddDataTag(TAG_VALUE, ContentAlignment.Align40);
                        break;
                }
                tag.Write(byteWerte);
                return taggedServiceWriter;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Private Asynchrone Methoden
        /// <summary>
        /// Meldet eine Datenpunkt direkt an oder ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="itemDefinition">Beschreibt die Merkmale eines Datenpunktes für das Gerät.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItem oder RemoveItem).</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool AddOrRemoveItem(IOnlineDevice onlineDevice, uint channelHandle,
                                            ItemDefinition itemDefinition, int nCommand)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            // Erzeugt die Anfrage.
            var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, nCommand);
            #region Tag: IN : Enthaellt die Parameter Tags
            // IN UINT  Enthält Channelhandle des Feldbuskanal
            taggedServiceWriter.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
            // IN UINT  Enthält das Runtimehandle der Verbindung zum Device
            taggedServiceWriter.AddDataTag(TAG_NODE_CONNECTION_ID, ContentAlignment.Align40).Write(((Connection)itemDefinition.Connection).RuntimeConnectionHandle);
            // IN UINT  Enthält den RuntimeKey der zu adressierenden Datenpunktes
            taggedServiceWriter.AddDataTag(TAG_NODE_ITEM_DEF, ContentAlignment.Align40).Write(Item.GetItemRuntimeKey(itemDefinition));
            #endregion

            try
            {
                // Only the sending is checked here. A true result does not mean the device
                // accepted the item, because the reply is handled in the callback.
                CallExecuteServiceAddOrRemoveItem(onlineDevice, taggedServiceWriter, nCommand);
            }
            catch
            {
                // Wenn ein Fehler auftritt, wird die Funktion beendet.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Führt die An- bzw. Abmeldung eines Datenpunktes asynchron aus.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="taggedServiceWriter">Enthält die Menge der tagged Befehlsanforderungen.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItem oder RemoveItem).</param>
        private static void CallExecuteServiceAddOrRemoveItem(IOnlineDevice onlineDevice,
                                                                 ITaggedServiceWriter taggedServiceWriter, int nCommand)
        {
            if (!onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return;
            var executeServiceAsyncState = new ExecuteServiceAsyncState(onlineDevice, null);
            executeServiceAsyncState.Command = nCommand;
            // Aufruf des Service via ExecuteService
            var asyncResult = ((IOnlineDevice)((IOnlineDevice12)onlineDevice)).BeginExecuteService(taggedServiceWriter, ExecuteServiceCallbackAddOrRemoveItem, executeServiceAsyncState);
            if (asyncResult.CompletedSynchronously)
            {
                ExecuteServiceCallbackAddOrRemoveItem(asyncResult);
                // The message is shown here only if the call finished synchronously. The
                // callback's finally block shows its own message as well.
                if (executeServiceAsyncState.IsCommunicationError && executeServiceAsyncState.Command == COMMAND_SRV_ADD_ITEM)
                {
                    SystemInstances.Engine.MessageService.Information("Error: AddItem");
                }
            }
        }

        /// <summary>
        /// Wird asynchron als Rückruf bei CallExecuteServiceAddOrRemoveItem ausgeführt.
        /// </summary>
        /// <param name="result">Enthält das Ergebnis der Operation.</param>
        private static void ExecuteServiceCallbackAddOrRemoveItem(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                // Ermittelt den From-Zustand und ggf. den Feldbuskanal.
                var executeServiceAsyncState = result.AsyncState as ExecuteServiceAsyncState;
                if (executeServiceAsyncState == null)
                    return;

                if (result.IsCompleted)
                {
                    try
                    {
                        if (executeServiceAsyncState.OnlineDevice.IsConnected)
                        {
                            var onlineDeviceServices = executeServiceAsyncState.OnlineDevice;
                            var responseReader = onlineDeviceServices.EndExecuteService(result);

                            executeServiceAsyncState.ResponseReader = responseReader;
                        }
                        else
                            executeServiceAsyncState.IsCommunicationError = true;
                        executeServiceAsyncState.IsServiceFinished = true;
                    }
                    catch (Exception ex)
                    {
                        executeServiceAsyncState.ServiceExceptionMessage = ex.Message;
                        executeServiceAsyncState.ResponseReader = null;
                        executeServiceAsyncState.IsServiceFinished = true;
                        executeServiceAsyncState.IsCommunicationError = true;
                        if (executeServiceAsyncState.OnlineDevice is IOnlineDevice10)
                        {
                            APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceAsyncState.OnlineDevice).DeviceObjectGuid, true);
                        }
                    }
                    finally
                    {
                        // For a failed add, a message is shown in every case, whether the callback
                        // ran synchronously or asynchronously.
                        if (executeServiceAsyncState.IsCommunicationError && executeServiceAsyncState.Command == COMMAND_SRV_ADD_ITEM)
                        {
                            SystemInstances.Engine.MessageService.Information("Error: Add item");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Meldet alle merkmalsbeschriebenen Datenpunkte an oder ab.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanals.</param>
        /// <param name="list">Enthält die Liste der Datenpunkte bzw. Ergebnisse.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItems oder RemoveItems).</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        private static bool AddOrRemoveItems(IOnlineDevice onlineDevice, uint channelHandle,
                                               List<IResult<IItemDefinition, IItem>> list, int nCommand)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            if (list.Count == 0)
                return true;
            var index = 0;
            do
            {
                // Erzeugt die Anfrage.
                var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, nCommand);
                // IN UINT  Enthält Channelhandle des Feldbuskanal
                taggedServiceWriter.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);

                // Batches hold up to 50 items, as in the threaded variant. Here, however, each
                // batch is only started asynchronously and its reply is not evaluated.
                for (var i = 0; i < MAX_ADDITEMS_COUNT; i++)
                {
                    var itemDefinition = (ItemDefinition)list[index].ContextObject;
                    taggedServiceWriter.AddDataTag(TAG_NODE_CONNECTION_ID, ContentAlignment.Align40).Write(((Connection)itemDefinition.Connection).RuntimeConnectionHandle);
                    taggedServiceWriter.AddDataTag(TAG_NODE_ITEM_DEF, ContentAlignment.Align40).Write(Item.GetItemRuntimeKey(itemDefinition));

                    // Zähle den Index hoch
                    index++;

                    // Frühzeitig abbrechen, wenn alle Items in diesem Durchlauf hinzugefügt wurden
                    if (index >= list.Count)
                        break;
                }

                // Die Anfrage abschicken.
                try
                {
                    CallExecuteServiceAddOrRemoveItems(onlineDevice, taggedServiceWriter, nCommand);
                }
                catch
                {
                    return false;
                }
            }
            while (index < list.Count);

            return true;
        }

        /// <summary>
        /// Führt die An- bzw. Abmeldung mehrerer Datenpunkte asynchron aus.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="taggedServiceWriter">Enthält die Menge der tagged Befehlsanforderungen.</param>
        /// <param name="nCommand">Gibt den Befehl an (AddItems oder RemoveItems).</param>
        private static void CallExecuteServiceAddOrRemoveItems(IOnlineDevice onlineDevice,
                                                               ITaggedServiceWriter taggedServiceWriter, int nCommand)
        {
            if (!onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return;
            var executeServiceAsyncState = new ExecuteServiceAsyncState(onlineDevice, null);
            executeServiceAsyncState.Command = nCommand;
            // Aufruf des Service via ExecuteService
            var asyncResult = ((IOnlineDevice)((IOnlineDevice12)onlineDevice)).BeginExecuteService(taggedServiceWriter, ExecuteServiceCallbackAddOrRemoveItems, executeServiceAsyncState);
            if (asyncResult.CompletedSynchronously)
            {
                ExecuteServiceCallbackAddOrRemoveItems(asyncResult);
                if (executeServiceAsyncState.IsCommunicationError && executeServiceAsyncState.Command == COMMAND_SRV_ADD_ITEMS)
                {
                    SystemInstances.Engine.MessageService.Information("Error: AddItems");
                }
            }
        }

        /// <summary>
        /// Wird asynchron als Rückruf bei 'BeginExecuteService' ausgeführt.
        /// </summary>
        /// <param name="result">Enthält das Ergebnis der Operation.</param>
        private static void ExecuteServiceCallbackAddOrRemoveItems(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                // Ermittelt den From-Zustand und ggf. den Feldbuskanal.
                var executeServiceAsyncState = result.AsyncState as ExecuteServiceAsyncState;
                if (executeServiceAsyncState == null)
                    return;

                if (result.IsCompleted)
                {
                    try
                    {
                        if (executeServiceAsyncState.OnlineDevice.IsConnected)
                        {
                            var onlineDeviceServices = executeServiceAsyncState.OnlineDevice;
                            var responseReader = onlineDeviceServices.EndExecuteService(result);

                            executeServiceAsyncState.ResponseReader = responseReader;
                        }
                        else
                            executeServiceAsyncState.IsCommunicationError = true;
                        executeServiceAsyncState.IsServiceFinished = true;
                    }
                    catch (Exception ex)
                    {
                        executeServiceAsyncState.ServiceExceptionMessage = ex.Message;
                        executeServiceAsyncState.ResponseReader = null;
                        executeServiceAsyncState.IsServiceFinished = true;
                        executeServiceAsyncState.IsCommunicationError = true;
                        if (executeServiceAsyncState.OnlineDevice is IOnlineDevice10)
                        {
                            APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceAsyncState.OnlineDevice).DeviceObjectGuid, true);
                        }
                    }
                    finally
                    {
                        if (executeServiceAsyncState.IsCommunicationError && executeServiceAsyncState.Command == COMMAND_SRV_ADD_ITEMS)
                        {
                            SystemInstances.Engine.MessageService.Information("Error: Add items");
                        }
                    }
                }
            }
        }
        #endregion
        #region Testmethoden, visuelles Refreshing
        /// <summary>
        /// Sendet eine Anfrage an das Device um die Liste der geänderten Daten zu ermitteln. Dieser Dienst ruft ReadChangedDataCallback auf,
        /// um das Ergebnis an den Feldbuskanal zu übergeben.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channel">Enthält den aktuellen Feldbuskanal.</param>
        /// <param name="channelHandle">Enthält den Handle des Feldbuskanal.</param>
        /// <returns>true = Dienst wurde erfolgreich ausgeführt, false = Dienst konnte nicht ausgeführt werden.</returns>
        public static bool ReadChangedDataRequest(IOnlineDevice onlineDevice, Channel channel, uint channelHandle)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected || onlineDevice is IOnlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))
                return false;
            try
            {
                var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_READ_CHANGED_DATA);
                // IN UINT  Enthält Channelhandle des Feldbuskanal
                taggedServiceWriter.AddDataTag(TAG_CHANNEL_ID, ContentAlignment.Align40).Write(channelHandle);
                // Byte[16] Extent = SKGUID
                taggedServiceWriter.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(ByteFieldGuid);
                var executeServiceAsyncState = new ExecuteServiceAsyncState(onlineDevice, channel);
                var asyncResult = ((IOnlineDevice)((IOnlineDevice12)onlineDevice))
                                      .BeginExecuteService(taggedServiceWriter, ReadChangedDataCallback, executeServiceAsyncState);
                if (asyncResult.CompletedSynchronously)
                    ReadChangedDataCallback(asyncResult);
            }
            catch (Exception)
            {
                channel.IsOpen = false;
                channel.StopCheckDataChangeRequestTimer();
                channel.SuspendDataChange();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wird asynchron als Rückruf bei ReadChangedDataRequest ausgeführt.
        /// </summary>
        /// <param name="result">Enthält das Ergebnis der Operation.</param>
        private static void ReadChangedDataCallback(IAsyncResult result)
        {
            // Ermittelt den From-Zustand und ggf. den Feldbuskanal.
            var executeServiceAsyncState = result.AsyncState as ExecuteServiceAsyncState;
            if (executeServiceAsyncState == null)
                return;
            if (result.IsCompleted)
            {
                executeServiceAsyncState.IsServiceFinished = result.IsCompleted;
                if (!executeServiceAsyncState.OnlineDevice.IsConnected)
                    return;
                try
                {
                    var onlineDeviceServices = executeServiceAsyncState.OnlineDevice;
                    var responseReader = onlineDeviceServices.EndExecuteService(result);
                    if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
                    {
                        var itemRuntimeResults = new List<ItemRuntimeResult>();
                        foreach (IServiceTagReader tagReader in responseReader)
                        {
                            if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE_COUNT)
                            {
                                // COUNT
                                tagReader.ReadUShort();
                            }
                            else if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE)
                            {
                                var runtimeConnectionHandle = tagReader.ReadUInt();
                                var tagCount = tagReader.ReadUShort();
                                for (var i = 0; i < tagCount; i++)
                                {
                                    itemRuntimeResults.Add(ReadDeviceValue(tagReader, runtimeConnectionHandle));
                                }
                            }
                        }
                        if (itemRuntimeResults.Count > 0)
                        {
                            // Wenn mindestens ein 'RuntimeResult' gemeldet wird, dann wird ein Event gefeuert.
                            executeServiceAsyncState.Channel.SendCheckDataChangeResult(itemRuntimeResults);
                        }
                        else
                        {
                            // Wenn kein 'RuntimeResult' gemeldet wird, dann wird der Timer neu gestartet, um Buschlast zu minimieren.
                            executeServiceAsyncState.Channel.RestartCheckDataChangeRequestTimer();
                        }
                        // Alle Rückmeldungen wurden abgefertigt, so dass weitere Abfragen weitergeführt werden können.
                        executeServiceAsyncState.Channel.CheckDataChangeRequestActive = false;
                    }
                }
                catch (Exception ex)
                {
                    executeServiceAsyncState.IsCommunicationError = true;
                    if (executeServiceAsyncState.Channel != null)
                    {
                        executeServiceAsyncState.Channel.IsOpen = false;
                        executeServiceAsyncState.Channel.SuspendDataChange();
                        executeServiceAsyncState.Channel.StopCheckDataChangeRequestTimer();
                    }
                    if (executeServiceAsyncState.OnlineDevice is IOnlineDevice10)
                    {
                        APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.SetCommunicationLostState(((IOnlineDevice10)executeServiceAsyncState.OnlineDevice).DeviceObjectGuid, true);
                    }
                    executeServiceAsyncState.ServiceExceptionMessage = ex.Message;
                }
            }
        }


        /// <summary>
        /// Liest einen bestehenden Datenpunkt aus dem Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu lesende Datenpunkt.</param>
        /// <returns>Enthält die Menge der Lese-Ergebnisse (RuntimeResult)</returns>
        public static IResult<IItemDefinition, object> ReadItem(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition)
        {
            string nonBlockReadWriteItemId;

            NonBlockReadWriteItemPool.AddItemResult entryForNonBlockReadWriteItemPool;
            // entryForNonBlockReadWriteItemPool wird nicht gebraucht
            nonBlockReadWriteItemId = NonBlockReadWriteItemPool.AddItem(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, NonBlockReadWriteItemPool.Access.Read, out entryForNonBlockReadWriteItemPool);

            try
            {
                // Erzeugung der Read-Anfrage mit der Item-Definition (des zu lesenden Datenpunktes)
                if (!ReadItemRequest(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, false))
                {
                    return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
                }

                // Mit der Response auf die Anfrage wird der Wert abgeholt (dabei so lange, bis kein Pending "10" warten).
                DateTime beginningTimeOfThisRead = DateTime.Now;
                long beginningTicks = beginningTimeOfThisRead.Ticks;
                while (DateTime.Now.Ticks - beginningTicks < TimeSpan.TicksPerSecond * 15)
                {
                    var itemRuntimeResult = ReadWriteItemResponseNonBlock(onlineDevice, nonBlockReadWriteItemId);
                    if (itemRuntimeResult != null)
                    {
                        // War die Anfrage erfolgreich?
                        if (itemRuntimeResult.ErrorCode != 0 /* ItemRuntimeResult.Errorcode_No_Error */)
                            return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
                        object result = Item.GetConvertedRuntimeValue(((ItemDefinition)itemDefinition).DataType, itemRuntimeResult.RuntimeValue);
                        // A value that cannot be converted is reported as a read error rather than
                        // as success with null.
                        if (result != null)
                            return new Result<IItemDefinition, object>(itemDefinition, result, null);
                        else
                            return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
                    }
                    Thread.Sleep(MIN_TIME_FOR_NEXT_REQUEST_IN_MILLISECONDS);
                }
                return new Result<IItemDefinition, object>(itemDefinition, null, Resources.ReadError);
            }
            catch (Exception ex)
            {
                return new Result<IItemDefinition, object>(itemDefinition, null, ex.Message);
            }
            finally
            {
                // The pool entry is always removed, including after a timeout or an exception, so
                // no orphan entries stay behind.
                NonBlockReadWriteItemPool.RemoveItem(nonBlockReadWriteItemId);
            }

        }

        /// <summary>
        /// ItemRuntimeResult aus der Antwort von einem read für ein Device-Item
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="nonBlockReadWriteItemId">ID, die im NonBlockReadItemPool für das Item in dessen Eintrag benutzt wurde</param>
        /// <returns>Enthält das Ergebnis aus dem Pool oder null, wenn noch keines vorliegt.</returns>
        private static ItemRuntimeResult ReadWriteItemResponseNonBlock(IOnlineDevice onlineDevice, string nonBlockReadWriteItemId)
        {
            // Liegt die Antwort bereits im Pool vor?
            var foundedItem = NonBlockReadWriteItemPool.GetValue(nonBlockReadWriteItemId);
            // A reply can already be in the pool if another read or write fetched it while
            // collecting responses.
            if (foundedItem != null)
                return foundedItem;

            // Service-Anfrage nach den Antworten, die noch nicht im Pool sind
            ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_ITEM_NON_BLOCK_RESPONSE);
            // One response request fetches every finished non-blocking reply for this instance's
            // GUID. Each reply is stored in the pool under its channel, connection and key, so it
            // can be picked up by whichever caller it belongs to.
            taggedServiceWriter.AddDataTag(TAG_PLCD_GUID, ContentAlignment.Align40).Write(
                ByteFieldGuid);
            // Aufruf des Service via ExecuteService
            IServiceReader responseReader;
            try
            {
                responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
            }
            catch
            {
                return null;
            }
            // hat der Aufruf des Dienstes eine Antwort?
            if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
            {
                foreach (IServiceTagReader tagReader in responseReader)
                {
                    if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE_COUNT)
                    {
                        // Liegen keine Antworten vor, wird abgebrochen.
                        var responseCount = tagReader.ReadUShort();
                        // A count of 0 means there are no replies yet, so the loop stops and the
                        // pool is checked once more.
                        if (responseCount == 0)
                            break;
                    }
                    else if (tagReader.TagId == TAG_RESPONSE_CHANGED_DATA_DEVICE)
                    {
                        // Extract ChannelHandle value
                        var inputIndexChannelHandle = tagReader.ReadUInt();
                        // Extract RuntimeConnectionHandle value
                        var inputRuntimeConnectionHandle = tagReader.ReadUInt();
                        uint indexKey;
                        var itemRuntimeResult = ReadDeviceValue(tagReader, inputRuntimeConnectionHandle, out indexKey);
                        // Die Antwort wird im Pool abgelegt.
                        NonBlockReadWriteItemPool.InsertValue(onlineDevice, inputIndexChannelHandle, inputRuntimeConnectionHandle, indexKey, itemRuntimeResult);
                    }
                }
            }

            return NonBlockReadWriteItemPool.GetValue(nonBlockReadWriteItemId);
        }

        /// <summary>
        /// Schreibt einen Datenpunkt in das Device.
        /// </summary>
        /// <param name="onlineDevice">Enthält das IOnlineDeviceServices-Interface des Kommunikationsartefaktes.</param>
        /// <param name="channelHandle">Enthält das Handle des Feldbuskanal.</param>
        /// <param name="itemDefinition">Enthält den zu schreibenden Datenpunkt.</param>
        /// <param name="parValue">Enthält den zu schreibenden Wert.</param>
        /// <returns>Enthält die Menge der Schreib-Ergebnisse (RuntimeResult)</returns>
        public static IResult<IItemDefinition, bool> WriteItem(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, object parValue)
        {
            string nonBlockReadWriteItemId;

            NonBlockReadWriteItemPool.AddItemResult entryForNonBlockReadWriteItemPool;
            // entryForNonBlockReadWriteItemPool wird nicht gebraucht
            nonBlockReadWriteItemId = NonBlockReadWriteItemPool.AddItem(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, NonBlockReadWriteItemPool.Access.Write, out entryForNonBlockReadWriteItemPool);
            try
            {
                // Erzeugung der Write-Anfrage mit der Item-Definition (des zu schreibenden Datenpunktes)
                if (!WriteItemRequest(onlineDevice, channelHandle, (ItemDefinition)itemDefinition, parValue, false))
                {
                    return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);
                }

                // Mit der Response auf die Anfrage wird der Wert abgeholt (dabei so lange, bis kein Pending "10" warten).
                DateTime beginningTimeOfThisWrite = DateTime.Now;
                long beginningTicks = beginningTimeOfThisWrite.Ticks;
                while (DateTime.Now.Ticks - beginningTicks < TimeSpan.TicksPerSecond * 15)
                {
                    var itemRuntimeResult = ReadWriteItemResponseNonBlock(onlineDevice, nonBlockReadWriteItemId);
                    if (itemRuntimeResult != null)
                    {
                        // War die Anfrage erfolgreich?
                        if (itemRuntimeResult.ErrorCode != 0 /* ItemRuntimeResult.Errorcode_No_Error */)
                            return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);

                        return new Result<IItemDefinition, bool>(itemDefinition, true, null);
                    }
                    Thread.Sleep(MIN_TIME_FOR_NEXT_REQUEST_IN_MILLISECONDS);
                }
                return new Result<IItemDefinition, bool>(itemDefinition, false, Resources.WriteError);
            }
            catch (Exception ex)
            {
                return new Result<IItemDefinition, bool>(itemDefinition, false, ex.Message);
            }
            finally
            {
                NonBlockReadWriteItemPool.RemoveItem(nonBlockReadWriteItemId);
            }
        }
        #endregion
        #endregion
    }
}
