/*
 * Resolves a storage by asking each storage provider in turn through one of three lookup forms and
 * returning the first non-null answer; if none answers it falls back to the environment's default
 * storage and throws ArgumentException when that is also null.
 */
using System;
using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.Engine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.UI;

namespace PELTELOR.ElreVia.ObjectManager
{
    [TypeGuid("{E6568FAA-0169-4818-AE02-10D1D92D6FC1}")]
    public class StorageService: IStorageService
    {
        public IStorage GetStorage(IProjectConfiguration configuration)
        {
            return GetStorageFromProviders(provider => provider.GetStorage(configuration));
        }

        public IStorage GetStorage(String profileName, Profile profile)
        {
            return GetStorageFromProviders(provider => provider.GetStorage(profileName, profile));
        }

        public IStorage GetStorage(String streamName)
        {
            return GetStorageFromProviders(provider => provider.GetStorage(streamName));
        }

        /// <summary>
        /// The delegate carries the lookup form, so all three public overloads share this loop and
        /// fallback; provider order decides which storage wins when several could answer.
        /// </summary>
        private IStorage GetStorageFromProviders(Func<IStorageProvider, IStorage> func)
        {
            foreach (var provider in APEnvironment.CreateStorageProviders())
            {
                var storage = func(provider);

                if (storage != null)
                {
                    return storage;
                }
            }

            var storageByDefault = APEnvironment.CreateStorage();

            if (storageByDefault == null)
            {
                throw new ArgumentException("Default filesystem storage could not be found. Did you add Storages.plugin to the profile?");
            }

            return storageByDefault;
        }
    }
}
