/*
 * Declares serial-port settings for the virtual serial ports: baud rate, parity, stop-bit and
 * data-bit enumerations, each ending in an UNKNOWN value one past its last valid one, a
 * byte-packed UART configuration, and the delegate that receives data tagged with a gateway serial
 * number and interface type.
 */
namespace braviVan {
    using System;
    using System.Runtime.InteropServices;

    public enum vspcBaudRate {
        VSPC_BAUD_RATE_1200 = 1200,
        VSPC_BAUD_RATE_2400 = 2400,
        VSPC_BAUD_RATE_4800 = 4800,
        VSPC_BAUD_RATE_9600 = 9600,
        VSPC_BAUD_RATE_19200 = 19200,
        VSPC_BAUD_RATE_38400 = 38400,
        VSPC_BAUD_RATE_57600 = 57600,
        VSPC_BAUD_RATE_115200 = 115200,
        VSPC_BAUD_RATE_UNKNOWN = 115201
    }

    public enum vspcParity {
        VSPC_PARITY_NO = 0,
        VSPC_PARITY_ODD = 1,
        VSPC_PARITY_EVEN = 2,
        VSPC_PARITY_UNKNOWN = 3
    }

    public enum vspcStopBits {
        VSPC_STOP_BIT_ONE = 1,
        VSPC_STOP_BIT_TWO = 2,
        VSPC_STOP_BIT_UNKNOWN = 3
    }

    public enum vspcDataBits {
        VSPC_DATA_BITS_7 = 7,
        VSPC_DATA_BITS_8 = 8,
        VSPC_DATA_BITS_UNKNOWN = 9
    }

    /// <summary>
    /// Pack = 1 makes this 8 bytes: a 4-byte baud rate then four single bytes, with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UART_CONFIG_ST {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 baudRate;
        [MarshalAs(UnmanagedType.U1)]
        public byte dataBits;				//5-8  
        [MarshalAs(UnmanagedType.U1)]
        public byte stopBits;				//1-2
        [MarshalAs(UnmanagedType.U1)]
        public byte parity;				//NONE,ODD,EVEND,MARK,SPACE
        [MarshalAs(UnmanagedType.U1)]
        public byte reserved;
    };

    public delegate bool VspcRecvCallBack(string gwSn, int ifType, byte[] recvData, int dataLen);
}
