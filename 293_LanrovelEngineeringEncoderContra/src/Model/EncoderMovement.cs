namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    /// <summary>
    /// Rotative is the first member, so it is the default value.
    /// </summary>
    public enum EncoderMovement
    {
        Rotative,
        Linear,

        // The i700 encoder commissioning's (440) name.
        Rotary = Rotative
    }
}
