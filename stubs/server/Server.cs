// Stand-in for the remote server, its VPN side and the gateways it serves, on 127.0.0.1. Accounts
// come from accounts.txt ("account password" a line); each account's gateways are kept in memory,
// and every one of them is online. The gateway behind a VPN link acts as a loopback plug on its
// serial ports: each data frame comes back on the same port, its bytes counted into rxTotal and
// txTotal. Usage: Server.exe [port] [vpnPort], by default 6600 and 6601, as the client's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using lormeRex;
using wyCommon;

namespace RemoteServer {
    public class Gateway {
        public string account;
        public GATEWAY_INFO_ST info;
    }

    public class Server {
        /// <summary>
        /// The one client version served; any other gets MSG_ERROR_VERSION.
        /// </summary>
        public const string Version = "1.0.0.0";
        public string VpnIp = "127.0.0.1";

        private Dictionary<string, string> accounts = new Dictionary<string, string>();    // account -> MD5 of its password
        private Dictionary<string, Gateway> gateways = new Dictionary<string, Gateway>();  // by sn
        private List<string> online = new List<string>();
        private Queue<Gateway> vpnPending = new Queue<Gateway>();
        private List<Socket> sockets = new List<Socket>();
        private TcpListener listener;
        private TcpListener vpnListener;
        private Message message = new Message();
        private Common common = new Common();

        public Server(string accountsFile) {
            foreach (string line in File.ReadAllLines(accountsFile)) {
                string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2) accounts[words[0]] = common.COM_Md5(words[1]);
            }
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public int VpnPort { get { return ((IPEndPoint)vpnListener.LocalEndpoint).Port; } }

        public static void Main(string[] args) {
            Server server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt"));
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 6600, args.Length > 1 ? int.Parse(args[1]) : 6601);
            Console.WriteLine("Server on 127.0.0.1:{0}, VPN port {1}", server.Port, server.VpnPort);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port, int vpnPort) {
            listener = new TcpListener(IPAddress.Loopback, port);
            vpnListener = new TcpListener(IPAddress.Loopback, vpnPort);
            listener.Start();
            vpnListener.Start();
            Run(() => Accept(listener, Serve));
            Run(() => Accept(vpnListener, Loopback));
        }

        /// <summary>
        /// Stops listening and drops every connection, as a server that goes down.
        /// </summary>
        public void Stop() {
            lock (sockets) {
                listener.Stop();
                vpnListener.Stop();
                foreach (Socket s in sockets) s.Close();
            }
        }

        private static void Run(ThreadStart start) {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Accept(TcpListener l, Action<Socket> serve) {
            try {
                while (true) {
                    Socket s = l.AcceptSocket();
                    lock (sockets) sockets.Add(s);
                    Run(() => serve(s));
                }
            } catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) {
            }
        }

        private static string Text(byte[] field) {
            return Encoding.Default.GetString(field).TrimEnd('\0');
        }

        private static int RequestSize(MSG_TYPE_EN msgType) {
            switch (msgType) {
                case MSG_TYPE_EN.MSG_ONLINE: return Marshal.SizeOf(typeof(MSG_ONLINE_ST));
                case MSG_TYPE_EN.MSG_KEEP_ALIVE: return Marshal.SizeOf(typeof(MSG_KEEP_ALIVE_ST));
                case MSG_TYPE_EN.MSG_GW_VPN_ON: return Marshal.SizeOf(typeof(MSG_VPN_ON_ST));
                case MSG_TYPE_EN.MSG_GW_VPN_OFF: return Marshal.SizeOf(typeof(MSG_VPN_OFF_ST));
                case MSG_TYPE_EN.MSG_ADD_GATEWAY:
                case MSG_TYPE_EN.MSG_UPDATE_GATEWAY:
                case MSG_TYPE_EN.MSG_DELETE_GATEWAY: return Marshal.SizeOf(typeof(MSG_MODIFY_GW_ST));
                default: return Marshal.SizeOf(typeof(MSG_HEAD_ST));
            }
        }

        /// <summary>
        /// One client connection: each request gets one MSG_RESP_ST answer.
        /// </summary>
        private void Serve(Socket s) {
            byte[] buf = new byte[Marshal.SizeOf(typeof(MSG_RESP_ST))];
            string account = null;
            try {
                while (true) {
                    common.COM_SocketRecv(s, buf, 0, 4);
                    MSG_TYPE_EN msgType = (MSG_TYPE_EN)buf[3];
                    common.COM_SocketRecv(s, buf, 4, RequestSize(msgType) - 4);
                    byte[] data = new byte[0];
                    MSG_ERROR_CODE_EN errorCode;
                    lock (gateways) errorCode = Answer(msgType, buf, ref account, ref data);
                    s.Send(buf, message.Msg_BuildResp(buf, msgType, errorCode, data, data.Length), SocketFlags.None);
                }
            } catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) {
            }
            lock (gateways) online.Remove(account);
            s.Close();
        }

        private MSG_ERROR_CODE_EN Answer(MSG_TYPE_EN msgType, byte[] buf, ref string account, ref byte[] data) {
            if (msgType == MSG_TYPE_EN.MSG_ONLINE) {
                MSG_ONLINE_ST st = (MSG_ONLINE_ST)common.COM_BytesToStruct(buf, 0, buf.Length, typeof(MSG_ONLINE_ST));
                string password;
                if (Text(st.version) != Version) return MSG_ERROR_CODE_EN.MSG_ERROR_VERSION;
                if (!accounts.TryGetValue(Text(st.account), out password) || password != Text(st.password)) return MSG_ERROR_CODE_EN.MSG_ERROR_ACCOUNT;
                if (online.Contains(Text(st.account))) return MSG_ERROR_CODE_EN.MSG_ERROR_REPEAT;
                account = Text(st.account);
                online.Add(account);
                return MSG_ERROR_CODE_EN.MSG_OK;
            }
            if (account == null) return MSG_ERROR_CODE_EN.MSG_ERROR;

            Gateway gw;
            switch (msgType) {
                case MSG_TYPE_EN.MSG_OFFLINE:
                    online.Remove(account);
                    account = null;
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_KEEP_ALIVE:
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_GET_GW_LIST:
                    List<byte> list = new List<byte>();
                    foreach (Gateway g in gateways.Values) {
                        if (g.account == account) list.AddRange(common.COM_StructToBytes(g.info));
                    }
                    data = list.ToArray();
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_GET_VPN_ADDR:
                    data = Encoding.Default.GetBytes(VpnIp);
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_GW_VPN_ON:
                    MSG_VPN_ON_ST on = (MSG_VPN_ON_ST)common.COM_BytesToStruct(buf, 0, buf.Length, typeof(MSG_VPN_ON_ST));
                    if (!gateways.TryGetValue(Text(on.gwSn), out gw) || gw.account != account) return MSG_ERROR_CODE_EN.MSG_ERROR;
                    vpnPending.Enqueue(gw);
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_GW_VPN_OFF:
                    return MSG_ERROR_CODE_EN.MSG_OK;
                case MSG_TYPE_EN.MSG_ADD_GATEWAY:
                case MSG_TYPE_EN.MSG_UPDATE_GATEWAY:
                case MSG_TYPE_EN.MSG_DELETE_GATEWAY:
                    MSG_MODIFY_GW_ST st = (MSG_MODIFY_GW_ST)common.COM_BytesToStruct(buf, 0, buf.Length, typeof(MSG_MODIFY_GW_ST));
                    string sn = Text(st.gwSn);
                    if (msgType == MSG_TYPE_EN.MSG_ADD_GATEWAY) {
                        if (gateways.ContainsKey(sn)) return MSG_ERROR_CODE_EN.MSG_ERROR_SN_REPEAT;
                        gw = new Gateway();
                        gw.account = account;
                        gw.info.sn = st.gwSn;
                        gw.info.version = new byte[8];
                        Encoding.Default.GetBytes("V1.0").CopyTo(gw.info.version, 0);
                        gw.info.createTime = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                        gw.info.state = 1;
                        gateways[sn] = gw;
                    } else if (!gateways.TryGetValue(sn, out gw) || gw.account != account) {
                        return MSG_ERROR_CODE_EN.MSG_ERROR;
                    }
                    if (msgType == MSG_TYPE_EN.MSG_DELETE_GATEWAY) {
                        gateways.Remove(sn);
                        return MSG_ERROR_CODE_EN.MSG_OK;
                    }
                    gw.info.name = st.gwName;
                    gw.info.ethIp = st.ethip;
                    gw.info.rs485 = st.rs485;
                    gw.info.rs232 = st.rs232;
                    return MSG_ERROR_CODE_EN.MSG_OK;
            }
            return MSG_ERROR_CODE_EN.MSG_ERROR;
        }

        /// <summary>
        /// A VPN link, paired with the gateway switched on longest ago: each data frame goes back as
        /// it came, on the same port.
        /// </summary>
        private void Loopback(Socket s) {
            Gateway gw;
            lock (gateways) gw = vpnPending.Count > 0 ? vpnPending.Dequeue() : null;
            byte[] frame = new byte[Marshal.SizeOf(typeof(MSG_DATA_ST))];
            try {
                while (gw != null) {
                    common.COM_SocketRecv(s, frame, 0, 6);
                    int dataLen = BitConverter.ToUInt16(frame, 4);
                    common.COM_SocketRecv(s, frame, 6, dataLen);
                    lock (gateways) gw.info.rxTotal += (uint)dataLen;
                    s.Send(frame, 6 + dataLen, SocketFlags.None);
                    lock (gateways) gw.info.txTotal += (uint)dataLen;
                }
            } catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) {
            }
            s.Close();
        }
    }
}
