namespace Remote {
    /// <summary>
    /// Values are passed as int to Vspc. IF_RS485 is 1 and IF_RS232 is 2.
    /// </summary>
    public enum InterfaceType {
        IF_ETH  = 0,    //Eth设备
        IF_RS485,       //RS485设备
        IF_RS232,       //RS232设备
        IF_UNKNOWN      //未知设备

    }
}
