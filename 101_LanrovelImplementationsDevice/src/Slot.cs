using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Model.Device;
using System.Globalization;

namespace Lanrovel.Implementations.Device
{
  internal class Slot : ISlot
  {

    private readonly LXDSlot lxdSlot;
    private readonly int dynamicOffset = -1; //-1 = not set!

    public Slot(LXDSlot lxdSlot)
    {
      this.lxdSlot = lxdSlot;
    }

    //Fuer dynamische slots
    public Slot(LXDSlot lxdSlot, int offset)
    {
      this.lxdSlot = lxdSlot;
      dynamicOffset = offset;
    }



    #region Implementation of ISlot

    /// <summary>
    /// Gets the display name.
    /// </summary>
    public string DisplayName
    {
      get
      {
        string s = "";
        if (dynamicOffset != -1)
        {
          s = dynamicOffset.ToString("D2", CultureInfo.InvariantCulture);
        }

        return lxdSlot.NameElement.GetLocalizedCDATA(CultureSettings.Language).Replace("%SlotIndex%", s);
      }
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    public string Id
    {
      get
      {
        string s = "";
        if (dynamicOffset != -1)
        {
          s = "[" + dynamicOffset.ToString() + "]";
        }
  return lxdSlot.SlotName.Replace("%SlotIndex%", s);
      }
    }

    /// <summary>
    /// Gets the slot type.
    /// </summary>
    public string Type
    {
      get { return lxdSlot.SlotType; }
    }

    /// <summary>
    /// Gets the Offset or the dynamicOffset
    /// </summary>
    public int Offset
    {
      get
      {
        if (dynamicOffset != -1)
        {
          return dynamicOffset;
        }
        else
        {
          return lxdSlot.Offset;
        }
      }
    }

    /// <summary>
    /// Gets the <see cref="IDevice"/> this slot belongs to
    /// </summary>
    public IDevice Device { get; set; }

    /// <summary>
    /// Gets the <see cref="IDeviceModule"/> assigned to this slot (if available)
    /// </summary>
    public IDeviceModule AssignedDeviceModule { get; set; }

    public LXDSlot Description
    {
      get { return lxdSlot; }
    }
    #endregion

  }
}
