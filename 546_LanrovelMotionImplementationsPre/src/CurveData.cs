/*
 * Holds one curve's values: a motion-law string plus INumber values for position, velocity,
 * acceleration and jerk at the start and the end, and min/max limits for Y, velocity, acceleration
 * and jerk. Each property carries a CurveData attribute key, and every setter is internal, so only
 * code in this assembly can assign the values while other code can only read them.
 */
namespace Lanrovel.Motion.Implementations.Presenter
{
  using Lanrovel.Motion.Contracts.Presenter;
  using Lanrovel.Motion.Contracts.Math;

  public class CurveData : CurveDataBase
  {
    public CurveData()
    {
    }

    /// <summary>
    /// Tagged with the key MotionLaw rather than its property name; keys and property names differ
    /// here and elsewhere, such as XStart for StartX.
    /// </summary>
    [CurveData("MotionLaw")]
    public string CurveType
    {
      get;
      internal set;
    }

    [CurveData("XStart")]
    public INumber StartX
    {
      get;
      internal set;
    }

    [CurveData("YStart")]
    public INumber StartY
    {
      get;
      internal set;
    }

    [CurveData("VStart")]
    public INumber StartVelocity
    {
      get;
      internal set;
    }

    [CurveData("AStart")]
    public INumber StartAcceleration
    {
      get;
      internal set;
    }

    [CurveData("JStart")]
    public INumber StartJerk
    {
      get;
      internal set;
    }

    [CurveData("XEnd")]
    public INumber EndX
    {
      get;
      internal set;
    }


    [CurveData("YEnd")]
    public INumber EndY
    {
      get;
      internal set;
    }

    [CurveData("VEnd")]
    public INumber EndVelocity
    {
      get;
      internal set;
    }

    [CurveData("AEnd")]
    public INumber EndAcceleration
    {
      get;
      internal set;
    }

    [CurveData("JEnd")]
    public INumber EndJerk
    {
      get;
      internal set;
    }

    /// <summary>
    /// Each min/max pair is two independent properties, and nothing in this class checks that a
    /// minimum stays at or below its maximum.
    /// </summary>
    [CurveData("YMin")]
    public INumber YMin
    {
      get;
      internal set;
    }

    [CurveData("YMax")]
    public INumber YMax
    {
      get;
      internal set;
    }

    [CurveData("VMin")]
    public INumber VMin
    {
      get;
      internal set;
    }

    [CurveData("VMax")]
    public INumber VMax
    {
      get;
      internal set;
    }

    [CurveData("AMin")]
    public INumber AMin
    {
      get;
      internal set;
    }

    [CurveData("AMax")]
    public INumber AMax
    {
      get;
      internal set;
    }

    [CurveData("JMin")]
    public INumber JMin
    {
      get;
      internal set;
    }

    [CurveData("JMax")]
    public INumber JMax
    {
      get;
      internal set;
    }
  }
}
