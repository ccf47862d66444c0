/*
 * Probes and reads a device's directory listing for file transfer. CheckFileTransferSupport counts
 * a successful GetDirectoryInfos call on the empty root path as proof of support.
 * GetDirectoryInfos turns the asynchronous Begin/End directory request into a blocking call, and
 * it keeps the Windows Forms message loop pumping while it waits.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal static class FileTransferHelper
	{
		internal static bool CheckFileTransferSupport(IOnlineDevice online)
		{
			bool bSupported = false;
			                
            // Only devices that expose IOnlineDevice3 can create a directory service, so any other
            // device reports false.
            IOnlineDevice3 online3 = online as IOnlineDevice3;
            if (online3 != null)
            {
				// Any exception from creating the service or reading the listing, including the
				// timeout exception, is swallowed and leaves the result false.
				try
				{
                    // Try to call GetDirInfo.
                    GetDirectoryInfos(online3.CreateDirFunctionService(), "");
                    bSupported = true;
				}
				catch
				{
				}
			}
			
			return bSupported;
		}

		/// <summary>
		/// GetDirectoryInfos from the CD FileTransfer object.
		/// </summary>
		/// <param name="stRtsPath">The rts path to the directory whoses content should be requested.</param>
		/// <returns>Requested IDirInfo array.</returns>
        internal static IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dfs, string stRtsPath)
		{
			const int TimeoutSeconds = 30;
            IAsyncResult iar = dfs.BeginGetDirectoryInfos(null, null, stRtsPath, true);
            DateTime dateStart = DateTime.Now;
            TimeSpan tsTimeout = new TimeSpan(0, 0, TimeoutSeconds);
            
            // Polls about every 10 ms and pumps UI messages between checks, so the caller's window
            // stays responsive for up to 30 seconds.
            while (!iar.IsCompleted && DateTime.Now - dateStart < tsTimeout)
            {
            	Application.DoEvents();
            	Thread.Sleep(10);
            	// Throws if the clock has moved backwards or if more than 30 s have passed after a
            	// sleep, for example when a poll wakes at 30.01 s.
            	if (DateTime.Now < dateStart || DateTime.Now - dateStart > tsTimeout)
            		throw new OnlineManagerException(Strings.FileTransferError);
            }
			
            return dfs.EndGetDirectoryInfo(iar);
		}

		internal static Encoding GetFileEncoding(IOnlineDevice onlineDevice)
		{
			// The device argument is not consulted, so every device gets Encoding.Default.
			Encoding encodingResult = Encoding.Default;
	        return encodingResult;
		}
	}
}
