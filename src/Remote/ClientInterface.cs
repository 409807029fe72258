/*
 * Declares enumerations for a client's connection and work state, and a value type pairing receive
 * and send byte buffers with their lengths.
 */
namespace Remote {
	public enum ClientState {
        Unconnect   = 0,    //未连接
        Connected   = 1,    //已连接
        Online      = 2,    //已上线
        Offline     = 3,    //已离线
        Disconnect  = 4     //已断开，需释放资源
    }

    public enum ClientWorkState {
        Idle,
        Sended,
        Recved,
        Timeout,
    }

    public struct ClientNetInfo{
        public int recvLen;             //最大长度92
        public byte[] recvBuf;
        public int sendLen;
        public byte[] sendBuf;
    }

}
