/*
 * Lists a TCP client's three lifecycle states: created, connected, closed.
 */
namespace drariRo {
    public enum ClientState {
        init,               //初始状态，该类被实例化  
        connected,          //建立TCP连接   
        closed              //断开连接


    };
}
