namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.DeviceObject;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Provides the lazy library loader
    /// </summary>
    public class LazyLibraryLoader
    {
        /// <summary>
        /// Creates the lazy library loader
        /// </summary>
        public LazyLibraryLoader()
        {
        }

        /// <summary>
        /// called if parse context for library projects has been applied
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args"> event arguments</param>
        public void OnSetLibraryPreCompileContextCompletionPostProcess(object sender, SetLibraryPreCompileContextCompletionPostProcessEventArgs args)
        {
            if (args == null)
                return;
            try
            {
                // The Handled call in finally still runs on this early return.
                if (args.ExitImmediately())
                    return;

                var callerData = args.CallerData as SetLibraryPreCompileContextCompletionData;
                if (callerData?.Project == null || callerData.Project.Handle < 0)
                {
                    // A closed or missing project finishes post-processing without loading
                    // anything.
                    args.PostProcessDone();
                    return;
                }

                TriggerNextOrFinish(args, callerData);
            }
            finally
            {
                // Called on every path past the null check, including exceptions.
                args.Handled();
            }

        }

        private static void TriggerNextOrFinish(SetLibraryPreCompileContextCompletionPostProcessEventArgs args, SetLibraryPreCompileContextCompletionData callerData)
        {
            // load one object by one, but run as long as there is no object to ensure that large libraries with only small changes will be faster
            // remove O(n^2) behavior for large libraries
            do
            {
                if (callerData.HasNextPendingObjectGuid)
                {
                    TriggerNext(callerData);
                }

                // The library managers are refreshed only once, on the last event and after all
                // pending objects are loaded.
                if (args.Last && !callerData.HasNextPendingObjectGuid)
                {
                    LanguageModelProvider.UpdateLanguageModelOfAllLibraryManagers(false);
                }

            } while (callerData.HasNextPendingObjectGuid);

            args.PostProcessDone();
        }

        private static void TriggerNext(SetLibraryPreCompileContextCompletionData callerData)
        {
            Guid objectGuid = callerData.GetNextPendingObjectGuid();
            // Objects deleted since they were collected are skipped.
            if (!APEnvironment.ObjectMgr.ExistsObject(callerData.Project.Handle, objectGuid))
            {
                return;
            }

            try
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(callerData.Project.Handle, objectGuid);
                Debug.Assert(metaObject != null);
                if (metaObject.Object is ILanguageModelProvider)
                {
                    if (metaObject.Object is ILanguageModelProvider lmProv)
                    {
                        // Passes last as false for each object; the closing refresh is done in
                        // TriggerNextOrFinish.
                        APEnvironment.LanguageModelMgr.PutLanguageModel(lmProv, false);
                    }
                }
            }
            catch
            {
                // ignore this event - we have no fallback behavior
            }
        }

        /// <summary>
        /// called if available system instances are loaded
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Registered only after all system instances exist; calling this again would add a
            // duplicate handler.
            APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextCompletionPostProcess += OnSetLibraryPreCompileContextCompletionPostProcess;
        }
    }
}
