using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
   /// <summary>
   /// Downloads all required TrendStorage files to the device.
   /// </summary>
   internal class TrendStorageDownloaderOffline : TrendStorageDownloaderBase
   {
      /// <summary>
      /// Does not talk to the device, so the device files are never checked.
      /// </summary>
      public TrendStorageDownloaderOffline(string stRootDirectory, bool bSupportsSynchronizedFileTransfer, IDeviceObject5 device)
         : base(stRootDirectory, bSupportsSynchronizedFileTransfer, device)
      {}

      /// <summary>
      /// Function for collecting TrendRecording downloads.
      /// </summary>
      /// <param name="trendRecordingManager">The TrendRecordingManager object, where all TrendRecording
      /// Objects are collected from.</param>
      /// <param name="nProjectHandle">Project handle of project to be downloaded.</param>
      /// <param name="gdAppl">Guid of an application, which supplies a reference to the data locator.</param>
      /// <returns>A list of all TrendRecordingObject TrendStorage files needed to be downloaded.</returns>
      internal override IEnumerable<ITrendStorageDownload> CollectDownloads(TrendRecordingManagerObject trendRecordingManager, int nProjectHandle, Guid gdAppl)
      {
         Debug.Assert(trendRecordingManager != null, "trendRecordingManager != null");

         // Every object gets a full initial download, because there is no device listing to
         // compare against. The sequence is lazy and is evaluated each time it is enumerated.
         return trendRecordingManager.CollectTrendRecordingObjects()
            .Select(tro => new InitialDownload(tro, _iPageSize));
      }
   }
}
