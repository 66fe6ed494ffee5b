// Stand-in for the NatCorder recording plug-in's clock interface, written from its callers, since the plug-in's code can't be had.
namespace NatCorder.Clocks
{
    public interface IClock
    {
        /// <summary>
        /// Nanoseconds.
        /// </summary>
        long Timestamp { get; }
    }
}
