/*
 * Reads device parameter values into datalogger parameter objects, either one at a time or as a
 * batch, and reports each outcome as an ErrorInfo code. The four service properties fetch their
 * managers from SystemManager on first use. ReadParameter resolves the device, finds the code or
 * index definition and reads it through the matching manager. ReadParameters turns each parameter
 * into an item definition, sends them all in one Communication.Read on the device connection,
 * pairs the replies back by item Id, and writes the converted values and a timestamp onto the
 * parameters. Both read methods hold one shared lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Model.Device;
using Lanrovel.Datalogger.Implementations.Adapters;
using IParameter = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
  public class DeviceCommunicationAdapter : Adapter, IDeviceCommunicationAdapter
  {
    #region Private Members

    private ICodeParameterManager codeParameterManager;
    /// <summary>
    /// Fetched lazily: on the first read while the field is null, it runs
    /// SystemManager.InjectServices on this adapter and then asks SystemManager for the service. A
    /// null result leaves the field null, so the lookup repeats on the next read. The setter lets a
    /// caller supply the manager directly and skip the lookup. The other three service properties
    /// follow the same pattern.
    /// </summary>
    public ICodeParameterManager CodeParameterManager
    {
      get
      {
        if (this.codeParameterManager == null)
        {
          SystemManager.InjectServices(this);
          this.codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
        }

        return this.codeParameterManager;
      }
      set
      {
        this.codeParameterManager = value;
      }
    }

    private IIndexParameterManager indexParameterManager;
    public IIndexParameterManager IndexParameterManager
    {
      get
      {
        if (this.indexParameterManager == null)
        {
          SystemManager.InjectServices(this);
          this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        }

        return this.indexParameterManager;
      }
      set
      {
        this.indexParameterManager = value;
      }
    }

    private ICommunication communication;
    public ICommunication Communication
    {
      get
      {
        if (this.communication == null)
        {
          SystemManager.InjectServices(this);
          this.communication = SystemManager.GetService<ICommunication>();
        }

        return this.communication;
      }
      set
      {
        this.communication = value;
      }
    }

    private IConnectionManager connectionManager;
    public IConnectionManager ConnectionManager
    {
      get
      {
        if (this.connectionManager == null)
        {
          SystemManager.InjectServices(this);
          this.connectionManager = SystemManager.GetService<IConnectionManager>();
        }

        return this.connectionManager;
      }
      set
      {
        this.connectionManager = value;
      }
    }


    #endregion

    #region Methods

    /// <summary>
    /// Returns code 12 for a missing device or a null parameter, and 14 for any lookup or read
    /// failure. Otherwise it returns the NoError info, with parameter.Value and parameter.Timestamp
    /// set. Exceptions inside the try are swallowed into code 14.
    /// </summary>
    public ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter)
    {
      lock(this.parameterReadLock)
      {
        ErrorInfo info = ErrorInfo.NoError;
        IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false); 
        if(device == null || device == null)
        {
          info.ErrorCode = 12;
          info.ErrorMessage = Strings.InvalidParameter;
          return info;
        }
        if(parameter == null)
        {
          info.ErrorCode = 12;
          info.ErrorMessage = Strings.InvalidParameter;
          return info;
        }
        try
        {
          ICodeParameter codeParam = null;
          IIndexParameter indexParam = null;
          IParameterResult result = null;
          if(parameter.IsCodeParameter)
          {
            codeParam = this.CodeParameterManager.GetCodeParameter(device, parameter.Code, parameter.SubCode);
            if(codeParam == null)
            {
              info.ErrorCode = 14;
              info.ErrorMessage = Strings.ErrorInReadingParameter;
              return info;
            }
          }
          else
          {
            indexParam = this.IndexParameterManager.GetIndexParameter(device, parameter.Code, parameter.SubCode);
            if(indexParam == null)
            {
              info.ErrorCode = 14;
              info.ErrorMessage = Strings.ErrorInReadingParameter;
              return info;
            }
          }
          // Taken before the device read, so the timestamp marks when the read began, not when the
          // reply arrived.
          DateTime readStartTime = DateTime.Now;
          if(parameter.IsCodeParameter)
          {
            result = this.CodeParameterManager.Read(codeParam);
          }
          else
          {
            result = this.IndexParameterManager.Read(indexParam);
          }
          if(result == null)
          {
            info.ErrorCode = 14;
            info.ErrorMessage = Strings.ErrorInReadingParameter;
            return info;
          }
          if(result.HasError)
          {
            info.ErrorCode = 14;
            info.ErrorMessage = Strings.ErrorInReadingParameter;
            // Only the HasError branch shows a message box, parented to the host tool's form, with
            // the reply's error appended. It is modal and runs while the read lock is held, so
            // other reads on this adapter wait until it is closed.
            MessageBox.Show(Session.GetAdapter<IHostToolAdapter>().ParentForm, string.Format(CultureInfo.InvariantCulture, "{0} : {1}", info.ErrorMessage, result.Error.ToString()), Strings.ReadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return info;
          }
          // A value served from the offline data source, or a missing value, counts as a failed
          // read, so the parameter keeps its previous value and timestamp.
          if(result.DataSource == ParameterValueDataSource.Offline || result.ParameterValue == null || result.ParameterValue.Value == null)
          {
            info.ErrorCode = 14;
            info.ErrorMessage = Strings.ErrorInReadingParameter;
            return info;
          }
          parameter.Value = result.ParameterValue.Value;
          parameter.Timestamp = readStartTime;
        }
        catch
        {
          info.ErrorCode = 14;
          info.ErrorMessage = Strings.ErrorInReadingParameter;
        }
        return info;
      }
    }

    /// <summary>
    /// Pairs an item definition key with a flag that marks it as matched to a reply, so two
    /// definitions sharing an Id are paired with successive replies instead of both taking the
    /// first.
    /// </summary>
    internal class KeyInfo
    {
      public IItemDefinition Key { get; set; }
      public bool Used { get; set; }
    }


    /// <summary>
    /// Shared by ReadParameter and ReadParameters, so single and batch reads on one adapter never
    /// run at the same time.
    /// </summary>
    private object parameterReadLock = new object();

    /// <summary>
    /// Returns one ErrorInfo per input parameter: 12 when the device or the list is missing, 14 for
    /// lookup or reply failures, 13 for every queued parameter when the read returns no reply list,
    /// and 18 when a created value has no Parameter. Any exception inside the try marks all entries
    /// 14, including ones already read.
    /// </summary>
    public Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, System.Collections.ObjectModel.ReadOnlyCollection<IParameter> parameters)
    {

      Dictionary<IItemDefinition, IParameter> keyValueMapping = new Dictionary<IItemDefinition, IParameter>();
      List<IItemDefinition> itemDefinitions = new List<IItemDefinition>();
      lock(this.parameterReadLock)
      {
        Dictionary<IParameter, ErrorInfo> result = new Dictionary<IParameter, ErrorInfo>();

        IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false); 
        // A parameter equal to an earlier one makes Dictionary.Add throw here, outside the try, so
        // the exception reaches the caller. With a null list the dictionary stays empty and an
        // empty result is returned.
        if(parameters != null)
        foreach(IParameter param in parameters)
        result.Add(param, ErrorInfo.NoError);
        if(device == null || device == null)
        {
          foreach(ErrorInfo info in result.Values)
          {
            info.ErrorCode = 12;
            info.ErrorMessage = Strings.InvalidParameter;
          }
          return result;
        }
        if(parameters == null)
        {
          foreach(ErrorInfo info in result.Values)
          {;
            info.ErrorCode = 12;
            info.ErrorMessage = Strings.InvalidParameter;
          }
          return result;
        }
        try
        {
          var connection = ConnectionManager.GetConnection(device);

          // Holds only the parameters that reached the read request. Each starts false and is set
          // true once a value is written, and the final pass turns the entries still false into
          // code 14.
          Dictionary<IParameter, bool> readResult = new Dictionary<IParameter, bool>();
          foreach(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter param in parameters)
          {
            result[param].DeviceName = Utility.GetDeviceFullName(device);
            if(param.IsCodeParameter)
            {
              ICodeParameter codeParam = this.CodeParameterManager.GetCodeParameter(device, param.Code, param.SubCode);
              if(codeParam == null)
              {
                result[param].ErrorCode = 14;
                result[param].ErrorMessage = Strings.ErrorInReadingParameter;
                continue;
              }
              // The created item definition serves both as the read request entry and as the key
              // back to its parameter in keyValueMapping.
              var itemCreationRequestResult = this.Communication.CreateItemDefinitionByCode(connection, codeParam.Code, codeParam.SubCode, codeParam.ItemDataType, 0);
              keyValueMapping.Add(itemCreationRequestResult.ResultObject, param);
              itemDefinitions.Add(itemCreationRequestResult.ResultObject);
              readResult[param] = false;
            }
            else
            {
              IIndexParameter indexParam = this.IndexParameterManager.GetIndexParameter(device, param.Code, param.SubCode);
              if(indexParam == null)
              {
                result[param].ErrorCode = 14;
                result[param].ErrorMessage = Strings.ErrorInReadingParameter;
                continue;
              }
              var itemCreationRequestResult = Communication.CreateItemDefinitionByIndex(connection, indexParam.Index, indexParam.SubIndex, indexParam.ItemDataType, 0);
              keyValueMapping.Add(itemCreationRequestResult.ResultObject, param);
              itemDefinitions.Add(itemCreationRequestResult.ResultObject);
              readResult[param] = false;
            }
            result[param] = ErrorInfo.NoError;
          }
          var itemsToRead = itemDefinitions;
          // All queued items go out in a single read on the connection's channel.
          var communicationResult = Communication.Read(connection.Channel, itemsToRead);


          List<IParameterValue> parameterValues = new List<IParameterValue>();
          List<IParameter> listOfParameterOfTheValues = new List<IParameter>();
          if(null != communicationResult)
          {
            var itemDefinitionGuidMapTemp = keyValueMapping.Keys.Select(x => new KeyInfo() { Key = x, Used = false }).ToList();
            foreach(var result1 in communicationResult)
            {
              // Replies are paired with definitions by Id, taking the first one not yet used. A
              // reply whose Id matches no unused definition is ignored, so its parameter stays
              // unmarked and later gets 14.
              var paramForResult = itemDefinitionGuidMapTemp.Where(x => x.Key.Id == result1.ContextObject.Id).ToList().Where(x => !x.Used).FirstOrDefault();
              IParameter p = null;
              if(paramForResult?.Key != null)
              {
                p = keyValueMapping[paramForResult.Key];
                paramForResult.Used = true;
              }

              if(p != null)
              {
                
                if(result1.HasError)
                {
                  result[p].ErrorCode = 14;
                  result[p].ErrorMessage = Strings.ErrorInReadingParameter;
                }
                else
                {
                  IParameterValue value;
                  if(p.IsCodeParameter)
                  {
                    var codeParam = CodeParameterManager.GetCodeParameter(device, p.Code, p.SubCode);
                    if(codeParam != null)
                    {
                      // The raw reply object is converted to the parameter's value type using the
                      // invariant culture. A failed conversion throws to the catch, which marks
                      // every entry 14.
                      object v = Convert.ChangeType(result1.ResultObject, codeParam.ValueDataType, CultureInfo.InvariantCulture);
                      value = CodeParameterManager.CreateParameterValue(codeParam, null, v);
                      // parameterValues and listOfParameterOfTheValues are filled in pairs, so
                      // equal indexes refer to the same read.
                      parameterValues.Add(value);
                      listOfParameterOfTheValues.Add(p);
                    }
                  }
                  else
                  {
                    IIndexParameter indexParam = this.IndexParameterManager.GetIndexParameter(device, p.Code, p.SubCode);
                    if(indexParam != null)
                    {
                      object v = Convert.ChangeType(result1.ResultObject, indexParam.ValueDataType, CultureInfo.InvariantCulture);
                      value = indexParameterManager.CreateParameterValue(indexParam, null, v);
                      parameterValues.Add(value);
                      listOfParameterOfTheValues.Add(p);
                    }
                  }
                }
              }
            }
          }
          else
          {
            // When there is no reply list at all, each queued parameter gets 13. The final 14 pass
            // is skipped, because it runs only when a list was received.
            foreach(var keyValuePair in keyValueMapping)
            {
              result[keyValuePair.Value].ErrorCode = 13;
              result[keyValuePair.Value].ErrorMessage = Strings.ErrorInReadingParameter;
            }
          }
          // Taken after the replies were processed, so every parameter updated in this batch gets
          // the same timestamp.
          DateTime readStartTime = DateTime.Now;

          if(parameterValues.Count > 0)
          {
            var paramsToUpdateValues = readResult.Keys.ToList();
            int ctr = 0;

            foreach(IParameterValue value in parameterValues)
            {
              IParameter paramToUpdate = listOfParameterOfTheValues[ctr++];
              if(value.Parameter == null)
              {
                // A value object without a Parameter gets 18, and the parameter keeps its old
                // value and timestamp.
                result[paramToUpdate].ErrorCode = 18;
                result[paramToUpdate].ErrorMessage = Strings.ErrorInReadingParameter;
                continue;
              }
              paramToUpdate.Value = value.Value;
              paramToUpdate.Timestamp = readStartTime;
              // Marks every queued parameter with the same Code and SubCode as read, not only the
              // one just updated. Example: with queued A and B both at Code 5, SubCode 1, a value
              // for A sets readResult true for both, so the final pass does not give B code 14
              // even when no value of its own was written.
              foreach(var paramDetail in paramsToUpdateValues.Select((x, index) => new { item = x, index = index }).Where(x => x.item.Code == paramToUpdate.Code && x.item.SubCode == paramToUpdate.SubCode).ToList())
              {
                IParameter paramReadValue = paramsToUpdateValues[paramDetail.index];
                if(readResult[paramReadValue] == false)
                {
                  readResult[paramReadValue] = true;
                }
              }
            }
          }
          // Queued parameters still unmarked get 14 once a reply list has been received.
          if(null != communicationResult)
          {
            foreach(IParameter p in readResult.Keys)
            {
              if(readResult[p] == false)
              {
                result[p].ErrorCode = 14;
                result[p].ErrorMessage = Strings.ErrorInReadingParameter;
              }
            }
          }
        }
        catch
        {
          foreach(ErrorInfo info in result.Values)
          {
            info.ErrorCode = 14;
            info.ErrorMessage = Strings.ErrorInReadingParameter;
          }
        }
        return result;
      }
    }

    public void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, System.Collections.ObjectModel.ReadOnlyCollection<IParameter> parameters)
    {

    }

    #endregion
  }
}
