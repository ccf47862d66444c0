/*
 * Holds device links so that each device appears in at most one link. Add drops any earlier link
 * that touches either device before it appends, and lookups scan the list in order and return the
 * first match.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ApplicationLogic {
  using System;
  using System.Collections.Generic;
  using System.Linq;

  internal class DeviceLinkList<TDeviceLink> where TDeviceLink : DeviceLink {
    #region Private fields
    private readonly List<TDeviceLink> deviceLinks = new List<TDeviceLink>();
    #endregion

    #region Public methods

    /// <summary>
    /// For example, with links (A,B) and (C,D), adding (B,C) removes both existing links and leaves
    /// only (B,C), so A and D become unlinked.
    /// </summary>
    public void Add(TDeviceLink deviceLink) {
      if (deviceLink == null) {
        throw new ArgumentNullException(nameof(deviceLink));
      }

      var sameDeviceDeviceLink = GetLink(deviceLink.Device1);
      if (sameDeviceDeviceLink != null) {
        deviceLinks.Remove(sameDeviceDeviceLink);
      }

      sameDeviceDeviceLink = GetLink(deviceLink.Device2);
      if (sameDeviceDeviceLink != null) {
        deviceLinks.Remove(sameDeviceDeviceLink);
      }

      deviceLinks.Add(deviceLink);
    }

    public bool Contains(IDevice device) {
      return deviceLinks.Any(deviceLink => deviceLink.Contains(device));
    }

    /// <summary>
    /// Returns null when no link contains the device; a null argument is accepted and matches only
    /// a link holding a null device.
    /// </summary>
    public TDeviceLink GetLink(IDevice device) {
      foreach (var deviceLink in deviceLinks) {
        if (deviceLink.Contains(device)) {
          return deviceLink;
        }
      }

      return null;
    }

    public IDevice GetLinkedDevice(IDevice device) {
      foreach (var deviceLink in deviceLinks) {
        if (deviceLink.Contains(device)) {
          return deviceLink.GetLinkedDevice(device);
        }
      }

      return null;
    }

    /// <summary>
    /// Unlike GetLink, a null device throws; a device with no link returns null and changes
    /// nothing.
    /// </summary>
    public TDeviceLink RemoveLink(IDevice device) {
      if (device == null) {
        throw new ArgumentNullException(nameof(device));
      }

      var removedLink = GetLink(device);
      if (removedLink != null) {
        deviceLinks.Remove(removedLink);
      }

      return removedLink;
    }

    /// <summary>
    /// Matching links are collected before any are removed, so the list is not modified while it is
    /// being enumerated. A link is collected only once even when both of its devices are passed.
    /// The removed links are returned, and an empty input returns an empty list.
    /// </summary>
    public IEnumerable<TDeviceLink> RemoveLinks(IEnumerable<IDevice> devices) {
      var removedLinks = new List<TDeviceLink>();
      // ReSharper disable PossibleMultipleEnumeration
      foreach (var device in devices) {
        foreach (var deviceLink in deviceLinks) {
          if (deviceLink.Contains(device) && !removedLinks.Contains(deviceLink)) {
            removedLinks.Add(deviceLink);
          }
        }
      }
      // ReSharper restore PossibleMultipleEnumeration

      foreach (var removedLink in removedLinks) {
        deviceLinks.Remove(removedLink);
      }

      return removedLinks;
    }
    #endregion
  }
}
