/*
 * Keeps one TCP connection to a server for request and reply exchanges, and one VPN socket per
 * connected gateway, each read by its own background thread. Every server exchange goes through
 * Client_Exchange, which shares the netInfo buffers, and is called from UI handlers and the
 * keep-alive timer. Login opens the connection, fills the gateway list and starts the timer, which
 * keeps the session alive and rereads the list. Data moves in both directions: Vspc_Recv sends
 * port bytes out on a gateway's VPN socket, and Vpn_Recv writes frames read from that socket back
 * into the ports. Background threads return to the UI thread only through BeginInvoke of
 * Client_Event, and they look up gwList under its lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using braviVan;
using lormeRex;
using Message = lormeRex.Message;

namespace Remote {
    /// <summary>
    /// The main window: logs in to the server of the settings, lists the account's gateways with two
    /// virtual serial ports each, and carries their bytes over the VPN link of a connected gateway.
    /// </summary>
    public partial class Remote : XtraForm, IMessageFilter {
        /// <summary>
        /// Online is the only state in which a failed exchange posts a Disconnect event; login and
        /// logout set other states on purpose so that their own failures post nothing.
        /// </summary>
        public ClientState clientState = ClientState.Unconnect;
        /// <summary>
        /// The single server connection; null whenever no session is open.
        /// </summary>
        private Socket clientSocket = null;
        /// <summary>
        /// The buffers are sized once to the largest request and reply structs and are reused by
        /// every exchange.
        /// </summary>
        private ClientNetInfo netInfo;
        private Message message = new Message();
        private wyCommon.Common common = new wyCommon.Common();
        private VspcCtrl vspcCtrl = new VspcCtrl();
        /// <summary>
        /// Bound to grid_gw; each gateway owns one row, gw.dr, which Gw_Row keeps up to date.
        /// </summary>
        public DataTable gwListDb = new DataTable();
        /// <summary>
        /// Keyed by the gateway's sn; changes are locked because Vspc_Recv looks gateways up under
        /// the same lock.
        /// </summary>
        public Dictionary<string, GatewayInfo> gwList = new Dictionary<string, GatewayInfo>();

        public Remote(string[] args) {
            InitializeComponent();
            netInfo.recvBuf = new byte[Marshal.SizeOf(typeof(MSG_RESP_ST))];
            netInfo.sendBuf = new byte[Marshal.SizeOf(typeof(MSG_DATA_ST))];
            // The names given here are the keys that Gw_Row and Gw_Selected use to reach the
            // cells.
            foreach (string column in new string[] { "name", "sn", "version", "ethIp", "com485", "com232",
                                                     "state", "rssi", "tx/s", "rx/s", "startTime" }) {
                gwListDb.Columns.Add(column);
            }
            grid_gw.DataSource = gwListDb;
            // Registering the filter is what makes PreFilterMessage see messages posted to this
            // thread.
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// The thread message 45232 that a second start posts brings this window to the front.
        /// </summary>
        public bool PreFilterMessage(ref System.Windows.Forms.Message m) {
            if (m.Msg != 45232) return false;
            Client_Event(ClientEvent.Foreground);
            return true;
        }

        private void Client_Event(ClientEvent clientEvent) {
            switch (clientEvent) {
                case ClientEvent.Disconnect:
                    Client_Release();
                    clientState = ClientState.Unconnect;
                    label_msg.Text = "The connection to the server was lost";
                    break;
                // Posted by Vpn_Recv when a link ended without being closed here; the socket is
                // closed and the row shows reconnect, from which btn_connect can connect again.
                case ClientEvent.CheckVpnState:
                    foreach (GatewayInfo gw in gwList.Values) {
                        if (gw.reconnect && gw.state == GwState.connected) {
                            Gw_VpnClose(gw);
                            gw.state = GwState.reconnect;
                            Gw_Row(gw);
                        }
                    }
                    break;
                case ClientEvent.Foreground:
                    WindowState = FormWindowState.Normal;
                    Activate();
                    break;
            }
        }

        /// <summary>
        /// Sends the request in sendBuf and reads its one answer: the 7-byte head, then dataLen
        /// bytes. A bad header or a lost connection gives MSG_ERROR; a lost connection also takes
        /// the window back to the login once the current job is done.
        /// </summary>
        private MSG_RESP_ST Client_Exchange(int sendLen) {
            MSG_RESP_ST resp = new MSG_RESP_ST();
            resp.head.msgType = (byte)MSG_TYPE_EN.MSG_NONE;
            try {
                clientSocket.Send(netInfo.sendBuf, sendLen, SocketFlags.None);
                // The head is read first because the total length is only known from it.
                common.COM_SocketRecv(clientSocket, netInfo.recvBuf, 0, 7);
                // The payload length is the UInt16 at head offset 5, so a value of 20 gives
                // recvLen 27 and 20 more bytes are read.
                netInfo.recvLen = 7 + BitConverter.ToUInt16(netInfo.recvBuf, 5);
                common.COM_SocketRecv(clientSocket, netInfo.recvBuf, 7, netInfo.recvLen - 7);
                resp = message.Msg_GetResp(netInfo.recvBuf, netInfo.recvLen);
            } catch (SocketException) {
                if (clientState == ClientState.Online) {
                    clientState = ClientState.Disconnect;
                    BeginInvoke(new Action<ClientEvent>(Client_Event), ClientEvent.Disconnect);
                }
            }
            // MSG_NONE is left either by a failed exchange or by an answer that Msg_GetResp did
            // not recognise, and both cases are reported as MSG_ERROR.
            if (resp.head.msgType == (byte)MSG_TYPE_EN.MSG_NONE) resp.errorCode = (byte)MSG_ERROR_CODE_EN.MSG_ERROR;
            return resp;
        }

        private void btn_login_Click(object sender, EventArgs e) {
            if (clientState == ClientState.Online) {
                Client_Logout();
                return;
            }
            // The login blocks the UI thread for up to the receive timeout, so a wait dialog is
            // shown over this window until it returns.
            WaitDlg waitDlg = new WaitDlg(Left, Top, Width, Height);
            waitDlg.Wait_Start(waitDlg);
            string error = Client_Login(text_account.Text, text_password.Text);
            waitDlg.Wait_End();
            if (error != null) {
                label_msg.Text = error;
                return;
            }
            label_msg.Text = "Online: " + text_account.Text;
            btn_login.Text = "Logout";
            text_account.Enabled = text_password.Enabled = false;
            panel_gw.Enabled = true;
            Gw_List();
            timer_keepAlive.Start();
        }

        /// <summary>
        /// Returns null once the account is online, else what went wrong.
        /// </summary>
        private string Client_Login(string account, string password) {
            string server = Properties.Settings.Default.ServerIp + ":" + Properties.Settings.Default.ServerPort;
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // A server that accepts the connection but never answers makes the login reply fail
            // after 5000 ms rather than hang.
            clientSocket.ReceiveTimeout = 5000;
            string error;
            try {
                clientSocket.Connect(Properties.Settings.Default.ServerIp, Properties.Settings.Default.ServerPort);
                // Connected rather than Online, so a failed login exchange does not post a
                // Disconnect event.
                clientState = ClientState.Connected;
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The password goes out as the result of common.COM_Md5, together with this
                // assembly's version, which the server can refuse.
                MSG_RESP_ST resp = Client_Exchange(message.Msg_BuildOnlineReq(netInfo.sendBuf, version, account, common.COM_Md5(password)));
                switch ((MSG_ERROR_CODE_EN)resp.errorCode) {
                    case MSG_ERROR_CODE_EN.MSG_OK:
                        clientState = ClientState.Online;
                        return null;
                    case MSG_ERROR_CODE_EN.MSG_ERROR_ACCOUNT:
                        error = "Unknown account or wrong password";
                        break;
                    case MSG_ERROR_CODE_EN.MSG_ERROR_REPEAT:
                        error = "This account is online on another connection";
                        break;
                    case MSG_ERROR_CODE_EN.MSG_ERROR_VERSION:
                        error = "The server refuses client version " + version;
                        break;
                    default:
                        error = "The server at " + server + " did not answer the login";
                        break;
                }
            } catch (SocketException) {
                error = "No server at " + server;
            }
            // Every path except MSG_OK ends here, so a failed login never leaves a half-open
            // socket.
            clientSocket.Close();
            clientSocket = null;
            clientState = ClientState.Unconnect;
            return error;
        }

        private void Client_Logout() {
            // Setting Offline before the exchange keeps a failed logout from posting a Disconnect
            // event; the reply is not checked.
            clientState = ClientState.Offline;
            Client_Exchange(message.Msg_BuildOfflineReq(netInfo.sendBuf));
            Client_Release();
            label_msg.Text = "Offline";
        }

        /// <summary>
        /// Releases every gateway (ports deleted, VPN links closed), closes the server connection
        /// and makes the login usable again.
        /// </summary>
        private void Client_Release() {
            timer_keepAlive.Stop();
            // The values are copied first because Gw_Release removes entries from gwList, and a
            // Dictionary changed during enumeration throws.
            foreach (GatewayInfo gw in new List<GatewayInfo>(gwList.Values)) {
                Gw_Release(gw);
            }
            if (clientSocket != null) clientSocket.Close();
            clientSocket = null;
            btn_login.Text = "Login";
            text_account.Enabled = text_password.Enabled = true;
            panel_gw.Enabled = false;
        }

        private void Remote_FormClosing(object sender, FormClosingEventArgs e) {
            if (clientState == ClientState.Online) Client_Logout();
        }

        private void btn_exit_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Keep-alive, then the list again; the per-second figures are read against the baselines,
        /// which then move.
        /// </summary>
        private void timer_keepAlive_Tick(object sender, EventArgs e) {
            if (clientState != ClientState.Online) return;
            // When the keep-alive fails, the list and baselines stay as they were; a lost
            // connection has already posted Disconnect through Client_Exchange.
            if (Client_Exchange(message.Msg_BuildKeepAliveReq(netInfo.sendBuf)).errorCode != (byte)MSG_ERROR_CODE_EN.MSG_OK) return;
            Gw_List();
            // With the 1000 ms interval, tx/s is the growth since the last tick: a baseline of
            // 5000 and a new total of 5600 show 600. A refresh between ticks shows the growth
            // since the last tick.
            foreach (GatewayInfo gw in gwList.Values) {
                gw.txTotal0 = gw.txTotal;
                gw.rxTotal0 = gw.rxTotal;
            }
        }

        private void btn_refresh_Click(object sender, EventArgs e) {
            Gw_List();
        }

        /// <summary>
        /// Gateway fields are fixed-size byte arrays padded with NUL, so the padding is trimmed
        /// after decoding with Encoding.Default.
        /// </summary>
        private static string Gw_Text(byte[] field) {
            return System.Text.Encoding.Default.GetString(field).TrimEnd('\0');
        }

        /// <summary>
        /// Asks for the account's gateways. A new one gets its GatewayInfo and two ports, one already
        /// shown is updated (its ports made anew when their names changed), and one that left the
        /// list is released.
        /// </summary>
        private void Gw_List() {
            MSG_RESP_ST resp = Client_Exchange(message.Msg_BuildGetGatewayReq(netInfo.sendBuf));
            if (resp.errorCode != (byte)MSG_ERROR_CODE_EN.MSG_OK) return;

            // The reply data is a run of GATEWAY_INFO_ST records; a trailing piece shorter than
            // one record is ignored, so size*3+5 bytes give three gateways.
            int size = Marshal.SizeOf(typeof(GATEWAY_INFO_ST));
            List<string> listed = new List<string>();
            for (int i = 0; i + size <= resp.dataLen; i += size) {
                GATEWAY_INFO_ST st = (GATEWAY_INFO_ST)common.COM_BytesToStruct(resp.data, i, resp.dataLen, typeof(GATEWAY_INFO_ST));
                string sn = Gw_Text(st.sn);
                listed.Add(sn);
                GatewayInfo gw;
                // The ports are made in the GatewayInfo constructor, so changed port names mean
                // releasing the gateway and building it again.
                if (gwList.TryGetValue(sn, out gw) && (gw.com485 != Gw_Text(st.rs485) || gw.com232 != Gw_Text(st.rs232))) {
                    Gw_Release(gw);
                    gw = null;
                }
                if (gw == null) {
                    gw = new GatewayInfo(st, vspcCtrl, Vspc_Recv, gwListDb);
                    Gw_Row(gw);
                    // The entry is added to gwList before the row is added to gwListDb.
                    lock (gwList) gwList[sn] = gw;
                    gwListDb.Rows.Add(gw.dr);
                    continue;
                }
                gw.name = Gw_Text(st.name);
                gw.version = Gw_Text(st.version);
                gw.ethIp = Gw_Text(st.ethIp);
                gw.rssi = st.rssi;
                gw.txTotal = st.txTotal;
                gw.rxTotal = st.rxTotal;
                gw.lastUpdate = (uint)Environment.TickCount;
                // The server's state (1 is online, anything else offline) only replaces online or
                // offline; states owned by the VPN handling, such as connecting, connected or
                // reconnect, are kept.
                if (gw.state == GwState.online || gw.state == GwState.offline) {
                    gw.state = st.state == 1 ? GwState.online : GwState.offline;
                }
                Gw_Row(gw);
            }
            // A gateway the server no longer lists loses its ports, its VPN link and its row.
            foreach (GatewayInfo gw in new List<GatewayInfo>(gwList.Values)) {
                if (!listed.Contains(gw.sn)) Gw_Release(gw);
            }
        }

        private void Gw_Row(GatewayInfo gw) {
            gw.dr["name"] = gw.name;
            gw.dr["sn"] = gw.sn;
            gw.dr["version"] = gw.version;
            gw.dr["ethIp"] = gw.ethIp;
            gw.dr["com485"] = gw.com485;
            gw.dr["com232"] = gw.com232;
            gw.dr["state"] = gw.state;
            gw.dr["rssi"] = gw.rssi;
            // Shows the growth since the baseline moved by the last timer tick.
            gw.dr["tx/s"] = gw.txTotal - gw.txTotal0;
            gw.dr["rx/s"] = gw.rxTotal - gw.rxTotal0;
            gw.dr["startTime"] = gw.startTime;
        }

        private void Gw_Release(GatewayInfo gw) {
            // Taking the gateway out of gwList first makes Vspc_Recv drop its bytes before the
            // socket and ports go away.
            lock (gwList) gwList.Remove(gw.sn);
            Gw_VpnClose(gw);
            gw.vspc485.Vspc_Delete();
            gw.vspc232.Vspc_Delete();
            gwListDb.Rows.Remove(gw.dr);
        }

        private GatewayInfo Gw_Selected() {
            GatewayInfo gw = null;
            // Null when no row is current or when the row's sn is no longer in gwList.
            if (grid_gw.CurrentRow != null) gwList.TryGetValue(Convert.ToString(grid_gw.CurrentRow.Cells["sn"].Value), out gw);
            return gw;
        }

        private void grid_gw_SelectionChanged(object sender, EventArgs e) {
            GatewayInfo gw = Gw_Selected();
            if (gw == null) return;
            text_sn.Text = gw.sn;
            text_name.Text = gw.name;
            text_ethIp.Text = gw.ethIp;
            text_rs485.Text = gw.com485;
            text_rs232.Text = gw.com232;
        }

        private void btn_add_Click(object sender, EventArgs e) {
            Gw_Modify(MSG_TYPE_EN.MSG_ADD_GATEWAY);
        }

        private void btn_modify_Click(object sender, EventArgs e) {
            Gw_Modify(MSG_TYPE_EN.MSG_UPDATE_GATEWAY);
        }

        private void btn_delete_Click(object sender, EventArgs e) {
            Gw_Modify(MSG_TYPE_EN.MSG_DELETE_GATEWAY);
        }

        /// <summary>
        /// The request is built from the edit boxes, which grid_gw_SelectionChanged fills from the
        /// selected gateway; add, modify and delete all send the same five fields.
        /// </summary>
        private void Gw_Modify(MSG_TYPE_EN msgType) {
            MSG_RESP_ST resp = Client_Exchange(message.Msg_BuildModifyGw(netInfo.sendBuf, msgType,
                text_sn.Text, text_name.Text, text_ethIp.Text, text_rs485.Text, text_rs232.Text));
            switch ((MSG_ERROR_CODE_EN)resp.errorCode) {
                case MSG_ERROR_CODE_EN.MSG_OK:
                    label_msg.Text = "Gateway " + text_sn.Text + (msgType == MSG_TYPE_EN.MSG_DELETE_GATEWAY ? " deleted" : " saved");
                    break;
                case MSG_ERROR_CODE_EN.MSG_ERROR_SN_REPEAT:
                    label_msg.Text = "Gateway " + text_sn.Text + " exists already";
                    break;
                default:
                    label_msg.Text = "The server refused gateway " + text_sn.Text;
                    break;
            }
            // The list is read again whatever the reply, so the grid shows the server's view.
            Gw_List();
        }

        private void btn_connect_Click(object sender, EventArgs e) {
            GatewayInfo gw = Gw_Selected();
            // A connect starts only from online, disconnected or reconnect; any other state is
            // left as it is.
            if (gw == null || (gw.state != GwState.online && gw.state != GwState.disconnected && gw.state != GwState.reconnect)) return;
            // Kept so that a failed connect puts the row back in the state it had.
            GwState former = gw.state;
            gw.state = GwState.connecting;
            Gw_Row(gw);
            WaitDlg waitDlg = new WaitDlg(Left, Top, Width, Height);
            waitDlg.Wait_Start(waitDlg);
            string error = Gw_Connect(gw);
            waitDlg.Wait_End();
            gw.state = error == null ? GwState.connected : former;
            label_msg.Text = error ?? "Gateway " + gw.sn + " connected";
            Gw_Row(gw);
        }

        /// <summary>
        /// Returns null once the gateway's VPN link is open, else what went wrong.
        /// </summary>
        private string Gw_Connect(GatewayInfo gw) {
            MSG_RESP_ST resp = Client_Exchange(message.Msg_BuildGetVpnAddrReq(netInfo.sendBuf));
            if (resp.errorCode != (byte)MSG_ERROR_CODE_EN.MSG_OK) return "The server gave no VPN address";
            // The reply data holds the VPN server address as NUL-padded text.
            string vpnServerIp = System.Text.Encoding.Default.GetString(resp.data, 0, resp.dataLen).TrimEnd('\0');

            // The local address of the server connection is sent as this side's VPN address.
            gw.vpnIp = ((IPEndPoint)clientSocket.LocalEndPoint).Address.ToString();
            resp = Client_Exchange(message.Msg_BuildGwVpnOnReq(netInfo.sendBuf, gw.sn, vpnServerIp, gw.vpnIp));
            if (resp.errorCode != (byte)MSG_ERROR_CODE_EN.MSG_OK) return "The server refused to connect gateway " + gw.sn;

            Socket vpnSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try {
                vpnSocket.Connect(vpnServerIp, Properties.Settings.Default.VpnPort);
            } catch (SocketException) {
                vpnSocket.Close();
                return "The VPN link to " + vpnServerIp + " was refused";
            }
            // The flag is cleared and the socket stored before the thread starts, because Vpn_Recv
            // reads gw.vpnSocket when it starts and compares against it when it ends.
            gw.reconnect = false;
            gw.vpnSocket = vpnSocket;
            Thread vpnThread = new Thread(Vpn_Recv);
            vpnThread.IsBackground = true;
            vpnThread.Start(gw);
            return null;
        }

        private void btn_disconnect_Click(object sender, EventArgs e) {
            GatewayInfo gw = Gw_Selected();
            // Only a gateway with an open VPN socket can be disconnected; the server's reply to
            // the off request is not checked.
            if (gw == null || gw.vpnSocket == null) return;
            gw.state = GwState.disconnecting;
            Gw_Row(gw);
            Client_Exchange(message.Msg_BuildGwVpnOffReq(netInfo.sendBuf, gw.sn));
            Gw_VpnClose(gw);
            gw.state = GwState.disconnected;
            label_msg.Text = "Gateway " + gw.sn + " disconnected";
            Gw_Row(gw);
        }

        private void Gw_VpnClose(GatewayInfo gw) {
            // The field is cleared before the socket is closed, so Vpn_Recv sees the socket was
            // replaced and does not mark the gateway for reconnect.
            Socket vpnSocket = gw.vpnSocket;
            gw.vpnSocket = null;
            if (vpnSocket != null) vpnSocket.Close();
        }

        /// <summary>
        /// What a serial program wrote into a port of a connected gateway goes on its VPN link as a
        /// data frame of the port's type; bytes for any other gateway are dropped.
        /// </summary>
        private bool Vspc_Recv(string gwSn, int ifType, byte[] recvData, int dataLen) {
            GatewayInfo gw;
            lock (gwList) {
                if (!gwList.TryGetValue(gwSn, out gw)) return false;
            }
            // The socket is read once into a local, so Gw_VpnClose clearing the field in between
            // cannot turn the send into a null dereference.
            Socket vpnSocket = gw.vpnSocket;
            if (gw.state != GwState.connected || vpnSocket == null) return false;

            // Any interface type other than RS485 is sent as RS232 data.
            MSG_TYPE_EN msgType = ifType == (int)InterfaceType.IF_RS485 ? MSG_TYPE_EN.MSG_DATA_485 : MSG_TYPE_EN.MSG_DATA_232;
            // Each frame gets its own buffer, so it does not share netInfo.sendBuf with the server
            // exchanges.
            byte[] frame = new byte[Marshal.SizeOf(typeof(MSG_DATA_ST))];
            int frameLen = message.Msg_BuildDataReq(frame, msgType, recvData, (ushort)dataLen);
            try {
                vpnSocket.Send(frame, frameLen, SocketFlags.None);
            } catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the data frames of a gateway's VPN link into the port of their type. A link that
        /// the far end drops leaves the gateway to reconnect.
        /// </summary>
        private void Vpn_Recv(object obj) {
            GatewayInfo gw = (GatewayInfo)obj;
            Socket vpnSocket = gw.vpnSocket;
            byte[] frame = new byte[Marshal.SizeOf(typeof(MSG_DATA_ST))];
            try {
                while (true) {
                    // The data head is 6 bytes with the payload length as a UInt16 at offset 4, so
                    // a length of 10 makes the next read take 10 bytes into offset 6.
                    common.COM_SocketRecv(vpnSocket, frame, 0, 6);
                    int dataLen = BitConverter.ToUInt16(frame, 4);
                    common.COM_SocketRecv(vpnSocket, frame, 6, dataLen);
                    MSG_DATA_ST st = (MSG_DATA_ST)common.COM_BytesToStruct(frame, 0, frame.Length, typeof(MSG_DATA_ST));
                    if (st.head.msgType == (byte)MSG_TYPE_EN.MSG_DATA_485) gw.vspc485.Vspc_Write(st.data, dataLen);
                    if (st.head.msgType == (byte)MSG_TYPE_EN.MSG_DATA_232) gw.vspc232.Vspc_Write(st.data, dataLen);
                }
            } catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) {
            }
            // If the socket is still the gateway's own, the link ended from the far end and the UI
            // thread is asked to mark it for reconnect; after Gw_VpnClose or a new connect the
            // fields differ and nothing is done.
            if (gw.vpnSocket == vpnSocket) {
                gw.reconnect = true;
                BeginInvoke(new Action<ClientEvent>(Client_Event), ClientEvent.CheckVpnState);
            }
        }
    }
}
