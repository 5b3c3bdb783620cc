/*
 * Sends real loopback TCP traffic between two FetchData calls and checks the speeds DataTracker
 * derives from it. It then checks that a quiet second lowers the current download while the kept
 * peak stays.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CHandler;
using Xunit;

namespace JallaLio.Tests
{
    public class DataTrackerTests
    {
        [Fact]
        public void FetchData_MeasuresTrafficAndKeepsThePeak()
        {
            const int bytes = 32 * 1024 * 1024;
            // Port 0 lets the system choose a free port, which Connect reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using var server = listener.AcceptTcpClient();
            listener.Stop();
            // Draining on another thread keeps Write from stalling once the socket buffers fill.
            var reader = new Thread(() =>
            {
                var stream = server.GetStream();
                var buffer = new byte[65536];
                for (int read = 0; read < bytes;)
                {
                    read += stream.Read(buffer, 0, buffer.Length);
                }
            });

            // The watch spans the whole FetchData interval, so bytes over its time is a lower
            // bound: 33,554,432 bytes in 0.5 s gives 67,108,864 per second.
            var watch = Stopwatch.StartNew();
            DataTracker.FetchData();
            reader.Start();
            client.GetStream().Write(new byte[bytes], 0, bytes);
            reader.Join();
            DataTracker.FetchData();
            watch.Stop();

            var (upSpeed, downSpeed) = DataTracker.CurrentSpeed;
            Assert.True(downSpeed >= (ulong)(bytes / watch.Elapsed.TotalSeconds));
            Assert.True(upSpeed > 0);
            var peak = DataTracker.MaxSpeed;
            Assert.True(peak.Item1 >= upSpeed && peak.Item2 >= downSpeed);

            Thread.Sleep(1000);
            DataTracker.FetchData();

            Assert.True(DataTracker.CurrentSpeed.Item2 < downSpeed);
            // MaxSpeed is static, so the download peak must still equal the earlier value.
            Assert.Equal(peak.Item2, DataTracker.MaxSpeed.Item2);
        }
    }
}
