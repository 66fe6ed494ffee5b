// Stand-in for the NatCorder recording plug-in's real-time clock, written from its callers, since the plug-in's code can't be had.
using System.Diagnostics;

namespace NatCorder.Clocks
{
    public sealed class RealtimeClock : IClock
    {
        private readonly Stopwatch m_Stopwatch = Stopwatch.StartNew();

        // A TimeSpan tick is 100 ns.
        public long Timestamp
        {
            get { return m_Stopwatch.Elapsed.Ticks * 100; }
        }
    }
}
