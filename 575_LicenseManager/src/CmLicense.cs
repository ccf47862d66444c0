using System;

using CodeMeter;

namespace LicenseManager
{
	/// <summary>
	/// The license information for one license item
	/// </summary>
	public class CmLicense
	{
		#region members
		
		/// <summary>
		/// The total amount of available licenses for this 
		/// license item.
		/// </summary>
		private uint _totalLicenses;

		/// <summary>
		/// The amount of available licenses for this
		/// license item.
		/// </summary>
		private uint _availableLicenses;

		/// <summary>
		/// The name of users that currently use this license item
		/// </summary>
		private string[] _users;

		/// <summary>
		/// The time the license expires at
		/// </summary>
		private CmTimeExtended _effectiveExpirationTime;

		#endregion

		#region ctor
		/// <summary>
		/// Creates a new license item
		/// </summary>
		/// <param name="cmContainer">The container this license belongs to</param>
		/// <param name="firmCode">The firm code</param>
		/// <param name="productCode">The product code</param>
		/// <param name="productItemReference">The (local) product item reference</param>
		/// <param name="licenseQuantity">The maximum amount of users</param>
		/// <param name="licenseBorrowType">The borrow type</param>
		/// <param name="maxBorrowSeconds">The maximum time in seconds that the user can borrow.</param>
		/// <param name="text">The text that identifies this license</param>
		/// <param name="borrowedLicenses">The amount of borrowed licenses</param>
		public CmLicense(CmContainer cmContainer, uint firmCode, uint productCode, uint productItemReference, uint licenseQuantity, 
			CmLicenseBorrowType licenseBorrowType, uint maxBorrowSeconds, string text, uint borrowedLicenses)
		{
			// Status counts start at zero and no expiry is known until SetLicenseStatus and the
			// expiry setters are called.
			this.FirmCode = firmCode;
			this.ProductItemReference = productItemReference;
			this.LicenseQuantity = licenseQuantity;
			this.LicenseBorrowType = licenseBorrowType;
			this.ProductCode = productCode;
			this.MaxBorrowSeconds = maxBorrowSeconds;
			this.CmContainer = cmContainer;
			this.Text = text;
			// A null expiry means IsExpired reports false, so a fresh license counts as valid.
			this._effectiveExpirationTime = null;
			this._totalLicenses = 0;
			this._availableLicenses = 0;
			this.BorrowedLicenses = borrowedLicenses;
			// An empty array lets the Users getter run before any status is set; it then yields
			// "".
			this._users = new string[0];
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets the container where this licensee is stored
		/// </summary>
		public CmContainer CmContainer
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the firm code
		/// </summary>
		public uint FirmCode
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the product code
		/// </summary>
		public uint ProductCode
		{
			get;
			private set;
		}

		/// <summary>
		/// The total amount of available licenses for this 
		/// license item.
		/// </summary>
		public uint TotalLicenses
		{
			get
			{
				// An expired license reports zero totals. The stored count is kept and shows again
				// if the expiry moves.
				if(this.IsExpired)
					return 0;
				
				return this._totalLicenses;
			}
		}
		
		/// <summary>
		/// The amount of borrowed licenses for this license item
		/// </summary>
		public uint BorrowedLicenses
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Gets the amount of used licenses by the users on this cm container
		/// </summary>
		public uint UsedLicenses
		{
			private set;
			get;
		}

		/// <summary>
		/// Gets the amount of free licenses on this cm container
		/// </summary>
		public uint AvailableLicenses
		{
			get
			{
				// Same rule as TotalLicenses: expiry hides the stored count but does not clear it.
				if(this.IsExpired)
					return 0;
				
				return this._availableLicenses;
			}
		}

		/// <summary>
		/// Gets a list of users that use this cm container
		/// </summary>
		public string Users
		{
			get
			{
				// Names are joined with '|'. For example, {"anna", "ben"} gives "anna|ben", and an
				// empty list gives "".
				string result = "";
				
				foreach(string user in this._users)
				{
					if(result != "")
						result += "|";
					
					result += user;
				}
				
				return result;
			}
		}

		/// <summary>
		/// Gets the local product item reference
		/// </summary>
		public uint ProductItemReference
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the mask of this Container
		/// </summary>
		public ushort Mask
		{
			get 
			{
				return this.CmContainer.Mask;
			}
		}

		/// <summary>
		/// Gets the serial number of this container
		/// </summary>
		public uint Serial
		{
			get 
			{
				return this.CmContainer.Serial;
			}
		}

		/// <summary>
		/// Gets the maximum amount of licenses for this CmContainer
		/// </summary>
		public uint LicenseQuantity
		{
			get ;
			private set;
		}

		/// <summary>
		/// Gets the borrow type of this license item
		/// </summary>
		public CmLicenseBorrowType LicenseBorrowType
		{
			get;
			private set;
		}

		
		/// <summary>
		/// The expiration time that covers all parts of this license
		/// </summary>
		public CmTimeExtended EffectiveExpirationTime
		{
			get
			{
				return this._effectiveExpirationTime;
			}
		}
		
		/// <summary>
		/// Gets the maximum time in seconds that a user can borrow this license
		/// </summary>
		public uint MaxBorrowSeconds
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the text that identifies this license
		/// </summary>
		public string Text
		{
			get;
			private set;
		}
		#endregion

		#region methods
		
		/// <summary>
		/// Sets the license status
		/// </summary>
		/// <param name="totalLicenses">The total amount of the available licenses</param>
		/// <param name="availableLicenses">The amount of free licenses on this container</param>
		/// <param name="users">The users that currently use the license</param>
		/// <param name="usedLicenses">The number of used licenses</param>
		public void SetLicenseStatus(uint totalLicenses, uint availableLicenses, string[] users, uint usedLicenses)
		{
			this._totalLicenses = totalLicenses;
			this._availableLicenses = availableLicenses;
			// The array is stored as given. It must not be null, because the Users getter
			// enumerates it.
			this._users = users;
			this.UsedLicenses = usedLicenses;
		}

		/// <summary>
		/// Sets the effective expiration time of this license
		/// </summary>
		/// <param name="expirationTime">The expiration time of the license</param>
		public void SetExpirationTime(CmTime expirationTime)
		{
			// Expiry and borrow expiry share one field through SetEffectiveTime, so the earliest
			// non-zero time of the two wins.
			this.SetEffectiveTime(expirationTime);
		}
        
        /// <summary>
        /// Sets the usage period of this license (not supported)
        /// </summary>
        public void SetUsagePeriod()
        {
            throw new Exception("TODO: Read Usage Period.");
        }

		/// <summary>
		/// Sets the effective borow expiration time of this license
		/// </summary>
		/// <param name="borrowExpirationTime">The expiration time of the borrowed license</param>
		public void SetBorrowExpirationTime(CmTime borrowExpirationTime)
		{
			this.SetEffectiveTime(borrowExpirationTime);
		}

		/// <summary>
		/// Checks if the given time is sooner that the known expiration.
		/// If not sets a new one.
		/// </summary>
		/// <param name="cmTime">The potentialy earlier time</param>
		private void SetEffectiveTime(CmTime cmTime)
		{
			// Null is ignored. Zero seconds means "no time set" and is ignored too, so it never
			// replaces a real expiry. Otherwise the earlier time is kept: with 500 stored, 300
			// replaces it and 700 does not.
			if(cmTime!=null)
			{
				if(cmTime.SecondsSince01_01_2000==0)
					return;

				if(this._effectiveExpirationTime==null)
				{
					// The time is wrapped in CmTimeExtended so IsExpired can use its CompareTo.
					this._effectiveExpirationTime = new CmTimeExtended(cmTime);
				}
				else
				{
					/*if the old expiration time is not set in the license*/
					if(this._effectiveExpirationTime.SecondsSince01_01_2000 == 0)
						this._effectiveExpirationTime = new CmTimeExtended(cmTime);
					else
						/*potentialy earlier time is before the old expiration-> update*/
						if(this._effectiveExpirationTime.SecondsSince01_01_2000 > cmTime.SecondsSince01_01_2000)
							this._effectiveExpirationTime = new CmTimeExtended(cmTime);
				}
			}
		}
				
		/// <summary>
		/// Gets wether this license is expired
		/// </summary>
		public bool IsExpired
		{
			get
			{
				// With no known expiry the license never counts as expired.
				if (this._effectiveExpirationTime==null)
					return false;

				// Now is converted to UTC by CmTimeExtended. An expiry equal to now gives
				// CompareTo 0, so that counts as expired.
				if (this._effectiveExpirationTime.CompareTo(new CmTimeExtended(DateTime.Now)) > 0)
					return false;
				else
					return true;
			}
		}
		#endregion
	}
}
