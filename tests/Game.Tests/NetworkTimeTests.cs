/*
 * Tests the network time client against the local machine only. The host list is pointed at
 * loopback, and a first request with no server listening must leave the client unconnected. A
 * minimal UDP server on the NTP port then answers one request with a known transmit timestamp. The
 * test checks the request byte, the connected state, the time reported to the callback, and the
 * seconds computed from that time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

/// <summary>NetworkTime asks the hosts of its list for the time; here the list holds only this machine.</summary>
public class NetworkTimeTests
{
    class LocalHosts : NetworkTime
    {
        /// <summary>
        /// Assigns the host list through a subclass so that every request goes to the loopback
        /// address.
        /// </summary>
        public static void Use() => TimeServerHost = new[] { "127.0.0.1" };
    }

    [Fact]
    public void TakesTheServerTimeAndFallsBackToTheDeviceWhenNoneAnswers()
    {
        TestGame.Reset();
        LocalHosts.Use();
        try
        {
            DateTime got = default;
            // No server is listening yet, so no time is reported, IsConnected is false, and
            // GetSeconds returns -1.
            NetworkTime.Ins.GetNetworkTime(t => got = t, false);
            Assert.False(NetworkTime.Ins.IsConnected());
            Assert.Equal(-1, NetworkTime.Ins.GetSeconds(0));
            Assert.Equal(default, got);

            var sent = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            using var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
            // The five-second timeout makes the server task fail instead of hanging if no request
            // arrives.
            server.Client.ReceiveTimeout = 5000;
            var answered = Task.Run(() =>
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] request = server.Receive(ref from);
                var reply = new byte[48];
                // NTP counts seconds from 1900; they are written big-endian into bytes 40 to 43,
                // the transmit timestamp's seconds.
                uint seconds = (uint)(sent - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                for (int i = 0; i < 4; i++) reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
                // 0x80 as the top byte of the fraction means half a second, which is why the
                // expected time adds 500 ms.
                reply[44] = 0x80;
                server.Send(reply, reply.Length, from);
                return request[0];
            });
            // The callback here is null, yet got is expected to be set, so the callback from the
            // first call still receives the result.
            NetworkTime.Ins.GetNetworkTime(null, false);
            // 0x1B is the first byte of an NTP version 3 client request.
            Assert.Equal(0x1B, answered.Result);
            Assert.True(NetworkTime.Ins.IsConnected());
            Assert.Equal(sent.AddMilliseconds(500).ToLocalTime(), got);
            // The target is 10 seconds after the sent second, and the server time already includes
            // the half second, which leaves 9.5.
            Assert.Equal(9.5, NetworkTime.Ins.GetSeconds(new DateTimeOffset(sent).ToUnixTimeSeconds() + 10), 3);
        }
        finally { TestGame.Reset(); }
    }
}
