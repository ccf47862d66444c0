using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
   /// <summary>
   /// Implements the INetxIOMappping interface to provide ELREVIA NetX versions
   /// </summary>
   [TypeGuid("{CE3BCD7D-D9A1-4FE8-A45D-94CFD04D5516}")]
   [SystemInterface("PELTELOR.ElreVia.DeviceEditorNetX.NetxIOMappping")]
   class NetxInstances : INetxIOMappping, ISystemInstanceRequiresInitialization
   {
      /// <summary>
      /// Filled in OnAllSystemInstancesAvailable. IOMapping reads DeviceGuids from it, so it must
      /// not be used before initialization.
      /// </summary>
      IDeviceManagerBuffer masterGuids;
      #region ISystemInstanceRequiresInitialization Members

      public void OnAllSystemInstancesAvailable() 
      {
         //get the device objects from copomponent description
         this.masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(CheckIsNetx));
      }
      /// <summary>
      /// Gets or sets device objects which are NetX objects         
      /// </summary>
      public IDeviceManagerBuffer MasterGuids
      {
         get
         {
            return masterGuids;
         }
         set
         {
            this.masterGuids = value;
         }
      }

      #endregion

      /// <summary>
      /// Gets if the object is a NetX object
      /// </summary>
      /// <param name="deviceInfo">device information</param>
      /// <returns>true if the object is a NetX object, otherwise false</returns>
      private bool CheckIsNetx(IDeviceManagerInfo deviceInfo)
      {
         if (deviceInfo.IsDevice)
         {
            foreach (IConnector od in (deviceInfo.Object as IDeviceObject).Connectors)
            {

               // The device counts as soon as any one connector supports the optimisation.
               if (CheckNetXOptimisation(od))
                  return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Checks if the optimisation for the netX external memory can be used. 
      /// Therefore there must exist a parameter to select the Netx optimisation, the
      /// specified ram area and the ram area may no be empty.
      /// </summary>
      /// <param name="con">The connector to test</param>
      /// <returns>true if the connecotor is suitable for the optimisation, otherwise false.</returns>
      private bool CheckNetXOptimisation(IConnector con)
      {
         if (con != null)
         {
            IParameterSet parameterSet = con.HostParameterSet;
            if (parameterSet.Contains(1879048192L) &&
                                    parameterSet.Contains(1879048194L) &&
                                    parameterSet.Contains(1879048195L) &&
                                    parameterSet.Contains(1879048197L))
            {
               bool bEnabled;
               bool.TryParse((con.HostParameterSet.GetParameter(1879048192L) as IDataElement).Value, out bEnabled);
               if (bEnabled)
               {
                  IParameter paraArea = parameterSet.GetParameter(1879048197L);
                  if (!string.IsNullOrEmpty((paraArea as IDataElement).Value))
                  {
                     uint nSize = 0;
                     // An area that does not parse, or is zero, rejects the connector even though
                     // the flag is enabled.
                     return TryParseNumeric<uint>((paraArea as IDataElement).Value, out nSize) && nSize != 0;
                  }
               }
               return false;
            }
         }

         return false;
      }

      
      /// <summary>
      /// Parses an IEC integer literal through the language model converter and converts it to T.
      /// Any failure, including overflow in ToType, gives false and default(T).
      /// </summary>
      public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
      {
         try
         {
            object objValue = null;
            TypeClass typeClass;
            APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stIEC, out objValue, out typeClass);

            var convertible = objValue as IConvertible;
            if (convertible != null)
            {
               numericValue = (T)convertible.ToType(typeof(T), null);
               return true;
            }
            else
            {
               numericValue = default(T);
               return false;
            }
         }
         catch (Exception)
         {
            numericValue = default(T);
            return false;
         }
      }
   }
}
