/*
 * Sums the bytes sent and received over every network interface that the machine reports, and
 * turns the change between two FetchData calls into speeds in bytes per second. The pairs hold
 * upload first and download second, as WindowViewModel.Timer_Tick deconstructs them.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace CHandler
{
    public static class DataTracker
    {
        private static readonly Stopwatch _clock = new Stopwatch();
        private static ulong _sent;
        private static ulong _received;

        /// <summary>
        /// Upload and download speed of the last FetchData.
        /// </summary>
        public static (ulong, ulong) CurrentSpeed { get; private set; }

        /// <summary>
        /// Highest upload and highest download that FetchData has seen, each kept on its own.
        /// </summary>
        public static (ulong, ulong) MaxSpeed { get; private set; }

        public static void FetchData()
        {
            ulong sent = 0, received = 0;
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // GetIPv4Statistics throws on Linux; GetIPStatistics works there and on net48.
                var statistics = networkInterface.GetIPStatistics();
                sent += (ulong)statistics.BytesSent;
                received += (ulong)statistics.BytesReceived;
            }

            // The first call has no earlier reading and gives 0. A sum that fell, because an
            // interface went away, counts as no traffic.
            double seconds = _clock.Elapsed.TotalSeconds;
            ulong upSpeed = 0, downSpeed = 0;
            if (seconds > 0)
            {
                upSpeed = sent > _sent ? (ulong)((sent - _sent) / seconds) : 0;
                downSpeed = received > _received ? (ulong)((received - _received) / seconds) : 0;
            }
            _clock.Restart();
            _sent = sent;
            _received = received;

            CurrentSpeed = (upSpeed, downSpeed);
            var (upMaxSpeed, downMaxSpeed) = MaxSpeed;
            MaxSpeed = (Math.Max(upSpeed, upMaxSpeed), Math.Max(downSpeed, downMaxSpeed));
        }
    }
}
