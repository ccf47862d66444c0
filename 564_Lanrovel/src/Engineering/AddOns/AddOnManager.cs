namespace Lanrovel.Engineering.AddOns
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The AddOns that callers ask for by name.
    /// </summary>
    public enum AddOns
    {
        LanrovelDevelopment,
        Automotive,
        LoadIdentification
    }

    /// <summary>
    /// Answers whether an AddOn is installed, from the AddOns the prime installer registered (see <see cref="AddOnRegistry"/>).
    /// </summary>
    public static class AddOnManager
    {
        /// <summary>
        /// The registry subkey name (AddOn guid) of each AddOn.
        /// </summary>
        private static readonly Dictionary<AddOns, Guid> AddOnIds = new Dictionary<AddOns, Guid>
        {
            { AddOns.LanrovelDevelopment, new Guid("6B1C2E0A-41D7-4C8F-9E3B-2A5D7F0C9E14") },
            { AddOns.Automotive, new Guid("C3F4A8D2-7E61-4B09-A5C2-8D1E3F6B2A70") },
            { AddOns.LoadIdentification, new Guid("E9A7B5C1-2D34-4F86-B0A9-5C7E1D3F8B26") }
        };

        private static bool initialized;

        public static bool IsInstalled(AddOns addOn)
        {
            if (!initialized)
            {
                AddOnRegistry.Initialize();
                initialized = true;
            }

            return AddOnRegistry.IsInstalled(AddOnIds[addOn]);
        }

        /// <summary>
        /// Answers whether an installed AddOn offers the named function (see <see cref="AddOnRegistry"/>).
        /// </summary>
        public static bool IsFunctionAvailable(string functionName)
        {
            if (!initialized)
            {
                AddOnRegistry.Initialize();
                initialized = true;
            }

            return AddOnRegistry.IsFunctionAvailable(functionName);
        }
    }
}
