/*
 * Pairs a parameter with the value that a write should store in it.
 */
namespace Soltano.Driver.Contracts
{
  public class DrvWriteParameterRequest
  {
    public DrvParameter   Parameter { get; }
    public object         Value {get;}

    public DrvWriteParameterRequest(DrvParameter parameter, object value)
    {
      Parameter = parameter;
      Value = value;
    }
  }
}
