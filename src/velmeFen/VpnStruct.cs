namespace velmeFen {
    /// <summary>
    /// start and stop are request flags. init, running and exit report what the thread is actually
    /// doing.
    /// </summary>
    public enum VpnThreadState {
        init,         //未开始
        start,         //线程开始（标志位）
        running,        //线程运行中	
        stop,          //线程结束（标志位）
        exit,          //线程已结束
    };

    /// <summary>
    /// exited marks program shutdown rather than a link state.
    /// </summary>
    public enum VpnConnectState {
        disconnected,                   //断开
        connecting,                     //正在连接 			
        reconnecting,                   //正在重新连接
        connected,                      //连接成功 		
        exited                          //退出程序
    };
}
