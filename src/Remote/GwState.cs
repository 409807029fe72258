namespace Remote {
    /// <summary>
    /// GatewayInfo sets only offline or online when it is built from a server record.
    /// </summary>
    public enum GwState {
        offline,          //离线
        online,           //上线
        connecting,       //连接VPN服务器
        connected,        //连接成功
        disconnecting,    //正在断开连接
        disconnected,     //断开连接
        reconnect         //被阻止，需要重新连接
    };
}
