/*
 * Builds a user menu from the values stored in parameter code 517. ReadUserMenu looks the code up
 * in the device description. If it is an array code, every subcode is read in one
 * ParameterManager.Read call. EvaluateResult then turns each stored value into zero or more
 * parameter ids. The base class decodes a code and subcode packed into one decimal value, while
 * the NoSubcode subclass treats the value as a bare code and expands it to all of its described
 * subcodes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.UserMenu
{
    [StrategyComponent]
    public class UserMenuParameterizedC517 : IUserMenu
    {
        /// <summary>
        /// The code whose subcodes hold the menu entries.
        /// </summary>
        private const int UserMenuParameter = 517;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager DescriptionManager { get; set; }

        #region Implementation of IUserMenu

        public IDevice Device { get; set; }

        public ReadOnlyCollection<ParameterId> ReadUserMenu()
        {
            List<ParameterId> userMenuParameterIds = new List<ParameterId>();
            // DescriptionManager, ParameterManager and Device must be set. If code 517 is missing
            // or is not an array code, the menu is empty.
            var userMenuParameterCode = DescriptionManager.GetLxd(Device).CodeList.GetCode(UserMenuParameter);
            if (userMenuParameterCode != null && userMenuParameterCode.IsArrayCode)
            {
                List<IParameter> userMenuParameters = new List<IParameter>();
                foreach (var arrayElement in userMenuParameterCode.SubCodeArray.SubCodes)
                {
                    ParameterId userMenuParameterId = new CodeId(userMenuParameterCode.Number, arrayElement.Number);
                    var userMenuParameter = ParameterManager.GetParameter(Device, userMenuParameterId);
                    // Subcodes that ParameterManager cannot resolve are left out of the read.
                    if (userMenuParameter != null)
                    {
                        userMenuParameters.Add(userMenuParameter);
                    }
                }

                // All entries are read in one call, and the results are evaluated in the order
                // they are returned.
                var userMenuParameterResults = ParameterManager.Read(userMenuParameters);
                foreach (var userMenuParameterResult in userMenuParameterResults)
                {
                    IEnumerable<ParameterId> parameterIds = EvaluateResult(userMenuParameterResult);
                    if (parameterIds != null)
                    {
                        foreach (var parameterId in parameterIds)
                        {
                            // Null result lists and null ids are skipped, so read errors and zero
                            // values leave no entry in the menu.
                            if (parameterId != null)
                            {
                                userMenuParameterIds.Add(parameterId);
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
        /// Override point. It returns null for a read error or a zero value, and ReadUserMenu skips
        /// such results.
        /// </summary>
        protected virtual IEnumerable<ParameterId> EvaluateResult(IParameterResult readResult)
        {
            if (readResult.HasError)
            {
                return null;
            }

            // The value packs code and subcode as a decimal number: the integer part is the code,
            // and the fraction times 1000 is the subcode. For example, 20.003 gives code 20 and
            // subcode 3. Convert.ToInt64 rounds the value times 1000 to nearest, which absorbs
            // float error such as 20002.9999 becoming 20003.
            double parameterValueCode = System.Convert.ToDouble(readResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            if (parameterValueCode == 0)
            {
                return null;
            }

            long packed = System.Convert.ToInt64(parameterValueCode * 1000);
            // A negative value gives a negative code and subcode, because C# integer division and
            // remainder keep the sign.
            int number = (int)(packed / 1000);
            int index = (int)(packed % 1000);
            return new List<ParameterId>{new CodeId(number, index)};
        }

        #endregion
    }

    /// <summary>
    /// Variant in which each stored value is a bare code number.
    /// </summary>
    [StrategyComponent]
    public class UserMenuParameterizedC517NoSubcode : UserMenuParameterizedC517
    {
        #region Protected

        protected override IEnumerable<ParameterId> EvaluateResult(IParameterResult readResult)
        {
            if (readResult.HasError)
            {
                return null;
            }

            //Code CCCC
            int value = System.Convert.ToInt32(readResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            // A zero value yields no ids.
            if (value == 0)
            {
                return null;
            }

            // A value with no entry in the device description yields null.
            var code = DescriptionManager.GetLxd(Device).CodeList.GetCode(value);
            if (code == null)
            {
                return null;
            }

            List<ParameterId> parameterIds = new List<ParameterId>();
            // A simple code gives one id with subcode 0, and record and array codes give one id
            // per described subcode. For example, code 30 with subcodes 1 and 2 gives 30/1 and
            // 30/2. A code of none of these kinds gives an empty list.
            if (code.IsSimpleCode)
            {
                parameterIds.Add(new CodeId(value, 0));
            }
            else if (code.IsRecordCode)
            {
                foreach (var subCode in code.SubCodeRecord.SubCodes)
                {
                    parameterIds.Add(new CodeId(value, subCode.Number));
                }
            }
            else if (code.IsArrayCode)
            {
                foreach (var subCode in code.SubCodeArray.SubCodes)
                {
                    parameterIds.Add(new CodeId(value, subCode.Number));
                }
            }

            return parameterIds;
        }

        #endregion
    }
}
