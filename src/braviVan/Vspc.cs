namespace braviVan {
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// The opened virtual serial port driver. mCtrl is its handle, which every port is created
    /// under.
    /// </summary>
    public class VspcCtrl {
        public int mCtrl;

        public VspcCtrl() {
            mCtrl = Vspc.vspc_open();
        }
    }

    /// <summary>
    /// One virtual serial port of a gateway. What a serial program writes into the port is handed
    /// to the callback with the gateway's sn and the interface type; Vspc_Write goes the other way.
    /// </summary>
    public class Vspc {
        [DllImport("vspc.dll")]
        internal static extern int vspc_open();
        [DllImport("vspc.dll")]
        private static extern int vspc_create(int ctrl, string name);
        [DllImport("vspc.dll")]
        private static extern int vspc_read(int port, byte[] buf, int len, int timeoutMs);
        [DllImport("vspc.dll")]
        private static extern int vspc_write(int port, byte[] buf, int len);
        [DllImport("vspc.dll")]
        private static extern void vspc_delete(int ctrl, int port, string name);

        private VspcRecvCallBack recvCb;
        private string gwSn;
        private int ifType;
        private int ctrl;
        private string name;
        private volatile int port = -1;
        private Thread recvThread;

        public Vspc(VspcRecvCallBack recvCb, string gwSn, int ifType) {
            this.recvCb = recvCb;
            this.gwSn = gwSn;
            this.ifType = ifType;
        }

        public bool Vspc_Create(int ctrl, string name) {
            this.ctrl = ctrl;
            this.name = name;
            this.port = vspc_create(ctrl, name);
            if (this.port < 0) return false;

            this.recvThread = new Thread(Vspc_Recv);
            this.recvThread.IsBackground = true;
            this.recvThread.Start(this.port);
            return true;
        }

        public int Vspc_Write(byte[] data, int len) {
            int p = this.port;
            return p < 0 ? -1 : vspc_write(p, data, len);
        }

        /// <summary>
        /// Stops the reader, then removes the port; a port that was never created is left alone.
        /// </summary>
        public void Vspc_Delete() {
            int p = this.port;
            if (p < 0) return;
            this.port = -1;
            this.recvThread.Join();
            vspc_delete(this.ctrl, p, this.name);
        }

        private void Vspc_Recv(object obj) {
            int p = (int)obj;
            byte[] buf = new byte[2048];
            while (this.port == p) {
                int n = vspc_read(p, buf, buf.Length, 100);
                if (n < 0) break;
                if (n > 0) recvCb(gwSn, ifType, buf, n);
            }
        }
    }
}
