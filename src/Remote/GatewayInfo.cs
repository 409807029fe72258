/*
 * Turns a marshalled GATEWAY_INFO_ST into a gateway record: fixed byte-array fields become
 * strings, the state byte becomes a GwState, and an RS485 and an RS232 virtual serial port are
 * created for the gateway, both using the receive callback passed in. Traffic totals are stored
 * twice, as current values and as the baseline for per-interval counts. A fresh row is taken from
 * the gateway DataTable, though NewRow does not add it to the table. ClientEvent gives each
 * nonzero event its own bit.
 */
using System;
using System.Data;
using System.Net.Sockets;
using lormeRex;
using braviVan;

namespace Remote {
    public class GatewayInfo {
        public GwState state;                //网关状态
        public string name;                  //网关名称

        public string sn;                    //序列号
        public string version;               //软件版本

        public string ethIp;                 //IP地址
        public string com485;                //485设备
        public string com232;                //232设备
        public Vspc vspc485;                 //485虚拟串口
        public Vspc vspc232;                 //232虚拟串口

        public UInt32 createTime;             //创建时间
        public UInt32 lastUpdate;             //更新时间，每次receive都更新
        public Byte rssi;                     //rssi信息
        public UInt32 txTotal;                //网关发送总字数
        public UInt32 rxTotal;                //网关接收总字数

        public UInt32 txTotal0;             //发送字节数，用于统计1s内的网关数据传输
        public UInt32 rxTotal0;             //接收字节数，用于统计1s内的网关数据传输

        public string startTime;              //创建的启动时间
        public string coverip;                //创建时用户显示，加密的
        public bool reconnect;                //网关掉线需要重新连接
        public String vpnIp;                  //供PC端vpn连接的指定IP地址
        public Socket vpnSocket;              //网关和PC端通过vpn建立的socket连接

        //数据库数据
        public bool isUpdate;                 //假如存在数据库，是否需要更新(假如网关已连接，需要更新IP地址)
        public bool timeOut;                  //网关连接超时
        public DataRow dr;


        public GatewayInfo(GATEWAY_INFO_ST gwInfo, VspcCtrl vspcCtrl, VspcRecvCallBack recvCb, DataTable gwListDb) {
            // Only a state byte of exactly 1 means online; 0 or any other value maps to offline.
            if (gwInfo.state == 1) this.state = GwState.online;
            else this.state = GwState.offline;

            // Each field is decoded with the default encoding and stripped of its NUL padding, so
            // a 22-byte name holding "GW1" and 19 zeros becomes "GW1".
            this.name = System.Text.Encoding.Default.GetString(gwInfo.name).TrimEnd('\0');

            this.sn = System.Text.Encoding.Default.GetString(gwInfo.sn).TrimEnd('\0');
            this.version = System.Text.Encoding.Default.GetString(gwInfo.version).TrimEnd('\0');

            this.ethIp = System.Text.Encoding.Default.GetString(gwInfo.ethIp).TrimEnd('\0');
            this.com485 = System.Text.Encoding.Default.GetString(gwInfo.rs485).TrimEnd('\0');
            this.com232 = System.Text.Encoding.Default.GetString(gwInfo.rs232).TrimEnd('\0');

            // sn must already be decoded at this point, because each port is built with it.
            vspc485 = new Vspc(recvCb, sn, (int)InterfaceType.IF_RS485);
            vspc232 = new Vspc(recvCb, sn, (int)InterfaceType.IF_RS232);

            vspc485.Vspc_Create(vspcCtrl.mCtrl, com485);
            vspc232.Vspc_Create(vspcCtrl.mCtrl, com232);

            this.createTime = gwInfo.createTime;
            // TickCount is a signed millisecond counter; the uint cast keeps its bits, so a
            // wrapped value of -1 is stored as 4294967295.
            this.lastUpdate = (uint)System.Environment.TickCount;
            this.rssi  = gwInfo.rssi;
            this.txTotal = gwInfo.txTotal;
            this.rxTotal = gwInfo.rxTotal;

            // With the baselines equal to the totals, the first interval difference is zero.
            this.txTotal0 = this.txTotal;
            this.rxTotal0 =  this.rxTotal;

            this.startTime = System.DateTime.Now.ToLocalTime().ToString();
            this.coverip = "";
            this.reconnect = false;
            this.vpnIp = "";
            this.vpnSocket = null;

            this.isUpdate = true;
            this.timeOut = false;
            dr = gwListDb.NewRow();
        }

    }
    public enum ClientEvent {
        None = 0,
        Disconnect = 0x0001,
        UpdateGateway = 0x0002,
        CheckVpnState = 0x0004,
        ConnectVpn = 0x0008,
        DisconnectVpn = 0x0010,
        Foreground = 0x0020,
        Exit = 0x0080
    }
}
