/*
 * Drives password protection of a device by writing and reading numbered parameter codes through
 * IParameterCommunication. Most operations follow one pattern: write a password string, write 1 to
 * a command byte, poll that byte until it leaves a fixed set of values or the read limit is
 * reached, then read status code 3.0. Where a protection state is reported, it comes from the
 * protection word at 507.1, read through GetIsProtected. Device and ParameterCommunication must be
 * set before any member is used, because every call targets that single device. The polling sleeps
 * on the calling thread, so these methods block.
 */
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Password.Contracts.Model;
using Lanrovel.Engineering.Password.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class PasswordStrategy : IPasswordStrategy
    {
        #region Dependency Injection

        /// <summary>
        /// Backing field for the lazily injected description manager; it is null until injection or
        /// the setter fills it.
        /// </summary>
        private ILxdDescriptionManager lxdDescriptionManager;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // When the field is still empty, SystemManager.InjectServices is asked to fill this
            // instance's dependencies before the field is returned. If injection leaves it empty,
            // null is returned.
            get
            {
                if (lxdDescriptionManager == null)
                   SystemManager.InjectServices(this);
                return lxdDescriptionManager;
            }
            set { lxdDescriptionManager = value; }
        }
        #endregion Dependency Injection

        #region Constants

        /// <summary>
        /// Upper bound on poll reads in each wait loop, so one loop sleeps for at most 15 × 400 ms
        /// = 6 s.
        /// </summary>
        private const int NumberOfReadAttemptsC2 = 15;
        /// <summary>
        /// Delay in milliseconds passed to Thread.Sleep before every poll read, including the
        /// first.
        /// </summary>
        private const int WaitForDeviceToHandlePassword = 400;

        #endregion Constants

        #region Properties

        /// <summary>
        /// Target device for every read and write; it is not checked for null anywhere in this
        /// class.
        /// </summary>
        public IDevice Device { get; set; }

        public bool HasPasswordFunctionality
        {
            // Decided from the device description alone, with no communication to the device.
            get { return  GetHasPasswordFunctionality(this.Device, this.LxdDescriptionManager);}
        }

        public bool HasMasterPinFunctionality
        {
            get
            {
                // Fixed at true for every device this strategy is attached to.
                return true;
            }
        }

        public bool IsProtected
        {
            // Reads the device on each access, so repeated reads cost one round trip each and can
            // change between calls.
            get { return GetIsProtected(this.Device, this.ParameterCommunication); }
        }
        #endregion

        #region Function, Methods

        /// <summary>
        /// Writes the password to 505.3, triggers code 2.32, and waits for the device. It returns
        /// true only when status code 3.0 then reads 14 or 0. Any communication error, or running
        /// out of poll reads, yields false.
        /// </summary>
        public bool CheckPassword(string password)
        {
            IResult<bool> result = ParameterCommunication.WriteString(this.Device, new CodeId(505, 3), password);
            if (result.HasError)
                return false;

            //write 1 to c2.32, to put permanent protection off withou saving
            if (ParameterCommunication.WriteByte(this.Device, new CodeId(2, 32), 1).HasError)
                return false;

            int readAtempts = 0;
            byte parProtect;

            //read c2.32 respectively until device changed state back from busy (~500ms per read attempt)
            do
            {
                // The sleep comes before the read so the device has time to act on the command
                // byte.
                Thread.Sleep(WaitForDeviceToHandlePassword);
                IResult<byte> isPermanentlyProtected = ParameterCommunication.ReadByte(this.Device, new CodeId(2, 32));
                if (isPermanentlyProtected.HasError)
                    return false;
                parProtect = isPermanentlyProtected.ResultObject;
                readAtempts++;
            } while (readAtempts < NumberOfReadAttemptsC2 && ((parProtect == 1) || (parProtect == 20) || (parProtect == 40) || (parProtect == 60) || (parProtect == 80)));

            // exit if device kept on busying or set to Error-state
            if (readAtempts == NumberOfReadAttemptsC2)
                return false;

            // Status code 3.0 holds the result of the operation and is read once polling has
            // ended.
            IResult<byte> statusRes = ParameterCommunication.ReadByte(this.Device, new CodeId(3, 0));
            if (statusRes.HasError)
                return false;
            return (statusRes.ResultObject == 14) || (statusRes.ResultObject == 0);
        }

        /// <summary>
        /// Returns Permanent at once, with no writes, when the device already reports protection.
        /// Otherwise it writes the password and triggers 2.31. Errors return the current state
        /// together with the error object, a poll timeout with the last polled byte, and a non-zero
        /// status with that status byte.
        /// </summary>
        public IProtectionStateResult ActivateProtection(string password)
        {
            ProtectionState protectionState = ProtectionState.Permanent;

            if (!GetIsProtected(this.Device, this.ParameterCommunication))
            {
                // From here on, any early exit reports None, because protection has not yet been
                // confirmed.
                protectionState = ProtectionState.None;
                IResult<bool> writeString = ParameterCommunication.WriteString(this.Device, new CodeId(505, 3), password);
                if (writeString.HasError)
                    return new ProtectionStateResult(protectionState, writeString.ErrorObject);
                IResult writeByte = ParameterCommunication.WriteByte(this.Device, new CodeId(2, 31), 1);
                if (writeByte.HasError)
                    return new ProtectionStateResult(protectionState, writeByte.ErrorObject);

                int readAtempts = 0;
                byte parProtect;

                //read c2.31 respectively until device changed state back from busy (~500ms per read attempt)
                do
                {
                    Thread.Sleep(WaitForDeviceToHandlePassword);
                    IResult<byte> isPermanentlyProtected = ParameterCommunication.ReadByte(this.Device, new CodeId(2, 31));
                    if (isPermanentlyProtected.HasError)
                        return new ProtectionStateResult(protectionState, isPermanentlyProtected.ErrorObject);
                    parProtect = isPermanentlyProtected.ResultObject;
                    readAtempts++;
                } while (readAtempts < NumberOfReadAttemptsC2 && ((parProtect == 1) || (parProtect == 20) || (parProtect == 40) || (parProtect == 60) || (parProtect == 80)));

                // exit if device kept on busying or set to Error-state
                if (readAtempts == NumberOfReadAttemptsC2)
                    return new ProtectionStateResult(protectionState, parProtect);

                IResult<byte> statusRes = ParameterCommunication.ReadByte(this.Device, new CodeId(3, 0));
                if (statusRes.HasError)
                    return new ProtectionStateResult(protectionState, statusRes.ErrorObject);
                if (statusRes.ResultObject == 0)
                {
                    // Permanent is reported only when status 0 is followed by a fresh protection
                    // read that shows a bit set; otherwise None stands.
                    if (GetIsProtected(this.Device, this.ParameterCommunication))
                        protectionState = ProtectionState.Permanent;							
                }
                else
				{
                    return new ProtectionStateResult(protectionState, statusRes.ResultObject);                    
                }
            }

            return new ProtectionStateResult(protectionState);
        }

        /// <summary>
        /// Reports Permanent unless the device was unprotected to begin with, or the password check
        /// passes and a fresh read then shows no protection bits. CheckPassword's failures are not
        /// passed on; they only leave the state at Permanent.
        /// </summary>
        public IProtectionStateResult DeactivateProtectionTemporarily(string password)
        {
            ProtectionState protectionState = ProtectionState.None;

           if (GetIsProtected(this.Device, this.ParameterCommunication))
           {               
				protectionState = ProtectionState.Permanent;
				if (this.CheckPassword(password))
				{					
					//exit deactivation if device is still protected
					if (!GetIsProtected(this.Device, this.ParameterCommunication))
						protectionState = ProtectionState.None;
				}				
			}

            return new ProtectionStateResult(protectionState);
        }

        /// <summary>
        /// Mirror of ActivateProtection using command code 2.33. It only acts when the device is
        /// currently protected, and reports None only after status 0 and a protection re-read that
        /// shows no bits set.
        /// </summary>
        public IProtectionStateResult DeactivateProtection(string password)
        {
            ProtectionState protectionState = ProtectionState.None;

            if (GetIsProtected(this.Device, this.ParameterCommunication))
            {
                protectionState = ProtectionState.Permanent;
                IResult<bool> writeString = ParameterCommunication.WriteString(this.Device, new CodeId(505, 3), password);
                if (writeString.HasError)
                    return new ProtectionStateResult(protectionState, writeString.ErrorObject);
                IResult<bool> writeByte = ParameterCommunication.WriteByte(this.Device, new CodeId(2, 33), 1);
                if (writeByte.HasError)
                    return new ProtectionStateResult(protectionState, writeByte.ErrorObject);

                int readAtempts = 0;
                byte parProtect;

                //read c2.33 respectively until device changed state back from busy (~500ms per read attempt)
                do
                {
                    Thread.Sleep(WaitForDeviceToHandlePassword);
                    IResult<byte> isPermanentlyProtected = ParameterCommunication.ReadByte(this.Device, new CodeId(2, 33));
                    if (isPermanentlyProtected.HasError)
                        return new ProtectionStateResult(protectionState, isPermanentlyProtected.ErrorObject);
                    parProtect = isPermanentlyProtected.ResultObject;
                    readAtempts++;
                } while (readAtempts < NumberOfReadAttemptsC2 && ((parProtect == 1) || (parProtect == 20) || (parProtect == 40) || (parProtect == 60) || (parProtect == 80)));

                // exit if device kept on busying or set to Error-state
                if (readAtempts == NumberOfReadAttemptsC2)
                    return new ProtectionStateResult(protectionState, parProtect);

                IResult<byte> statusRes = ParameterCommunication.ReadByte(this.Device, new CodeId(3, 0));
                if (statusRes.HasError)
                    return new ProtectionStateResult(protectionState, statusRes.ErrorObject);
                if (statusRes.ResultObject == 0)
                {
                    if (!GetIsProtected(this.Device, this.ParameterCommunication))
                        protectionState = ProtectionState.None;
                }
                else
                {
                    return new ProtectionStateResult(protectionState, statusRes.ResultObject);
                }
            }

            return new ProtectionStateResult(protectionState);
        }

        /// <summary>
        /// Derives a master PIN from the string at code 204.5 and writes it to 505.1, then writes 1
        /// to 2.28. Unlike the other commands, it does not poll or read status afterwards. For
        /// example, the string "AB12345678" gives the PIN "345678".
        /// </summary>
        public IProtectionStateResult SetMasterPin()
        {
            ProtectionStateResult protectionState = new ProtectionStateResult(ProtectionState.Error);
            IResult<string> serialNumber = ParameterCommunication.ReadString(this.Device, new CodeId(204, 5));
            if (serialNumber.HasError)
                return new ProtectionStateResult(ProtectionState.Error, serialNumber.ErrorObject);

            string masterPin = string.Empty;
            string serialNumberRes = serialNumber.ResultObject.ToString();

            // Strings of six characters or fewer skip all writes and return the Error result
            // created at the start.
            if (serialNumberRes.Length > 6)
            {
                masterPin = serialNumberRes.Substring(serialNumberRes.Length - 6);

                IResult<bool> writeString = ParameterCommunication.WriteString(this.Device, new CodeId(505, 1), masterPin);
                if (writeString.HasError)
                    return new ProtectionStateResult(ProtectionState.Error, writeString.ErrorObject);
                IResult writeByte = ParameterCommunication.WriteByte(this.Device, new CodeId(2, 28), 1);
                if (writeByte.HasError)
                    return new ProtectionStateResult(ProtectionState.Error, writeByte.ErrorObject);
                protectionState = new ProtectionStateResult(ProtectionState.None);
            }

            return protectionState;
        }

        private static bool GetIsProtected(IDevice device, IParameterCommunication parameterCommunication)
        {
            bool isProtected = false;
            // A failed read is treated as unprotected. Otherwise any of the low three bits marks
            // protection: 0x0004 gives true, while 0x0008 alone gives false.
            IResult<ushort> protectionByte = parameterCommunication.ReadUShort(device, new CodeId(507, 1));
            if (protectionByte.HasError)
                return false;

            ushort state = protectionByte.ResultObject;
            if ((state & 0x0001) != 0 || (state & 0x0002) != 0 || (state & 0x0004) != 0)
                isProtected = true;

            return isProtected;
        }

        /// <summary>
        /// Reports support when the device's description lists code 505, which is the code the
        /// password and PIN methods write to.
        /// </summary>
        private static bool GetHasPasswordFunctionality(IDevice device, ILxdDescriptionManager lxdDescriptionManager)
        {
            bool has = false;
            //Read access not possible while device is password protected (Read access only via d-servconfig or XML) => check available codes via LXD-file
            if (lxdDescriptionManager.GetLxd(device).CodeList.GetCode(505) != null)
                has = true;
            return has;
        }

        /// <summary>
        /// Writes the given password as the PIN to 505.1 and triggers 2.28, then polls 2.28 and
        /// reads status 3.0 in the same way as the protection methods. Errors, a poll timeout and a
        /// non-zero status are reported with None and the matching error value.
        /// </summary>
        public IProtectionStateResult ActivateMasterPin(IDevice device, string password)
        {
			ProtectionState protectionState = ProtectionState.None;
			// Writes go to this.Device, not to the device argument.
			IResult<bool> writeString = this.ParameterCommunication.WriteString(this.Device, new CodeId(505, 1), password);
            if (writeString.HasError)
                return new ProtectionStateResult(protectionState, writeString.ErrorObject);
            IResult writeByte = this.ParameterCommunication.WriteByte(this.Device, new CodeId(2, 28), 1);
            if (writeByte.HasError)
                return new ProtectionStateResult(protectionState, writeByte.ErrorObject);

            int readAtempts = 0;
            byte statusResult;
            byte parProtect;

            //read c2.28 respectively until device changed state back from busy (~500ms per read attempt)
            do
            {
                Thread.Sleep(WaitForDeviceToHandlePassword);
                IResult<byte> statusRes = this.ParameterCommunication.ReadByte(this.Device, new CodeId(2, 28));
                if (statusRes.HasError)
                    return new ProtectionStateResult(protectionState, statusRes.ErrorObject);
                parProtect = statusRes.ResultObject;
                readAtempts++;
            } while (readAtempts < NumberOfReadAttemptsC2 && ((parProtect == 1) || (parProtect == 20) || (parProtect == 40) || 
                (parProtect == 60) || (parProtect == 80)));

            // exit if device kept on busying or set to Error-state
            if (readAtempts == NumberOfReadAttemptsC2)
                return new ProtectionStateResult(protectionState, parProtect);

            IResult<byte> statusRes1 = this.ParameterCommunication.ReadByte(this.Device, new CodeId(3, 0));
            if (statusRes1.HasError)
                return new ProtectionStateResult(protectionState, statusRes1.ErrorObject);

            statusResult = statusRes1.ResultObject;
            if (statusResult == 0)
            {
                if (!GetIsProtected(this.Device, this.ParameterCommunication))
                    protectionState = ProtectionState.None;
            }
            else
            {
                return new ProtectionStateResult(protectionState, statusResult);
            }

            return new ProtectionStateResult( protectionState );
        }
        #endregion

    }
}
