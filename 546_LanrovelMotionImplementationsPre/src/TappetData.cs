/*
 * Carries a tappet's track name, working direction, left and right values and length, each tagged
 * with a CurveData key, with internal setters so only this assembly assigns them.
 */
namespace Lanrovel.Motion.Implementations.Presenter
{ 
  using Lanrovel.Motion.Contracts.Presenter;
  using Lanrovel.Motion.Contracts.Math;

  public class TappetData : TappetDataBase
  {
    public TappetData()
    {
    }

    [CurveData("Track")]
    public string TrackName
    {
      get;
      internal set;
    }

    [CurveData("WorkingDirection")]
    public WorkingDirection WorkDirection
    {
      get;
      internal set;
    }

    [CurveData("Left")]
    public INumber Left
    {
      get;
      internal set;
    }

    [CurveData("Right")]
    public INumber Right
    {
      get;
      internal set;
    }

    [CurveData("Length")]
    public INumber Length
    {
      get;
      internal set;
    }

    /// <summary>
    /// The only property here without a CurveData key.
    /// </summary>
    public TrackMode TrackMode
    {
      get;
      internal set;
    }
  }
}
