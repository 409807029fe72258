/*
 * Checks the message layer and its helpers without a network: requests and responses are built
 * into one shared buffer and read back, the CRC-16, MD5 and hex-dump helpers are compared with
 * known values, and a gateway record is turned into the window's gateway entry. Every request must
 * start with the same four-byte head, and a response counts as valid only when its head has the
 * right tag, version and response type. The last test also makes real virtual ports, so files
 * appear under /tmp until its Vspc_Delete calls remove them.
 */
using System.IO;
using System.Text;
using braviVan;
using lormeRex;
using wyCommon;
using Xunit;

namespace Remote.Tests {
    public class RuleTests {
        private Message message = new Message();
        private byte[] buf = new byte[5127];

        /// <summary>
        /// Bytes 0 and 1 are the fixed tag, byte 2 is the version code 1 and byte 3 is the message
        /// type, the same head that Msg_ValidResp checks below; len is the length the builder
        /// returned.
        /// </summary>
        private void AssertHead(int len, int expectedLen, MSG_TYPE_EN msgType) {
            Assert.Equal(expectedLen, len);
            Assert.Equal(new byte[] { 0xAA, 0xBB, 1, (byte)msgType }, new byte[] { buf[0], buf[1], buf[2], buf[3] });
        }

        [Fact]
        public void Requests_HeadsAndLengths() {
            AssertHead(message.Msg_BuildOnlineReq(buf, "1.0.0.0", "demo", new Common().COM_Md5("demo123")), 93, MSG_TYPE_EN.MSG_ONLINE);
            Assert.Equal(1, buf[4]);
            AssertHead(message.Msg_BuildOfflineReq(buf), 4, MSG_TYPE_EN.MSG_OFFLINE);
            AssertHead(message.Msg_BuildKeepAliveReq(buf), 16, MSG_TYPE_EN.MSG_KEEP_ALIVE);
            AssertHead(message.Msg_BuildGetVpnAddrReq(buf), 4, MSG_TYPE_EN.MSG_GET_VPN_ADDR);
            AssertHead(message.Msg_BuildGetGatewayReq(buf), 4, MSG_TYPE_EN.MSG_GET_GW_LIST);
            AssertHead(message.Msg_BuildGwVpnOnReq(buf, "GW1", "127.0.0.1", "127.0.0.1"), 62, MSG_TYPE_EN.MSG_GW_VPN_ON);
            AssertHead(message.Msg_BuildGwVpnOffReq(buf, "GW1"), 30, MSG_TYPE_EN.MSG_GW_VPN_OFF);
            AssertHead(message.Msg_BuildModifyGw(buf, MSG_TYPE_EN.MSG_UPDATE_GATEWAY, "GW1", "pump", "10.0.0.1", "a", "b"), 84, MSG_TYPE_EN.MSG_UPDATE_GATEWAY);
            // The sn field follows the four-byte head directly, so byte 4 holds the first letter
            // of GW1.
            Assert.Equal((byte)'G', buf[4]);
            // A data frame is the head, a two-byte little-endian length and the bytes: 4 + 2 + 3 =
            // 9, with 3, 0 as the length.
            AssertHead(message.Msg_BuildDataReq(buf, MSG_TYPE_EN.MSG_DATA_232, new byte[] { 7, 8, 9 }, 3), 9, MSG_TYPE_EN.MSG_DATA_232);
            Assert.Equal(new byte[] { 3, 0, 7, 8, 9 }, new byte[] { buf[4], buf[5], buf[6], buf[7], buf[8] });
            // 3000 bytes are cut to 2048, the buffer size Vspc reads into, giving 4 + 2 + 2048 =
            // 2054; the server's Loopback reads the same six-byte prefix before the data.
            Assert.Equal(2054, message.Msg_BuildDataReq(buf, MSG_TYPE_EN.MSG_DATA_485, new byte[3000], 3000));
        }

        [Fact]
        public void Response_BuiltAndRead_OnlyWithAValidHead() {
            // A response adds seven bytes to its data, so 7 bytes of address give 14 here, and an
            // answer without data gives 7 below.
            int len = message.Msg_BuildResp(buf, MSG_TYPE_EN.MSG_GET_VPN_ADDR, MSG_ERROR_CODE_EN.MSG_OK, Encoding.ASCII.GetBytes("1.2.3.4"), 7);
            Assert.Equal(14, len);
            Assert.Equal(0x86, buf[3]);
            MSG_RESP_ST resp = message.Msg_GetResp(buf, len);
            Assert.Equal((byte)MSG_TYPE_EN.MSG_GET_VPN_ADDR, resp.head.msgType);
            Assert.Equal("1.2.3.4", Encoding.ASCII.GetString(resp.data, 0, resp.dataLen));

            // An error answer carries no data: null with length 0 yields the bare seven bytes, and
            // the error code reads back from them.
            Assert.Equal(7, message.Msg_BuildResp(buf, MSG_TYPE_EN.MSG_ONLINE, MSG_ERROR_CODE_EN.MSG_ERROR_REPEAT, null, 0));
            Assert.Equal(MSG_ERROR_CODE_EN.MSG_ERROR_REPEAT, message.Msg_RespErrorCode(buf, 7));

            // Only the first four bytes are decoded, which is the head of the MSG_ONLINE error
            // answer just built.
            MSG_HEAD_ST head = (MSG_HEAD_ST)new Common().COM_BytesToStruct(buf, 0, 4, typeof(MSG_HEAD_ST));
            Assert.True(message.Msg_ValidResp(head));
            // Each of the following steps breaks the head in one more way: first the type lacks
            // MSG_IS_RESP, then the flag is restored but the version is 2, then the version is
            // right but the second tag byte is wrong. Each must make the head invalid.
            head.msgType = (byte)MSG_TYPE_EN.MSG_ONLINE;
            Assert.False(message.Msg_ValidResp(head));
            head.msgType |= (byte)MSG_TYPE_EN.MSG_IS_RESP;
            head.verCode = 2;
            Assert.False(message.Msg_ValidResp(head));
            head.verCode = 1;
            head.tag[1] = 0xAA;
            Assert.False(message.Msg_ValidResp(head));

            // Writing a plain request type into byte 3 makes Msg_GetResp give back a head of
            // MSG_NONE instead of throwing.
            buf[3] = (byte)MSG_TYPE_EN.MSG_ONLINE;
            Assert.Equal((byte)MSG_TYPE_EN.MSG_NONE, message.Msg_GetResp(buf, 7).head.msgType);
        }

        [Fact]
        public void Common_Crc16_Md5_HexDump() {
            Common common = new Common();
            // 0x29B1 is the well-known check value of CRC-16/CCITT-FALSE over "123456789"; the
            // leading x checks that the offset 1 is honoured.
            Assert.Equal(0x29B1, common.COM_Crc16(Encoding.ASCII.GetBytes("x123456789"), 1, 9));
            // An empty range leaves the initial value 0xFFFF untouched.
            Assert.Equal(0xFFFF, common.COM_Crc16(buf, 0, 0));
            // The MD5 is expected as lowercase hex without separators, the form in which the
            // server stores passwords and compares them.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", common.COM_Md5("abc"));
            // Only len bytes are dumped, each as two lowercase hex digits and a space, so 0x55 is
            // left out.
            Assert.Equal("0a ff 01 ", common.COM_Bytes2String(new byte[] { 0x0a, 0xff, 0x01, 0x55 }, 3));
        }

        /// <summary>
        /// Builds a zero-padded, fixed-size ASCII field as the structs hold it; text longer than
        /// size makes CopyTo throw.
        /// </summary>
        private static byte[] Field(string text, int size) {
            byte[] field = new byte[size];
            Encoding.ASCII.GetBytes(text).CopyTo(field, 0);
            return field;
        }

        [Fact]
        public void GatewayInfo_FromRecord_StateAndTrimmedFields() {
            GATEWAY_INFO_ST st = new GATEWAY_INFO_ST();
            st.name = Field("pump", 22);
            st.sn = Field("GWRULE", 26);
            st.version = Field("V2.4.9", 8);
            st.ethIp = Field("10.0.0.9", 16);
            st.rs485 = Field("gr485", 8);
            st.rs232 = Field("gr232", 8);
            st.state = 1;
            st.txTotal = 1500;
            System.Data.DataTable table = new System.Data.DataTable();
            // The constructor is expected to create the ports named in rs485 and rs232, which is
            // why /tmp/gr485 exists right afterwards; the callback only has to return true.
            GatewayInfo gw = new GatewayInfo(st, new VspcCtrl(), (sn, ifType, data, len) => true, table);
            Assert.Equal(GwState.online, gw.state);
            Assert.Equal("pump", gw.name);
            Assert.Equal("10.0.0.9", gw.ethIp);
            Assert.Equal(1500u, gw.txTotal0);
            Assert.True(File.Exists("/tmp/gr485"));
            // Deleting both ports by hand must remove the file again.
            gw.vspc485.Vspc_Delete();
            gw.vspc232.Vspc_Delete();
            Assert.False(File.Exists("/tmp/gr485"));

            // A second entry with state 2 and empty port names must come out offline; it shares
            // the same table.
            st.state = 2;
            st.rs485 = Field("", 8);
            st.rs232 = Field("", 8);
            Assert.Equal(GwState.offline, new GatewayInfo(st, new VspcCtrl(), (sn, ifType, data, len) => true, table).state);
        }
    }
}
