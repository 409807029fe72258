/*
 * Builds and parses the frames of a binary request/response protocol. Every frame starts with a
 * header of two tag bytes, a version code and a message type. Requests get this header from
 * Msg_BuildReqHead, while Msg_BuildResp fills it inline and adds the response flag. Each builder
 * fills a marshalled struct, copying strings into fixed zero-filled byte fields, then serialises
 * it into the caller's buffer through Common.COM_StructToBytes and returns the byte count to send.
 * Incoming bytes go the other way through COM_BytesToStruct, and Msg_ValidResp checks the header
 * before the type is used.
 */
namespace lormeRex
{
    public class Message
    {
        private static byte MSG_VERSION_CODE = 1;
        private static byte MSG_TAG1 = 0xAA;
        private static byte MSG_TAG2 = 0xBB;
        /// <summary>
        /// Fixed widths of the text fields in the request structs: version, gateway name, account
        /// or gateway serial, and password.
        /// </summary>
        private static int MSG_VER_NAME_LEN = 8;
        private static int MSG_GATEWAY_NAME_LEN = 22;
        private static int MSG_ACCOUNT_LEN = 26;
        private static int MSG_PASSWORD_LEN = 34;
        /// <summary>
        /// Capacity of the request data field; Msg_BuildDataReq clamps payloads to it and trims the
        /// unused part from the returned length.
        /// </summary>
        private static int MSG_PACKET_LEN = 2048;
        /// <summary>
        /// Size of the response data field, which Msg_BuildResp subtracts back out so that only the
        /// used bytes count.
        /// </summary>
        private static int MSG_RESP_DATA_LEN = 5120;

        // Message type
        private static byte MSG_TYPE_MASK = 0x7F;

        #region -----Build functions-----

        /// <summary>
        /// Returns only the bytes actually used: the marshalled size minus the unused part of the
        /// fixed 5120-byte data field.
        /// </summary>
        public int Msg_BuildResp(byte[] outBuf, MSG_TYPE_EN msgType, MSG_ERROR_CODE_EN errCode, byte[] data, int dataLen)
        {
            MSG_RESP_ST st;
            st = new MSG_RESP_ST();

            wyCommon.Common common = new wyCommon.Common();

            st.head.tag = new byte[2];
            st.head.tag[0] = MSG_TAG1;
            st.head.tag[1] = MSG_TAG2;
            st.head.verCode = MSG_VERSION_CODE;
            // OR-ing in MSG_IS_RESP marks the frame as a response; Msg_ValidResp requires that
            // flag and Msg_GetResp masks it off again.
            st.head.msgType = (byte)(msgType | MSG_TYPE_EN.MSG_IS_RESP);

            st.errorCode = (byte)errCode;
            // With a dataLen of zero no data array is allocated and nothing is copied.
            if (dataLen > 0)
            {
                st.data = new byte[dataLen];
                // data must hold at least dataLen bytes, or Array.Copy throws.
                System.Array.Copy(data, st.data, dataLen);
            }
            st.dataLen = (ushort)dataLen;

            int bufLen = common.COM_StructToBytes(st, outBuf);

            // Example: the struct marshals to 5127 bytes, so with a dataLen of 10 the length sent is
            // 5127 - 5120 + 10 = 17.
            return bufLen - MSG_RESP_DATA_LEN + dataLen;
        }

        /// <summary>
        /// Fills the header shared by all requests; the type goes in unchanged, without the
        /// response flag, and the tag field always gets a fresh two-byte array.
        /// </summary>
        public void Msg_BuildReqHead(ref MSG_HEAD_ST head, MSG_TYPE_EN msgType)
        {
            head.tag = new byte[2];
            head.tag[0] = MSG_TAG1;
            head.tag[1] = MSG_TAG2;
            head.verCode = MSG_VERSION_CODE;
            head.msgType = (byte)msgType;
        }

        public int Msg_BuildOnlineReq(byte[] outBuf, string version, string account, string password)
        {
            byte[] temp;
            wyCommon.Common common = new wyCommon.Common();

            MSG_ONLINE_ST st;
            st = new MSG_ONLINE_ST();
            // The PC role and a cfgTime of zero are fixed for every login this client sends.
            st.role = (byte)MSG_CLIENT_ROLE_EN.CLIENT_ROLE_PC;
            st.cfgTime = 0;
            st.version = new byte[MSG_VER_NAME_LEN];
            st.account = new byte[MSG_ACCOUNT_LEN];
            st.password = new byte[MSG_PASSWORD_LEN];
            // The 16-byte ethip field is left all zeros in a login request.
            st.ethip = new byte[16];

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_ONLINE);

            // Each string is encoded with the platform default encoding and copied into a
            // zero-filled fixed array, so shorter text is padded with zeros; encoded text longer
            // than the field (8, 26 or 34 bytes here) makes Array.Copy throw.
            temp = System.Text.Encoding.Default.GetBytes(version);
            System.Array.Copy(temp, st.version, temp.Length);

            temp = System.Text.Encoding.Default.GetBytes(account);
            System.Array.Copy(temp, st.account, temp.Length);

            temp = System.Text.Encoding.Default.GetBytes(password);
            System.Array.Copy(temp, st.password, temp.Length);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildOfflineReq(byte[] outBuf)
        {
            wyCommon.Common common = new wyCommon.Common();

            MSG_OFFLINE_ST st;
            st = new MSG_OFFLINE_ST();

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_OFFLINE);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildKeepAliveReq(byte[] outBuf)
        {
            wyCommon.Common common = new wyCommon.Common();

            MSG_KEEP_ALIVE_ST st;
            st = new MSG_KEEP_ALIVE_ST();

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_KEEP_ALIVE);

            // The traffic counters and signal value are always sent as zero in a keep-alive.
            st.txTotal = 0;
            st.rxTotal = 0;
            st.rssi = 0;

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildGetVpnAddrReq(byte[] outBuf)
        {
            wyCommon.Common common = new wyCommon.Common();

            MSG_GET_VPN_ST st;
            st = new MSG_GET_VPN_ST();

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_GET_VPN_ADDR);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildGetGatewayReq(byte[] outBuf)
        {
            wyCommon.Common common = new wyCommon.Common();

            MSG_GET_GW_LIST_ST st;
            st = new MSG_GET_GW_LIST_ST();

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_GET_GW_LIST);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildGwVpnOnReq(byte[] outBuf,
            string gwSn, string vpnServerIp, string pcIp)
        {
            byte[] temp;
            wyCommon.Common common = new wyCommon.Common();

            MSG_VPN_ON_ST st;
            st = new MSG_VPN_ON_ST();

            st.gwSn = new byte[MSG_ACCOUNT_LEN];
            // Both IP fields are 16 bytes, and the same padding and length rule as in the login
            // request applies to them.
            st.vpnServerIp = new byte[16];
            st.pcIp = new byte[16];

            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_GW_VPN_ON);

            temp = System.Text.Encoding.Default.GetBytes(gwSn);
            System.Array.Copy(temp, st.gwSn, temp.Length);

            temp = System.Text.Encoding.Default.GetBytes(vpnServerIp);
            System.Array.Copy(temp, st.vpnServerIp, temp.Length);

            temp = System.Text.Encoding.Default.GetBytes(pcIp);
            System.Array.Copy(temp, st.pcIp, temp.Length);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildGwVpnOffReq(byte[] outBuf, string gwSn)
        {
            byte[] temp;
            wyCommon.Common common = new wyCommon.Common();

            MSG_VPN_OFF_ST st;
            st = new MSG_VPN_OFF_ST();

            st.gwSn = new byte[MSG_ACCOUNT_LEN];
            Msg_BuildReqHead(ref st.head, MSG_TYPE_EN.MSG_GW_VPN_OFF);

            temp = System.Text.Encoding.Default.GetBytes(gwSn);
            System.Array.Copy(temp, st.gwSn, temp.Length);

            return common.COM_StructToBytes(st, outBuf);
        }

        public int Msg_BuildDataReq(byte[] outBuf, MSG_TYPE_EN msgType, byte[] data, ushort dataLen)
        {
            wyCommon.Common common = new wyCommon.Common();

            MSG_DATA_ST st;
            st = new MSG_DATA_ST();
            st.data = new byte[MSG_PACKET_LEN];

            // Example: a dataLen of 3000 becomes 2048, so only the first 2048 bytes of data are
            // sent.
            if (dataLen > MSG_PACKET_LEN)
            {
                dataLen = (ushort)MSG_PACKET_LEN;
            }
            Msg_BuildReqHead(ref st.head, msgType);

            st.dataLen = dataLen;
            System.Array.Copy(data, st.data, dataLen);

            int bufLen = common.COM_StructToBytes(st, outBuf);

            // Example: with a dataLen of 100, 2048 - 100 = 1948 unused bytes are dropped from the
            // marshalled size.
            bufLen -= (MSG_PACKET_LEN - dataLen);
            return bufLen;
        }

        /// <summary>
        /// The message type comes from the caller, so one gateway field layout serves whatever type
        /// is passed in.
        /// </summary>
        public int Msg_BuildModifyGw(byte[] outBuf, MSG_TYPE_EN msgType,
            string gwSn, string gwName, string gwIp, string rs485, string rs232)
        {
            byte[] temp;
            wyCommon.Common common = new wyCommon.Common();

            MSG_MODIFY_GW_ST st;
            st = new MSG_MODIFY_GW_ST();

            Msg_BuildReqHead(ref st.head, msgType);
            st.gwSn = new byte[MSG_ACCOUNT_LEN];
            temp = System.Text.Encoding.Default.GetBytes(gwSn);
            System.Array.Copy(temp, st.gwSn, temp.Length);

            st.gwName = new byte[MSG_GATEWAY_NAME_LEN];
            temp = System.Text.Encoding.Default.GetBytes(gwName);
            System.Array.Copy(temp, st.gwName, temp.Length);

            st.ethip = new byte[16];
            temp = System.Text.Encoding.Default.GetBytes(gwIp);
            System.Array.Copy(temp, st.ethip, temp.Length);

            // The two serial settings are 8-byte text fields, so their encoded strings must fit in
            // 8 bytes.
            st.rs485 = new byte[8];
            temp = System.Text.Encoding.Default.GetBytes(rs485);
            System.Array.Copy(temp, st.rs485, temp.Length);

            st.rs232 = new byte[8];
            temp = System.Text.Encoding.Default.GetBytes(rs232);
            System.Array.Copy(temp, st.rs232, temp.Length);

            return common.COM_StructToBytes(st, outBuf);
        }

        #endregion

        #region -----API functions-----

        /// <summary>
        /// A header passes only when both tag bytes and the version code match what this class
        /// sends and the response flag is set, so a request header fails the check.
        /// </summary>
        public bool Msg_ValidResp(MSG_HEAD_ST msgHead)
        {
            bool valid = false;
            if ((msgHead.tag[0] == MSG_TAG1) &&
                (msgHead.tag[1] == MSG_TAG2) &&
                (msgHead.verCode == MSG_VERSION_CODE) &&
                (msgHead.msgType & (byte)MSG_TYPE_EN.MSG_IS_RESP) != 0)
            {
                valid = true;
            }

            return valid;
        }

        public MSG_RESP_ST Msg_GetResp(byte[] data, int dataLen)
        {
            wyCommon.Common common = new wyCommon.Common();

            // Only the smaller of the struct size and dataLen is copied from the start of data.
            MSG_RESP_ST st = (MSG_RESP_ST)common.COM_BytesToStruct(data, 0, dataLen, typeof(MSG_RESP_ST));

            if (Msg_ValidResp(st.head))
            {
                // Masking with 0x7F clears the high bit, so msgType can be compared with the plain
                // request types.
                st.head.msgType = (byte)(st.head.msgType & MSG_TYPE_MASK);
            }
            else
            {
                // An invalid header is reported as MSG_NONE, so callers can reject the frame by
                // checking the type alone; the other fields are still returned as parsed.
                st.head.msgType = (byte)MSG_TYPE_EN.MSG_NONE;
            }

            return st;
        }

        public MSG_ERROR_CODE_EN Msg_RespErrorCode(byte[] data, int dataLen)
        {
            wyCommon.Common common = new wyCommon.Common();

            // The header is not checked here; the error code byte is returned exactly as it was
            // marshalled.
            MSG_RESP_ST st = (MSG_RESP_ST)common.COM_BytesToStruct(data, 0, dataLen, typeof(MSG_RESP_ST));

            return (MSG_ERROR_CODE_EN)st.errorCode;
        }
        #endregion
    }
}
