namespace Lanrovel.Engineering.EasyLicense.Implementations;

using System;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Implementations.Model;

/// <summary>
///     This class reads and stores the complete test license data including the remaining test days.
/// </summary>
internal class TestLicenseProvider
{
    #region Fields

    private readonly ILicenseStore licenseStore;
    private readonly ITracing tracing;

    private ITestLicense? testLicense;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public TestLicenseProvider(ILicenseStore licenseStore)
    {
        this.tracing = SystemManager.GetTracing(this);

        this.licenseStore = licenseStore;
    }
    #endregion

    #region Properties

    public bool IsTestLicenseActive
    {
        get
        {
            return IsTestLicenseRegistered && this.GetRemainingTestDays() > 0;
        }
    }

    public int RemainingTestDays
    {
        get
        {
            return this.GetRemainingTestDays();
        }
    }
    
    internal ITestLicense? CurrentTestLicense => this.testLicense;

    #endregion
    
    #region Methods

    /// <summary>
    /// Creates the test license.
    /// </summary>
    public void CreateTestLicense(int testPeriod, string userName, string companyName)
    {
        this.tracing.EnterMethod();

        this.testLicense = new TestLicense(DateTime.Now, testPeriod, DateTime.Now, userName, companyName);

        this.tracing.LeaveMethod();
    }

    public void SetTestLicense(TestLicense newTestLicense)
    {
        this.testLicense = newTestLicense;
    }

    /// <summary>
    /// Stores the current test license.
    /// </summary>
    public void Store()
    {
        this.tracing.EnterMethod();

        this.WriteTestLicense();

        this.tracing.LeaveMethod();
    }

    /// <summary>
    ///     Updates the last start date from the current license (when not older than current last start date).
    /// </summary>
    public void UpdateLastStartDate()
    {
        this.tracing.EnterMethod();

        try
        {
            if (this.testLicense is not null)
            {
                if (DateTime.Now > this.testLicense.LastStartDate)
                {
                    this.testLicense.LastStartDate = DateTime.Now;
                }
                this.WriteTestLicense();
            }
        }
        catch (Exception ex)
        {
            this.tracing.Exception("Failed to update test license", ex);
        }

        this.tracing.LeaveMethod();
    }

    #endregion

    #region Private members

    /// <summary>
    /// Gets the remaining test days.
    /// </summary>
    /// <returns>The number of remaining test day, 0 if the license has expired. </returns>
    private int GetRemainingTestDays()
    {
        this.tracing.EnterMethod();

        var result = 0;

        if (this.testLicense is not null)
        {
            // check for time manipulation by comparing the time stored in the license with current time
            if ((DateTime.Compare(this.testLicense.LastStartDate, DateTime.Now) > 0) || (DateTime.Compare(this.testLicense.InstallationDate, DateTime.Now) > 0))
            {
                // time manipulation detected, return 0
                result = 0;
            }
            else
            {
                TimeSpan timeSinceInstall = DateTime.Now - this.testLicense.InstallationDate;
                var remaining = this.testLicense.TestPeriod - timeSinceInstall.Days;
                result = remaining < 0 ? 0 : remaining;
            }
        }

        this.tracing.LeaveMethod(result);
        return result;
    }

    /// <summary>
    /// Gets the encrypted part of the current test license.
    /// </summary>
    /// <returns>The encrypted part of the current test license and null if the current test license is null or not valid.</returns>
    private string? GetTestLicenseKey()
    {
        this.tracing.EnterMethod();

        var result = this.testLicense?.EncryptedValue;
        this.tracing.LeaveMethod(result);
        return result;
    }
    #endregion

    private bool IsTestLicenseRegistered
    {
        get
        {
            this.tracing.EnterMethod();
            var result = this.testLicense is not null;
            this.tracing.LeaveService(result);
            return result;
        }
    }

    internal void ReadTestLicense()
    {
        this.tracing.EnterMethod();

        // begin with a tabula rasa...
        this.testLicense = null;

        var value = this.licenseStore?.ReadTestLicenseValue();
        if (!string.IsNullOrEmpty(value))
        {
            try
            {
                var license = this.licenseStore!.ReadLicense();
                this.testLicense = TestLicense.Decrypt(value, license.UserName, license.CompanyName);
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }
            
        }

        this.tracing.LeaveMethod();
    }

    private void WriteTestLicense()
    {
        this.tracing.EnterMethod();
        var value = this.GetTestLicenseKey();
        this.licenseStore!.WriteTestLicenseValue(value!);
        var license = new License
        {
            UserName = this.testLicense!.UserName,
            CompanyName = this.testLicense.CompanyName
        };
        this.licenseStore.WriteLicense(license);

        this.tracing.LeaveMethod();
    }
}
