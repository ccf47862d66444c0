namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security
{
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Engineering.Security.Contracts.Model;
  using Lanrovel.Engineering.Security.Contracts.Strategies;
  using Lanrovel.Engineering.DeviceI500.Strategies.Properties;
  using Lanrovel.Model.Device;
  using System;
  using System.Collections.Generic;
  using System.Globalization;

  /// <summary>
  /// This Strategy is used to get, assign, and modify user-roles for a device
  /// </summary>
  /// <seealso cref="Lanrovel.Engineering.Security.Contracts.Strategies.IUserManagementStrategy" />
  /// <seealso cref="Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy" />
  [StrategyComponent]
  public class UserManagementStrategyI5xx : IUserManagementStrategy
  {
    #region Properties

    /// <summary>
    /// Returns the device, as provided by the Function-Context
    /// </summary>
    /// <value>
    /// The device
    /// </value>
    private IDevice Device => Context as IDevice;
    #endregion

    /// <summary>
    /// The security command parameter identifier
    /// </summary>
    private readonly ParameterId securityCommandParameterId = new IndexId(22789, 1); //0x5905:01

    /// <summary>
    /// List of user groups
    /// </summary>
    private readonly List<UserGroup> userGroups = new List<UserGroup>() { new UserGroup("Admin") };

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="UserManagementStrategyI5xx"/> class.
    /// </summary>
    public UserManagementStrategyI5xx()
    {
      SystemManager.InjectServices(this);
    }

    /// <summary>
    /// Gets or sets the parameter manager.
    /// </summary>
    /// <value>
    /// The parameter manager.
    /// </value>
    [Microsoft.Practices.Unity.Dependency]
    public IParameterManager ParameterManager { get; set; }

    /// <summary>
    /// Reads the users.
    /// </summary>
    /// <returns>Result containing users.</returns>
    public IResult<IEnumerable<User>> ReadUsers()
    {
      var list = new List<User>();
      // The reply to each query is read back from the same command parameter that carried the
      // query.
      var parameter = ParameterManager.GetParameter(Device, securityCommandParameterId);

      var command = "?" + '\t'; // get active user

      var manager = new UserManagementCommand(Device);
      if (manager.Execute(command).Success)
      {
        var commandResult = ParameterManager.Read(parameter);
        if (!commandResult.HasError)
        {
          var strings = commandResult.ParameterValue.Value.ToString().Split('\t');
          // The reply is expected as name, tab, group; a reply without a tab makes strings[1]
          // throw an IndexOutOfRangeException.
          list.Add(new User(strings[0])
          {
            UserGroup = new UserGroup(strings[1])
          });

        }
      }

      command = ">" + '\t'; //get next user
      string result = null;

      // Each ">" command advances the device to the next user; the loop stops at the first empty
      // reply, and also when a command or read fails, since result stays null then.
      do
      {
        result = null;
        if (manager.Execute(command).Success)
        {
          var commandResult = ParameterManager.Read(parameter);
          if (!commandResult.HasError)
          {
            result = commandResult.ParameterValue.Value.ToString();
            if (!string.IsNullOrEmpty(result))
            {
              var strings = result.Split('\t');
              list.Add(new User(strings[0])
              {
                UserGroup = new UserGroup(strings[1])
              });
            }
          }
        }

      } while (!string.IsNullOrEmpty(result));

      return new Result<IEnumerable<User>>(list);
    }

    /// <summary>
    /// Reads the user groups.
    /// </summary>
    /// <returns> Result containing user groups.</returns>
    public IResult<IEnumerable<UserGroup>> ReadUserGroups()
    {
      // Only the fixed "Admin" group is returned; the device is not asked.
      return new Result<IEnumerable<UserGroup>>(userGroups);
    }

    /// <summary>
    /// Adds a new user.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="userGroup">The user group.</param>
    /// <param name="password">The password.</param>
    /// <returns>True, on success</returns>
    public IResult AddUser(string userName, string userGroup, string password)
    {
      // Fields are tab-separated and in the order name, password, group; a tab inside any argument
      // would shift the fields the device receives.
      var command = "+" + '\t' + userName + '\t' + password + '\t' + userGroup;
      var manager = new UserManagementCommand(Device);

      var result = manager.Execute(command);

      if (result.Success)
      {
        // The command can finish without error yet report a different status, so only 16 (user
        // created) counts as success here.
        if (result.Status == 16) // User created see Resources.USERADMIN_HELP_DEVICE_SECURITY_15_3_5_1
        {
          return new Result();
        }
        else
        {
          return new Result(result.StatusText);
        }
      }

      return new Result(result.Error);
    }

    /// <summary>
    /// Deletes the user.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="userGroup">The user group.</param>
    /// <returns>True on success.</returns>
    public IResult DeleteUser(string userName, string userGroup)
    {
      var command = "-" + '\t' + userName;
      var manager = new UserManagementCommand(Device);

      var result = manager.Execute(command);
      if (result.Success)
      {
        // Only status 24 (user deleted) counts as success; userGroup is not part of the command.
        if (result.Status == 24) // User deleted see Resources.USERADMIN_HELP_DEVICE_SECURITY_15_3_5_1
        {
          return new Result();
        }
        else
        {
          return new Result(result.StatusText);
        }
      }

      return new Result(result.Error);
    }

    /// <summary>
    /// Changes the password.
    /// </summary>
    /// <param name="currentUserName">Current name of the user.</param>
    /// <param name="newPassword">The new password.</param>
    /// <param name="oldPassword">The old password.</param>
    /// <returns>
    /// A generic result object. Whether this result was successful or not can be read
    /// in the HasError field.
    /// </returns>
    public IResult ChangePassword(string currentUserName, string newPassword, string oldPassword)
    {
      // All three values are required because the device command carries user name, old password
      // and new password in fixed positions.
      if (string.IsNullOrEmpty(currentUserName) || string.IsNullOrEmpty(newPassword) || string.IsNullOrEmpty(oldPassword))
      {
        return new Result(Resources.InvalidInput);
      }

      var command = "C" + '\t' + currentUserName + '\t' + oldPassword + '\t' + newPassword;

      // Only status 1 is waited out here, so a bus-error status 2 returns at once instead of
      // polling until the timeout.
      var manager = new UserManagementCommand(Device) { InProcessValues = new byte[1] { 1 } };
      var result = manager.Execute(command);

      if (result.Success)
      {
        // Only status 32 (password changed) counts as success.
        if (result.Status == 32) //Password changed see Resources.USERADMIN_HELP_DEVICE_SECURITY_15_3_5_1
        {
          return new Result();
        }
        else
        {
          return new Result(result.StatusText);
        }
      }

      return new Result(result.Error);
    }

    /// <summary>
    /// Reads the password policy.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>
    /// Result containing <see cref="T:Lanrovel.Engineering.Security.Contracts.Model.PasswordPolicy" />.
    /// </returns>
    public IResult<PasswordPolicy> ReadPasswordPolicy(IDevice device)
    {
      var allowedSpecialCharacters = "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~ ";

      // These defaults are returned when the device reply is missing or does not match the
      // expected layout.
      var policy = new PasswordPolicy()
      {
        MinimalNumberOfCharacters = 8,
        MinimalNumbersOfUppercaseCharacters = 1,
        MinimalNumbersOfLowercaseCharacters = 1,
        MinimalNumbersOfDigits = 1,
        MinimalNumbersOfSpecialCharacters = 0,
        ListOfSpecialCharacters = allowedSpecialCharacters.ToCharArray(),
        AllowUserName = true
      };

      var command = "p" + '\t';

      var manager = new UserManagementCommand(Device) { InProcessValues = new byte[1] { 1 } };
      var result = manager.Execute(command);

      if (result.Success)
      {
        var parameter = ParameterManager.GetParameter(Device, securityCommandParameterId);
        var commandResult = ParameterManager.Read(parameter);

        if (!commandResult.HasError)
        {
          var policyValues = commandResult.ParameterValue.Value.ToString().Split('\t');

          // The reply must start with "P" and hold at least nine tab-separated fields; any shorter
          // or different reply keeps the defaults.
          if (policyValues.Length < 9 || policyValues[0] != "P")
          {
            return new Result<PasswordPolicy>(policy);
          }

          if (int.TryParse(policyValues[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int minimumNumberOfCharacters))
          {
            policy.MinimalNumberOfCharacters = minimumNumberOfCharacters;
          }

          if (TryReadPolicyParameter(policyValues[2], "L", out int numberOfLowerCaseChars))
          {
            policy.MinimalNumbersOfLowercaseCharacters = numberOfLowerCaseChars;
          }

          if (TryReadPolicyParameter(policyValues[3], "U", out int numberOfUpperCaseChars))
          {
            policy.MinimalNumbersOfUppercaseCharacters = numberOfUpperCaseChars;
          }

          if (TryReadPolicyParameter(policyValues[4], "O", out int numberUniqueChars))
          {
            policy.NumberOfUniqueCharacters = numberUniqueChars;
          }

          if (TryReadPolicyParameter(policyValues[5], "N", out int numberOfDigits))
          {
            policy.MinimalNumbersOfDigits = numberOfDigits;
          }

          if (TryReadPolicyParameter(policyValues[6], "S", out int minimumNumberOfSpecialChars))
          {
            policy.MinimalNumbersOfSpecialCharacters = minimumNumberOfSpecialChars;
          }

          // The special-character list is the rest of the field after "s"; an empty rest would
          // leave no allowed special characters.
          if (policyValues[7].StartsWith("s"))
          {
            policy.ListOfSpecialCharacters = policyValues[7].Substring(1);
          }

          if (TryReadPolicyParameter(policyValues[8], "X", out int isUserNeeded))
          {
            // A nonzero X value forbids the user name in the password; 0 allows it.
            policy.AllowUserName = isUserNeeded == 0;
          }

          return new Result<PasswordPolicy>(policy);
        }
        else
        {
          // The command succeeded but reading its reply failed, yet the error text passed on is
          // the command's status text rather than the read error.
          return new Result<PasswordPolicy>(null, result.StatusText);
        }
      }

      return new Result<PasswordPolicy>(null, result.Error);
    }

    /// <summary>
    /// Attempts an operation to read a specific value from a string.
    /// </summary>
    /// <param name="value">the string to read a specific value from</param>
    /// <param name="prefix">a prefix the value has to start with</param>
    /// <param name="result">the result of read operation</param>
    /// <returns>true on success, false otherwise (also result=0)</returns>
    private bool TryReadPolicyParameter(string value, string prefix, out int result)
    {
      // The prefix is matched case-sensitively with the current culture, and the rest must be a
      // plain integer; "L2" gives 2, "L" or "l2" give false.
      if (value.StartsWith(prefix) && int.TryParse(value.Substring(prefix.Length), NumberStyles.Integer,
        CultureInfo.InvariantCulture, out var number))
      {
        result = number;
        return true;
      }
      result = 0;
      return false;
    }

    /// <summary>
    /// Writes the password policy.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="passwordPolicy">The password policy.</param>
    /// <returns>
    /// A generic result object. Whether this result was successful or not can be read
    /// in the HasError field.
    /// </returns>
    public IResult WritePasswordPolicy(IDevice device, PasswordPolicy passwordPolicy)
    {
      // The policy is never sent to the device; success is always reported.
      return new Result();
    }

    /// <summary>
    /// Determines whether this object is enabled and/or visible, based on the security version of the device it is related to.
    /// This security version is also known as the user-role-version.
    /// </summary>
    /// <param name="securityVersion">The security version.</param>
    /// <returns>
    ///   <c>true</c> if this instance is enabled for the specified security version; otherwise, <c>false</c>.
    /// </returns>
    public bool IsEnabled(Version securityVersion)
    {
      return true;
    }

    /// <summary>
    /// Changes the user group.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="currentUserGroup">The current user group.</param>
    /// <param name="newUserGroup">The new user group.</param>
    /// <returns>True, on success</returns>
    public IResult ChangeUserGroup(string userName, string currentUserGroup, string newUserGroup)
    {
      if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(newUserGroup))
      {
        return new Result(Resources.InvalidInput);
      }

      var command = "*" + '\t' + userName + '\t' + newUserGroup;
      // Only status 1 is treated as in progress, so status 2 ends polling at once.
      var manager = new UserManagementCommand(Device) { InProcessValues = new byte[1] { 1 } };

      var result = manager.Execute(command);

      if (result.Success)
      {
        // Only status 40 (user group changed) counts as success; currentUserGroup is not sent.
        if (result.Status == 40) // Changed user group see Resources.USERADMIN_HELP_DEVICE_SECURITY_15_3_5_1
        {
          return new Result();
        }
        else
        {
          return new Result(result.StatusText);
        }
      }

      return new Result(result.Error);
    }
    #endregion

    #region IFunctionStrategy

    /// <summary>
    /// HMI-specific context of the function
    /// </summary>
    /// <value>
    /// The context.
    /// </value>
    public object Context { get; set; }
    #endregion
  }

}
