using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Class to hold all needed data for one online favorite</summary>
	class FavoriteData
	{
		/// <summary>Creates FavoriteData instance discovered online through plug or step following plug</summary>
		internal FavoriteData(string stIdentifier, List<Tuple<string, string>> descriptions, DeviceTrackingMode addDeviceMode, Guid guidGateway, string stElreviaAddress)
		{
			// The descriptions list is stored as passed, so later changes to that list show up in
			// this favorite.
			this.Gateway = guidGateway;
			this.Identifier = stIdentifier;
			this.ElreviaAddress = stElreviaAddress;
			this.Descriptions = descriptions;
			this.AddDeviceMode = addDeviceMode;
		}

		/// <summary>Creates inital (empty) FavoriteData instance during deserialization to be filled afterwards</summary>
		internal FavoriteData(string stIdentifier, DeviceTrackingMode addDeviceMode, string stElreviaAddress)
		{
			// No gateway is known until the favorite is found online, so Gateway starts empty and
			// is filled later.
			this.Gateway = Guid.Empty;
			this.Identifier = stIdentifier;
			this.ElreviaAddress = stElreviaAddress;
			// Starts with an empty, non-null list so deserialization can append descriptions
			// without a null check.
			this.Descriptions = new List<Tuple<string, string>>();
			this.AddDeviceMode = addDeviceMode;
		}

		/// <summary>Gets or sets the gateway at which this element was found</summary>
		/// <remarks>Shall stay Guid.Empty for favorites not currently found online</remarks>
		public Guid Gateway { get; set; }

		/// <summary>Gets or sets the address below gateway</summary>
		/// <remarks>Shall stay null for favorite not curently found online</remarks>
		public string ElreviaAddress { get; set; }

		/// <summary>Gets or sets the identifier of this favorite</summary>
		public string Identifier { get; set; }

		/// <summary>Gets or sets the descriptions which where collected at the time the favorite was discovered online</summary>
		public List<Tuple<string, string>> Descriptions { get; set; }

		/// <summary>Gets or sets the way the device should be added to the tree</summary>
		public DeviceTrackingMode AddDeviceMode { get; set; }

		public override string ToString()
		{
			// The identifier is used as the display text; a null identifier gives null here.
			return this.Identifier;
		}
	}//class FavoriteData
}//namespace
