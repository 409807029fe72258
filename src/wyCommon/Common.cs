/*
 * Helper routines for the protocol code: a 16-bit CRC, an MD5 hex digest, a hex dump, and
 * conversion between structs and byte arrays through unmanaged memory. The struct conversions
 * follow Marshal layout, so field sizes and order come from the struct declarations.
 * COM_SocketRecv loops until the requested count has arrived, which lets callers read a fixed-size
 * frame in one call.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace wyCommon
{
    class Common
    {
        /// <summary>
        /// Starts from 0xFFFF and, for each of len bytes from startPos, does a byte swap and three
        /// shift-XOR steps; a len of zero returns 0xFFFF unchanged.
        /// </summary>
        public ushort COM_Crc16(byte[] pBuf, int startPos, int len)
        {
            ushort crc;
            int cnt = startPos;
            crc = 0xFFFF;
            while (len-- > 0)
            {
                crc = (ushort)(crc >> 8 | crc << 8);
                crc ^= pBuf[cnt++];
                crc = (ushort)(crc ^ ((crc & 0xff) >> 4));
                crc = (ushort)(crc ^ (crc << 12));
                crc = (ushort)(crc ^ ((crc & 0xff) << 5));
            }
            return crc;
        }

        public string COM_Md5(string strText)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(Encoding.Default.GetBytes(strText));
            // BitConverter gives dash-separated uppercase pairs, which are lowered and stripped of
            // dashes into 32 hex characters.
            return BitConverter.ToString(result).ToLower().Replace("-", "");
        }

        public string COM_Bytes2String(byte[] data, int length)
        {
            StringBuilder temp = new StringBuilder(length * 2);
            for (int i = 0; i < length; i++)
            {
                // Each byte adds two hex digits and a space, so {0x0A, 0xFF} gives "0a ff " with a
                // trailing space.
                temp.AppendFormat("{0:x2} ", data[i]);
            }
            return temp.ToString();
        }

        /// <summary>
        /// bytes must be at least Marshal.SizeOf(stObj) long; the return value is that size, which
        /// callers may trim.
        /// </summary>
        public int COM_StructToBytes(Object stObj, byte[] bytes)
        {
            int size = Marshal.SizeOf(stObj);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(stObj, buffer, false);
            Marshal.Copy(buffer, bytes, 0, size);
            Marshal.FreeHGlobal(buffer);

            return size;
        }

        public byte[] COM_StructToBytes(object stObj)
        {
            int size = Marshal.SizeOf(stObj);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(stObj, buffer, false);
            Marshal.Copy(buffer, bytes, 0, size);
            Marshal.FreeHGlobal(buffer);

            return bytes;
        }

        /// <summary>
        /// Reads exactly len bytes into bytes[start]; a connection that the far end closes throws
        /// as a lost one.
        /// </summary>
        public void COM_SocketRecv(Socket socket, byte[] bytes, int start, int len)
        {
            // Receive may return fewer bytes than asked for, so the window moves forward by n
            // until len reaches zero.
            while (len > 0)
            {
                int n = socket.Receive(bytes, start, len, SocketFlags.None);
                if (n == 0) throw new SocketException((int)SocketError.ConnectionReset);
                start += n;
                len -= n;
            }
        }

        public object COM_BytesToStruct(byte[] bytes, int start, int byteCnt, Type type)
        {
            // byteCnt acts as the end of the valid data: with start 0, byteCnt 17 and a 5127-byte
            // struct, 17 bytes are copied into a buffer of full struct size.
            int size = Math.Min(Marshal.SizeOf(type), byteCnt - start);
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(type));
            Marshal.Copy(bytes, start, buffer, size);
            object obj = Marshal.PtrToStructure(buffer, type);
            Marshal.FreeHGlobal(buffer);

            return obj;
        }
    }
}
