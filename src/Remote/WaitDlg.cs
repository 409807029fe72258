/*
 * Shows a small always-on-top busy dialog over a caller-given rectangle. Wait_Start runs
 * Wait_Thread on a background thread, which shows the dialog and every 100 ms calls Wait_Cartoon
 * to repaint the animated label, going through Invoke when the label belongs to another thread,
 * and to close the dialog once waitExit is set. Wait_End sets that flag and polls every 120 ms
 * until the worker ends, so it needs Wait_Start first.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;


namespace Remote {
    public partial class WaitDlg : XtraForm {
        private Thread waitThread = null;
        public bool waitExit;

        public int mParentX;
        public int mParentY;
        public int mParentW;
        public int mParentH;

        public WaitDlg(int x, int y, int w, int h) {
            InitializeComponent();
            this.mParentX = x;
            this.mParentY = y;
            this.mParentW = w;
            this.mParentH = h;
        }

        private void WaitDlg_Load(object sender, EventArgs e) {
            // Centres on the stored rectangle: x=100, w=500 and a dialog width of 100 give Left =
            // 100 + 400/2 = 300.
            this.Location = new Point(mParentX + (mParentW - this.Width) / 2,
                                      mParentY + (mParentH - this.Height) / 2);
        }

        public void Wait_End() {
            this.waitExit = true;
            while (this.waitThread.IsAlive) {
                Thread.Sleep(120);
            }
        }

        public void Wait_Start( WaitDlg obj ) {
            this.waitThread = new Thread(obj.Wait_Thread);
            this.waitThread.IsBackground = true;
            this.waitThread.Start(obj );
        }

        public delegate bool waitingFunc(object obj);

        public bool Wait_Cartoon(object obj) {
            bool bRet = false;
            WaitDlg waitingDlg = (WaitDlg)obj;
            if (waitingDlg.label_gif.InvokeRequired) {
            waitingFunc move = new waitingFunc(waitingDlg.Wait_Cartoon);
                    waitingDlg.Invoke(move, new object[] {obj }  );
            } else {
                waitingDlg.label_gif.Refresh();
                if (waitingDlg.waitExit  ) {
                    waitingDlg.Close();
                    bRet = true;
                }
            }
            return bRet;
        }

        public void Wait_Thread(object obj) {
            WaitDlg waitingDlg = (WaitDlg)obj;
            waitingDlg.Show();
            while (true) {
                if (Wait_Cartoon(obj)) {
                    break;
                }
                Thread.Sleep(100);
            }
        }


    }
}
