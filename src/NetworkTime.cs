/*
 * Fetches the current time from a list of NTP servers, trying hosts in order until one answers.
 * The reply is converted to local time in NtpDateTime, and callbacks registered through
 * GetNetworkTime are notified. The blocking path walks the list in a loop, while the async path
 * chains DNS lookup, connect, send and receive callbacks and moves to the next host index on
 * failure. Afterwards, GetDays and GetSeconds advance NtpDateTime by the real time elapsed since
 * gameTime, and IsConnected reports whether any reply has been parsed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;


public class NetworkTime : BaseSingleton<NetworkTime>
{
    protected static string[] TimeServerHost =
    {
        "ntp7.aliyun.com",
        "time.windows.com",
        "time.nist.gov",
        "time.apple.com",
        "time.asia.apple.com",
        "pool.ntp.org",
        "time.google.com",
        "time.cloudflare.com",
        "time.hko.hk",
        "ntp.nict.jp",
        "time.nist.gov",
        "ntp.tuna.tsinghua.edu.cn",
        "ntp.neu.edu.cn",
        "ntp.nc.u-tokyo.ac.jp",
        "ntp.ix.ru",
    };

    public DateTime NtpDateTime { get; private set; }

    private long ntpTimestamp = 0;
    private float gameTime = 0;

    private Action<DateTime> ntpRecv;

    public void GetNetworkTime(Action<DateTime> callback, bool isAsync)
    {
        // gameTime marks the real-time moment of the request; later reads add the time elapsed
        // from here.
        gameTime = Time.realtimeSinceStartup;
        if (callback != null)
        {
            // Callbacks accumulate, and each one stays subscribed and fires on every later update
            // too.
            ntpRecv += callback;
        }
        if (isAsync)
        {
            GetNetworkTimeAsync();
        }
        else
        {
            GetNetworkTime();
        }
    }

    protected void GetNetworkTime()
    {
        foreach (var item in TimeServerHost)
        {
            try
            {
                byte[] data = new byte[48];
                // 0x1B in the first byte of a 48-byte packet sets version 3 and client mode, which
                // is the standard SNTP request.
                data[0] = 0x1B;
                IPAddress address = Dns.GetHostEntry(item).AddressList[0];
                // UDP port 123 is the NTP port.
                var ep = new IPEndPoint(address, 123);
                Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // The blocking receive gives up after 5 s by throwing, which sends control to the
                // catch and the next host.
                s.ReceiveTimeout = 5000;
                s.Connect(ep);
                s.Send(data);
                s.Receive(data);
                s.Close();
                var parseTimestamp = ParseTimestamp(data);
                UpdateTimestamp(parseTimestamp);
            }
            catch
            {
                // On failure the local clock is stored as a fallback and the next host is tried.
                // The break is reached only after a successful receive, so the first host that
                // answers wins, and if all hosts fail ntpTimestamp is left unchanged.
                var utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.UtcNow);
                NtpDateTime = DateTime.UtcNow + utcOffset;
                continue;
            }
            break;
        }
    }

    protected void GetNetworkTimeAsync(int i = 0) //每一个ntp获取遍历完了还没获取到后面的继续遍历
    {
        // Past the end of the list the async chain stops without calling any callback.
        if(i>= TimeServerHost.Length)
        {
            return;
        }
        // The host index travels as AsyncState so every failure can move on to index + 1.
        Dns.BeginGetHostEntry(TimeServerHost[i], new AsyncCallback(HostEntryAsync), i);
    }

    private void HostEntryAsync(IAsyncResult ar)
    {
        try
        {
            IPAddress address = Dns.EndGetHostEntry(ar).AddressList[0];
            var ep = new IPEndPoint(address, 123);
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s.ReceiveTimeout = 5000;
            // StateObject carries the socket, host index and 48-byte request buffer into the
            // following callbacks.
            s.BeginConnect(ep, new AsyncCallback(ConnectAsync), new StateObject() { socket = s, host = (int)ar.AsyncState });
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("GetHostEntryAsync {0}", ex.Message);
            GetNetworkTimeAsync((int)ar.AsyncState + 1);
        }
    }

    private void ConnectAsync(IAsyncResult ar)
    {
        StateObject state = ar.AsyncState as StateObject;
        try
        {
            state.socket.EndConnect(ar);
            state.socket.Send(state.data);
            // The reply is read into the same buffer that held the request.
            IAsyncResult receiveResult = state.socket.BeginReceive(state.data, 0, state.data.Length, 0, new AsyncCallback(ReceiveCallBack), ar.AsyncState);
            // ReceiveTimeout does not apply to async receives; closing the socket ends the pending receive.
            ThreadPool.RegisterWaitForSingleObject(receiveResult.AsyncWaitHandle, (o, timedOut) => { if (timedOut) state.socket.Close(); }, null, state.socket.ReceiveTimeout, true);
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("ConnectAsync {0}", ex.Message);
            state.socket.Close();
            GetNetworkTimeAsync(state.host + 1);
        }
    }

    private void SendCallBack(IAsyncResult ar)
    {
        StateObject state = ar.AsyncState as StateObject;
        try
        {
            state.socket.EndSend(ar);
            
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("SendCallBack {0}", ex.Message);
            state.socket.Close();
            GetNetworkTimeAsync(state.host + 1);
        }
    }

    private void ReceiveCallBack(IAsyncResult ar)
    {
        StateObject state = ar.AsyncState as StateObject;
        try
        {
            var dataLength = state.socket.EndReceive(ar);
            if (dataLength > 0)
            {
                var parseTimestamp = ParseTimestamp(state.data);
                UpdateTimestamp(parseTimestamp);
                state.PrintUsedTime();
            }
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("ReceiveCallBack {0}", ex.Message);
            // After a failed receive, including one ended by the timeout close, the next host is
            // tried.
            GetNetworkTimeAsync(state.host+1);
        }
        // The socket is closed after every receive, whether it succeeded or failed.
        if (state.socket != null)
        {
            state.socket.Close();
        }
    }

    private long ParseTimestamp(byte[] data)
    {
        // Bytes 40–47 hold the transmit timestamp: big-endian 32-bit seconds since the NTP epoch
        // and a 32-bit fraction of a second.
        ulong intPart = (ulong)data[40] << 24 | (ulong)data[41] << 16 | (ulong)data[42] << 8 | (ulong)data[43];
        ulong fractPart = (ulong)data[44] << 24 | (ulong)data[45] << 16 | (ulong)data[46] << 8 | (ulong)data[47];
        // The fraction is scaled to milliseconds as fraction × 1000 / 2^32, e.g. 0x80000000 adds
        // 500 ms.
        long parseTimestamp = (long)intPart * 1000 + (long)(fractPart * 1000 / 0x100000000L);
        return parseTimestamp;
    }

    private void UpdateTimestamp(long data)
    {
        ntpTimestamp = data;
        // NTP counts from the start of 1900 in UTC.
        var calibrationStamp = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ntpTimestamp);
        var utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(calibrationStamp);
        // The current zone offset is added so NtpDateTime reads as local wall-clock time, though
        // its Kind stays Utc.
        NtpDateTime = (calibrationStamp + utcOffset);
        if (ntpRecv != null)
        {
            // In the async path this runs on a socket callback thread, not Unity's main thread.
            ntpRecv(NtpDateTime);
        }
    }

    /// <summary>
    /// 获取dt 离现在过去的天数
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public int GetDays(DateTime dt)
    {
        float realTime = Time.realtimeSinceStartup;
        float offset = realTime - gameTime;
        NtpDateTime = NtpDateTime.AddSeconds(offset);
        gameTime = realTime;
        // Within one year the result is the day-of-year difference, e.g. 40 − 35 = 5. Across a
        // year boundary, the elapsed TotalDays are rounded and the result is at least 1.
        if (NtpDateTime.Year > dt.Year)
        {
            return Mathf.Max(1, Mathf.RoundToInt((float)(NtpDateTime - dt).TotalDays));
        }
        else
        {
            return NtpDateTime.DayOfYear - dt.DayOfYear;
        }
    }

    /// <summary>
    /// 时间差秒
    /// </summary>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public double GetSeconds(long timestamp)
    {
        if (!IsConnected())
        {
            // -1 means no NTP reply has been parsed yet.
            return -1;
        }
        float realTime = Time.realtimeSinceStartup;
        float offset = realTime - gameTime;
        NtpDateTime = NtpDateTime.AddSeconds(offset);
        gameTime = realTime;
        // The Unix epoch is converted to local time so it lines up with the local NtpDateTime. The
        // result is positive when timestamp lies ahead, e.g. 60 s in the future gives 60.
        var utime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        return utime.AddSeconds(timestamp).Subtract(NtpDateTime).TotalSeconds;

    }

    public bool IsConnected()
    {
        return ntpTimestamp > 0;
    }

    /// <summary>
    /// Holds per-request state; the constructor builds the same SNTP request bytes as the blocking
    /// path.
    /// </summary>
    public class StateObject
    {
        public Socket socket;
        public int host;
        public byte[] data;
        public StateObject()
        {
            data = new byte[48];
            data[0] = 0x1B;
        }

        public void PrintUsedTime()
        {
        }
    }

}
