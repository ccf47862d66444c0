using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Enthält die Methoden, um für eingesteckte Dongles Dongle-Info-Objekte zu bekommen
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DongleEncryption : IDongleEncryption
    {
        private sealed class DongleData : ICloneable
        {
            private readonly string _stSerialNumber;
            private readonly byte[] _encryptedSecretData;
            private string _stComment = String.Empty;

            internal DongleData(string stSerialNumber, byte[] encryptedSecretData)
            {
                _stSerialNumber = stSerialNumber;
                _encryptedSecretData = (byte[]) encryptedSecretData.Clone();
            }

            public object Clone()
            {
                return new DongleData(_stSerialNumber, (byte[]) _encryptedSecretData.Clone()) {Comment = _stComment};
            }

            internal string Comment
            {
                get { return _stComment; }
                set { _stComment = value ?? String.Empty; }
            }

            internal string SerialNumber
            {
                get { return _stSerialNumber; }
            }

            internal byte[] EncryptedSecretData
            {
                get { return (byte[]) _encryptedSecretData.Clone(); }
            }
        }

        private readonly LDictionary<string, DongleData> _registeredDongleData = new LDictionary<string, DongleData>();
        private byte[] _secretData;

        internal DongleEncryption()
        {
            var secretDataPart1 = Guid.NewGuid().ToByteArray();
            var secretDataPart2 = Guid.NewGuid().ToByteArray();
            System.Diagnostics.Debug.Assert(secretDataPart1.Length == 16);
            System.Diagnostics.Debug.Assert(secretDataPart2.Length == 16);
            _secretData = new byte[32];
            Array.Copy(secretDataPart1, 0, _secretData, 0, 16);
            Array.Copy(secretDataPart2, 0, _secretData, 16, 16);
        }

        /// <summary>
        /// Liefert die ID's der aktuell registrierten Dongles
        /// </summary>
        /// <returns>Array der ID's</returns>
        public string[] GetRegisteredDongles()
        {
            string[] stIis = new string[_registeredDongleData.Count];
            _registeredDongleData.Keys.CopyTo(stIis, 0);
            return stIis;
        }

        /// <summary>
        /// Ermittelt, ob der gegebene Dongle registriert ist.
        /// </summary>
        /// <param name="stId">ID des Donlges</param>
        /// <returns>True, wenn der Dongle registriert ist, andernfalls false</returns>
        public bool IsDongleRegistered(string stId)
        {
            return _registeredDongleData.ContainsKey(stId);
        }

        /// <summary>
        /// Registriert den Dongle, der die gegebene ID hat.
        /// </summary>
        /// <param name="stId">ID des Dongles</param>
        public void RegisterDongle(string stId)
        {
            using (SaveCritical.Xaction())
            {
                if (GetDongleData(stId, false) != null)
                {
                    throw new ArgumentException("The specified dongle is already registered.");
                }
                using (var cmDongle = CodeMeterDongle.CreateByID(stId, false))
                {
                    var encryptedSecretData = cmDongle.Encrypt(_secretData);
                    _registeredDongleData[stId] = new DongleData(cmDongle.Info.SerialNumber, encryptedSecretData);
                }
            }
        }

        /// <summary>
        /// Hebt die Registrierung des Dongle, der die gegebene ID hat, wieder auf.
        /// </summary>
        /// <param name="stId">ID des Dongles</param>
        public void UnregisterDongle(string stId)
        {
            using (SaveCritical.Xaction())
            {
                GetDongleData(stId, false);
                _registeredDongleData.Remove(stId);
            }
        }

        /// <summary>
        /// Liefert den Kommentar des Dongle, der die gegebene ID hat.
        /// </summary>
        /// <param name="stId">ID des Dongles</param>
        /// <returns>Comment des Dongle</returns>
        public String GetDongleComment(string stId)
        {
            return GetDongleData(stId).Comment;
        }

        /// <summary>
        /// Setzt den Kommentar für den Dongle, der die gegebene ID hat.
        /// </summary>
        /// <param name="stId">ID des Dongles</param>
        /// <param name="stComment">Comment of the Dongle</param>
        public void SetDongleComment(string stId, string stComment)
        {
            using (SaveCritical.Xaction())
            {
                GetDongleData(stId).Comment = stComment;
            }
        }

        /// <summary>
        /// Liefert die SerialNumber des Dongle, der die gegebene ID hat.
        /// </summary>
        /// <param name="stId">ID des Dongles</param>
        /// <returns>SerialNumber des Dongle</returns>
        public string GetDongleSerialNumber(string stId)
        {
            return GetDongleData(stId).SerialNumber;
        }

        /// <summary>
        /// Erzeugt einen Klon des aktuellen DongleEncryption-Objekts.
        /// </summary>
        /// <returns>Der erzeugte Klon als Object-Typ</returns>
        public object Clone()
        {
            var encryptionClone = new DongleEncryption {_secretData = (byte[]) _secretData.Clone()};
            foreach (var kvp in _registeredDongleData)
            {
                encryptionClone._registeredDongleData[kvp.Key] = (DongleData) kvp.Value.Clone();
            }
            return encryptionClone;
        }

        /// <summary>
        /// Liest DongleEncryption aus Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        internal void Read(Stream stream)
        {
            _registeredDongleData.Clear();
            _secretData = null;
            int nCount = ReadLength(stream, 16);
            for (int i = 0; i < nCount; i++)
            {
                string stKey = ReadString(stream);
                string stSerialNumber = ReadString(stream);
                string stComment = ReadString(stream);
                byte[] data = ReadData(stream);
                DongleData dongleData = new DongleData(stSerialNumber, data);
                dongleData.Comment = stComment;
                _registeredDongleData[stKey] = dongleData;
            }

            using (var subSystem = new CodeMeterSubSystem(false))
            {
                foreach (CodeMeterDongleInfo cmDongleInfo in subSystem.GetConnectedDongles())
                {
                    if (cmDongleInfo.ID != null)
                    {
                        DongleData dongleData;
                        _registeredDongleData.TryGetValue(cmDongleInfo.ID, out dongleData);
                        if (dongleData != null)
                        {
                            using (var cmDongle = CodeMeterDongle.CreateByID(cmDongleInfo.ID, false))
                            {
                                _secretData = cmDongle.Decrypt(dongleData.EncryptedSecretData);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Schreibt DongleEncryption in den Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        internal void Write(Stream stream)
        {
            WriteInt(stream, _registeredDongleData.Count);
            foreach (var kvp in _registeredDongleData)
            {
                WriteString(stream, kvp.Key);
                WriteString(stream, kvp.Value.SerialNumber);
                WriteString(stream, kvp.Value.Comment);
                WriteData(stream, kvp.Value.EncryptedSecretData);
            }
        }

        /// <summary>
        /// Liefert die „Super“-Geheimnis-Daten
        /// </summary>
        internal byte[] SecretData
        {
            get { return _secretData; }
        }

        /// <summary>
        /// Liefert die "DongleData" für den Dongle mit gegebener ID. Ist 'bThrowIfNotExisting' true, wird eine Ausnahme ausgelöst,
        /// wenn das "DongleData"-Objekt nicht vorhanden ist.
        /// </summary>
        /// <param name="stId">ID des gesuchten Dongles</param>
        /// <param name="bThrowIfNotExisting">Flag, ob Ausnahme auszulösen ist wenn Objekt nicht vorhanden ist</param>
        /// <returns>die "DongleData" für den Dongle mit gegebener ID oder null</returns>
        private DongleData GetDongleData(string stId, bool bThrowIfNotExisting = true)
        {
            DongleData dongleData;
            _registeredDongleData.TryGetValue(stId, out dongleData);
            if (dongleData == null && bThrowIfNotExisting)
            {
                throw new ArgumentException("The specified dongle is not registered.");
            }
            return dongleData;
        }

        /// <summary>
        /// Liest Int aus Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>Int-Wert</returns>
        private static int ReadInt(Stream stream)
        {
            byte[] bytes = new byte[4];
            stream.Read(bytes, 0, 4);
            int n = bytes[0];
            n |= bytes[1] << 8;
            n |= bytes[2] << 16;
            n |= bytes[3] << 24;
            return n;
        }

        /// <summary>
        /// Liest String aus Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>String-Wert</returns>
        private static string ReadString(Stream stream)
        {
            int nLen = ReadLength(stream, 1);
            byte[] bytes = new byte[nLen];
            stream.Read(bytes, 0, nLen);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        private static byte[] ReadData(Stream stream)
        {
            int nLen = ReadLength(stream, 1);
            byte[] bytes = new byte[nLen];
            stream.Read(bytes, 0, nLen);
            return bytes;
        }

        /// <summary>
        /// Liest eine Länge bzw. Anzahl aus dem Stream und prüft sie gegen die verbleibenden Daten
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="nMinBytesPerItem">Mindestanzahl Bytes je Element</param>
        /// <returns>Länge bzw. Anzahl</returns>
        private static int ReadLength(Stream stream, int nMinBytesPerItem)
        {
            int n = ReadInt(stream);
            if (n < 0 || (stream.CanSeek && n > (stream.Length - stream.Position) / nMinBytesPerItem))
            {
                throw new InvalidDataException("The dongle encryption data is corrupt.");
            }
            return n;
        }

        /// <summary>
        /// Schreibt Int aus in den Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="n">Int-Wert</param>
        private static void WriteInt(Stream stream, int n)
        {
            byte[] bytes = new byte[4];
            bytes[0] = (byte) (n);
            bytes[1] = (byte) (n >> 8);
            bytes[2] = (byte) (n >> 16);
            bytes[3] = (byte) (n >> 24);
            stream.Write(bytes, 0, 4);
        }

        /// <summary>
        /// Schreibt String in den Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="st">String</param>
        private static void WriteString(Stream stream, String st)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(st);
            WriteInt(stream, bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void WriteData(Stream stream, byte[] data)
        {
            WriteInt(stream, data.Length);
            stream.Write(data, 0, data.Length);
        }
    }
}
