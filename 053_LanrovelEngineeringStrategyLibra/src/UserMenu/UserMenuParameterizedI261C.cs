/*
 * Builds a user menu from device object 9756 as described in the device description. ReadUserMenu
 * walks each sub-object of that object in the record or array branch, skipping subindex 0. Each
 * one is read on its own through ConvertParameterValue, and the decoded index ids are collected in
 * order. Each stored 32-bit value holds a target index in its upper 16 bits and a subindex in bits
 * 8 to 15.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.UserMenu
{
    [StrategyComponent]
    public class UserMenuParameterizedI261C : IUserMenu
    {
        /// <summary>
        /// Index of the object whose sub-objects hold the menu entries.
        /// </summary>
        private const int UserMenuParameter = 9756;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager DescriptionManager { get; set; }

        #region Implementation of IUserMenu

        public IDevice Device { get; set; }

        public ReadOnlyCollection<ParameterId> ReadUserMenu()
        {
            List<ParameterId> userMenuParameterIds = new List<ParameterId>();
            var objectList = DescriptionManager.GetLxd(Device).ObjectList;
            // A description without an object list or without object 9756 gives an empty menu.
            if (objectList != null)
            {
                var userMenuParameterObject = objectList.GetObject(UserMenuParameter);
                if (userMenuParameterObject != null)
                {
                    if (userMenuParameterObject.IsRecordObject)
                    {
                        foreach (LXDSingleRecordSubObject subObject in userMenuParameterObject.SubObjectRecord.SubObjects)
                        {
                            // Subindex 0 is not treated as a menu entry.
                            if (subObject.SubIndex != 0)
                            {
                                ParameterId userMenuParameterId = new IndexId(
                                    userMenuParameterObject.Index, subObject.SubIndex);
                                var userMenuParameter = ParameterManager.GetParameter(Device, userMenuParameterId);
                                var entries = ConvertParameterValue(userMenuParameter);
                                if(entries != null)
                                    foreach (var entry in entries)
                                    {
                                        userMenuParameterIds.Add(entry);
                                    }
                            }
                        }
                    }
                    if (userMenuParameterObject.IsArrayObject)
                    {
                        // Handled the same way as the record branch, using array sub-objects.
                        foreach (LXDSingleArraySubObject subObject in userMenuParameterObject.SubObjectArray.SubObjects)
                        {
                            if (subObject.SubIndex != 0)
                            {
                                ParameterId userMenuParameterId = new IndexId(
                                    userMenuParameterObject.Index, subObject.SubIndex);
                                var userMenuParameter = ParameterManager.GetParameter(Device, userMenuParameterId);
                                var entries = ConvertParameterValue(userMenuParameter);
                                if (entries != null)
                                    foreach (var entry in entries)
                                    {
                                        userMenuParameterIds.Add(entry);
                                    }
                            }
                        }
                    }
                }
            }

            return new ReadOnlyCollection<ParameterId>(userMenuParameterIds);
        }

        public bool RefreshUserMenuOnShow
        {
            get { return true; }
        }

        #endregion
        
        #region Protected

        /// <summary>
        /// Returns null for an unresolved parameter, a read error, a missing value or zero.
        /// Otherwise it returns one IndexId.
        /// </summary>
        protected virtual IEnumerable<ParameterId> ConvertParameterValue(IParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // Makes one device read per entry.
            var readResult = ParameterManager.Read(parameter);
            if (readResult.HasError)
            {
                return null;
            }

            if (readResult.ParameterValue == null || readResult.ParameterValue.Value == null)
            {
                return null;
            }

            // A negative or non-numeric value makes ToUInt32 throw, and the exception is not
            // caught before it leaves ReadUserMenu.
            uint parameterValueCode = System.Convert.ToUInt32(readResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            if (parameterValueCode == 0)
            {
                return null;
            }
            // Example: 0x20000100 gives index 0x2000 and subindex 0x01. The lowest 8 bits are
            // ignored.
            int index = System.Convert.ToInt32(parameterValueCode >> 16);
            int subIndex = System.Convert.ToInt32((parameterValueCode & 0x0000FF00) >> 8);
            return new List<ParameterId> { new IndexId(index, subIndex) };
        }

        #endregion
    }
}
