using System;

namespace LicenseManager
{
	/// <summary>
	/// Basic data of one cm container
	/// </summary>
	public class CmContainer
	{
		#region properties

		/// <summary>
		/// Gets wether this container has the required version to be handled by this component
		/// </summary>
		public bool HasRequiredVersion
		{
			// The container and its server must both be version 3.0 or later. A null version
			// counts as too old.
			get
			{
				if (this.Version == null)
					return false;

				Version requiredVersion = new Version("3.0");

				//check CmContainer
				if (this.Version.CompareTo(requiredVersion) < 0)
					return false;

				// The server is checked last and must not be null here.
				return this.Server.HasRequiredVersion;
			}
		}

        public uint Serial { get; private set; }
        
        public ushort Mask { get; private set; }

        public CmServer Server { get; private set; }

        /// <summary>
        /// The name of the container
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the container version number
        /// </summary>
        public Version Version { get; private set; }
		#endregion

		#region methods
		
		/// <summary>
		/// Returns the containers name or its serialnumber
		/// </summary>
		/// <returns>The name or the serial number in form 'mask'-'serial'</returns>
		public override string ToString()
		{
			// A non-empty name wins. Otherwise the form is mask-serial, for example "101-1000120".
			if (!String.IsNullOrEmpty(this.Name))
				return this.Name ?? "";
			return String.Format("{0}-{1}", this.Mask, this.Serial);
		}
		#endregion

		#region ctor
		
		/// <summary>
		/// Creates a new CodeMeter-Container
		/// </summary>
		/// <param name="serialString">The serialnumer in form 'mask'-'serial',
		/// e.g. 101-1000120</param>
		/// <param name="server">The server the coantainer lives on</param>
		/// <param name="version">The version of the codemeter containers
		/// software</param>
		public CmContainer(string serialString, CmServer server, Version version)
		{
			// Any malformed input gives Mask 0 and Serial 0, and Name stays null, so ToString
			// shows "0-0". That covers "abc", "1-2-3", a mask above 65535 and a null string. A
			// null string throws in Split and is caught by the outer catch.
			try
			{
				string[] splittedString = serialString.Split('-');
				if(splittedString.Length == 2)
				{
					try
					{
						this.Mask = System.UInt16.Parse(splittedString[0]);
						this.Serial = System.UInt32.Parse(splittedString[1]);
					}
					catch(Exception)
					{
						this.Mask = 0;
						this.Serial = 0;
					}
				}
				else
				{
					this.Mask = 0;
					this.Serial = 0;
				}
			}
			catch
			{
				this.Mask = 0;
				this.Serial = 0;
			}
			// Server and version are set even when parsing failed.
			this.Server = server;
			this.Version = version;
		}

		/// <summary>
		/// Creates a new version of a cmcontainer
		/// </summary>
		/// <param name="stName">The name of the cmcontainer</param>
		/// <param name="mask">The mask</param>
		/// <param name="serial">The serial number</param>
		/// <param name="server">The server the coantainer lives on</param>
		/// <param name="version">The version of the codemeter containers
		/// software</param>
		public CmContainer(string stName, ushort mask, uint serial, CmServer server, Version version)
		{
			this.Mask = mask;
			this.Serial = serial;
			this.Server = server;
			this.Version = version;
			this.Name = stName;
		}
		#endregion
	}
}
