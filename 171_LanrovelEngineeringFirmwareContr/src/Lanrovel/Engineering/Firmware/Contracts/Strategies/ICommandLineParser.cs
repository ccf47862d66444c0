using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Firmware.Contracts.Strategies
{
    /// <summary>
    /// Strategy to get command line arguments for all kind of firmware downloads
    /// </summary>
    [Strategy]
    public interface ICommandLineParser
    {
        /// <summary>
        /// Serial, ethernet, canopen, dp, dino, ead.
        /// </summary>
        string CommunicationType { get; }

        /// <summary>
        /// Can be lfw file or a 8400 folder or an external file
        /// </summary>
        string LfwFile { get; }

        /// <summary>
        /// Com interface number (COM123) or IP Address for ethernet or (Bus address:Device address) for customer protocol...
        /// </summary>
        string CommunicationDefine { get; }

        /// <summary>
        /// For standard 2 integer values will be used for serial and ethernet communication: bootstrap baudrate and transfer baud rate
        /// </summary>
        int BaudRateBootstrap { get; }

        /// <summary>
        /// Transfer baud rate, used after bootstrap.
        /// </summary>
        int BaudRateTransfer { get; }

        /// <summary>
        /// Settable because FTP values can be encoded and filled in on a parser rerun.
        /// </summary>
        string FtpUser { get; set; }

        string FtpPassword { get; set; }

        /// <summary>
        /// Path of the log file, if given.
        /// </summary>
        string LogFile { get; }

        /// <summary>
        /// Optional file for additional information describing content, should have xml format:
        /// ..\..\TestData\\3.0\ResultDownload..xml
        /// </summary>
        string ResultFile { get; }


        /// <summary>
        /// Additional Integer information
        /// </summary>
        ReadOnlyCollection<int> AdditionalIntData { get;}

        /// <summary>
        /// Additional string information
        /// </summary>
        ReadOnlyCollection<string> AdditionalStringData { get;}

        /// <summary>
        /// Guess, check and parse arguments and decide what package type it is
        /// Guesses
        /// * comm type (com, eth, dino, dp, ead, canopen); Default: com, if no fourth parameter is given; must match valid item type
        /// </summary>
        /// <param name="args"></param>
        /// <returns>Needed number of arguments, default is zero</returns>
        int RunValidation(string[] args);

        /// <summary>
        /// User inputs can make a rerun of the command line parser necessary (like the FTP commands are encoded), 
        /// so define another rerun function disregarding already available values that are considered valid
        /// </summary>
        IDictionary<string, bool> NonDefaultArguments { get; }
        /// <summary>
        /// Additional reset timeout (e.g. microSD)
        /// </summary>
        int ResetTimeout { get; }

        /// <summary>
        /// Additional security credentials (username, password)
        /// </summary>
        Credentials Credentials { get; }
    }
}
