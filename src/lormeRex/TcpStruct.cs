/*
 * Defines the binary protocol shared by gateways, PC clients and the server: role, message-type
 * and error codes, and structs that each begin with the 4-byte MSG_HEAD_ST. Pack = 1 removes
 * padding, so a struct's marshalled size is the sum of its fields, and the ByValArray SizeConst
 * values fix every text and buffer length; managed arrays must have exactly that length when
 * marshalled. Text travels in fixed byte arrays, which GatewayInfo trims of trailing NULs on
 * reading.
 */
namespace lormeRex {
    using System;
    using System.Runtime.InteropServices;

    //定义客户端消息
    public enum MSG_CLIENT_ROLE_EN {
        CLIENT_ROLE_GW = 0,
        CLIENT_ROLE_PC = 1

    };

    //定义客户端消息类型
    public enum MSG_TYPE_EN {
        /// <summary>
        /// Types count up from 0 without gaps until MSG_TOTAL, which therefore equals 17, the
        /// number of types before it.
        /// </summary>
        MSG_WRITE_CONFIG = 0,
        MSG_WRITE_VAR,                  //0x01
        MSG_ONLINE,                     //0x02
        MSG_OFFLINE,                    //0x03
        MSG_KEEP_ALIVE,                 //0x04
        MSG_GW_REPORT_DATA,             //0x05
        MSG_GET_VPN_ADDR,               //0x06
        MSG_GET_GW_LIST,                //0x07
        MSG_GW_VPN_ON,                  //0x08
        MSG_GW_VPN_OFF,                 //0x09
        MSG_DATA_485,                   //0x0a          GW<->PC
        MSG_DATA_232,                   //0x0b          GW<->PC
        MSG_ADD_GATEWAY,                //0x0c
        MSG_UPDATE_GATEWAY,             //0x0d
        MSG_DELETE_GATEWAY,             //0x0e
        MSG_MODIFY_ETHIP,               //0x0f
        MSG_ERROR_TYPE,                 //0x10        MSG_ERROR_TYPE
        MSG_TOTAL,                  //DAP有合法的消息类型
        MSG_NONE = 0x7F,                //an invalid header: no valid type has this value
        /// <summary>
        /// 0x80 is the top bit of the one-byte msgType, so setting it on a type, e.g. 0x07 | 0x80 =
        /// 0x87, leaves the low seven bits for the type itself.
        /// </summary>
        MSG_IS_RESP = 0x80              //the response bit, outside MSG_TYPE_MASK
    };

    //异常消息错误码
    public enum MSG_ERROR_CODE_EN {
        /// <summary>
        /// One of these codes is carried in MSG_RESP_ST.errorCode.
        /// </summary>
        MSG_OK = 0,
        MSG_ERROR = 1,
        MSG_ERROR_VERSION = 2,
        MSG_ERROR_ACCOUNT = 3,
        MSG_ERROR_REPEAT  = 4,
        MSG_ERROR_SN_REPEAT = 5,

    };
    /// <summary>
    /// Every message starts with these 4 bytes: 2 tag, 1 version, 1 type.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_HEAD_ST {
        //消息头
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] //2个字节  0xAA 0xBB
        public byte[] tag;                                          //MSG_TAG
        [MarshalAs(UnmanagedType.U1)]
        public byte verCode;                                        //DAP VER CODE
        [MarshalAs(UnmanagedType.U1)]
        public byte msgType;										//MSG_TYPE_EN
    };

    /// <summary>
    /// Marshalled size is 93 bytes: 4 header, 1 role, 4 cfgTime, 8 version, 26 account, 34
    /// password, 16 ethip.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_ONLINE_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                                    //MSG_ONLINE				
        [MarshalAs(UnmanagedType.U1)]
        public byte role;                                           //MSG_CLIENT_ROLE
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 cfgTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] account;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
        public byte[] password;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ethip;
    };

    /// <summary>
    /// 16 bytes in all: the 4-byte header, two 4-byte counters, rssi and 3 reserved bytes.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_KEEP_ALIVE_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 txTotal;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 rxTotal;
        [MarshalAs(UnmanagedType.U1)]
        public byte rssi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserved;
    };

    /// <summary>
    /// Header only, 4 bytes; the message type alone makes the request.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_GET_VPN_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                  //MSG_GET_VPN_ADDR
    };

    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_GET_GW_LIST_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                	//MSG_GET_GW_LIST
    };

    //网关信息
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct GATEWAY_INFO_ST {						//102
        /// <summary>
        /// name through rs232 take 88 bytes, the three 4-byte counters bring the total to 100, and
        /// rssi and state add one byte each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public byte[] name;									//网关名称 22个字节

        /// <summary>
        /// The 26-byte serial length matches gwSn in the VPN and modify messages, so a serial
        /// copies between them byte for byte.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] sn;                                   //序列号

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] version;                              //版本号 如	V2.4.9

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ethIp;                                //网关IP地址

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] rs485;                                //RS485设备名称 如ttyUSB0

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] rs232;                                //RS232设备名称 如ttyS0

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 createTime;                           //创建时间

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 txTotal;                              //网关TX总数

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 rxTotal;                              //网关RX总数

        [MarshalAs(UnmanagedType.U1)]
        public byte rssi;                                   //信号质量

        /// <summary>
        /// GatewayInfo treats only 1 here as online.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte state;                                  //网关状态
    };

    /// <summary>
    /// Marshalled size is 5127 bytes: 4 header, 1 errorCode, 2 dataLen, 5120 data; data always
    /// marshals as 5120 bytes whatever dataLen holds.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_RESP_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;
        [MarshalAs(UnmanagedType.U1)]
        public byte errorCode;                              //使用消息类型为MSG_ERROR_TYPE
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dataLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5120)]
        public byte[] data;
    };

    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_OFFLINE_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                			//MSG_OFFLINE
    };

    /// <summary>
    /// 62 bytes: 4 header, 26 serial, and two 16-byte IP texts.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_VPN_ON_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;							//MSG_GW_VPN_ON
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] gwSn;									//对应网关的序列号

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] vpnServerIp;							//服务器IP地址

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] pcIp;									//指定连接vpn的IP地址
    };

    /// <summary>
    /// 30 bytes: header plus the 26-byte serial.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_VPN_OFF_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                     		//MSG_GW_VPN_OFF

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] gwSn;                      			//对应网关的序列号
    };

    /// <summary>
    /// 2054 bytes: header, 2-byte dataLen and a 2048-byte buffer that is always marshalled whole.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_DATA_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                     		//MSG_DATA_485/MSG_DATA_232

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dataLen;                     			//数据长度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] data;
    };

    /// <summary>
    /// 2058 bytes; a payload longer than 2048 is split into packets, e.g. 5000 bytes need three,
    /// the last holding 904.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_WRITE_CONFIG_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                     		//MSG_WRITE_CONFIG

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 packetTotal;				        		//总包数(长传输的分包)
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 packetCur;								//当前包号(长传输的分包)
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dataLen;                     			//数据长度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] data;
    };

    /// <summary>
    /// 20 bytes: header plus a 16-byte IP text.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_MODIFY_ETHIP_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;                     			//MSG_MODIFY_ETHIP

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ethip;
    };

    /// <summary>
    /// 84 bytes: 4 header, 26 serial, 22 name, 16 IP and two 8-byte device names, the same lengths
    /// as the matching GATEWAY_INFO_ST fields.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
    public struct MSG_MODIFY_GW_ST {
        //消息头
        [MarshalAs(UnmanagedType.Struct)]
        public MSG_HEAD_ST head;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] gwSn;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public byte[] gwName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ethip;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] rs485;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] rs232;
    };

}
