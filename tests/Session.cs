/*
 * Sets up each window test: a loopback server on ports the system picks, the client's settings
 * pointed at those ports, and a shown main window, plus helpers that type into its fields and
 * click its buttons as a user would. Pump lets timer-driven work run while a test waits, and
 * Dispose closes the window before it stops the server.
 */
extern alias server;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Remote.Tests {
    /// <summary>
    /// The server stand-in on loopback and the main window as Program.Main makes it, with the
    /// settings pointed at that server.
    /// </summary>
    public class Session : IDisposable {
        public server::RemoteServer.Server server;
        public Remote window;

        public Session() {
            server = new server::RemoteServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt"));
            // Port 0 lets the system choose free ports; Port and VpnPort report the ones it
            // picked.
            server.Start(0, 0);
            Properties.Settings.Default.ServerPort = server.Port;
            Properties.Settings.Default.VpnPort = server.VpnPort;
            window = Open();
        }

        public Remote Open() {
            Remote remote = new Remote(new string[0]);
            remote.Show();
            return remote;
        }

        public static void Login(Remote remote, string account, string password) {
            remote.text_account.Text = account;
            remote.text_password.Text = password;
            remote.btn_login.PerformClick();
        }

        public void AddGateway(string sn, string name, string rs485, string rs232) {
            window.text_sn.Text = sn;
            window.text_name.Text = name;
            window.text_ethIp.Text = "10.0.0.1";
            window.text_rs485.Text = rs485;
            window.text_rs232.Text = rs232;
            window.btn_add.PerformClick();
        }

        public void Select(string sn) {
            foreach (DataGridViewRow row in window.grid_gw.Rows) {
                // With no matching row the selection stays as it was; with several matches, the
                // last one wins.
                if ((string)row.Cells["sn"].Value == sn) window.grid_gw.CurrentCell = row.Cells[0];
            }
        }

        /// <summary>
        /// Runs the window's messages (timer, deferred events) until the condition holds or five
        /// seconds pass.
        /// </summary>
        public static bool Pump(Func<bool> until) {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!until() && DateTime.Now < end) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The condition is checked once more, so one that comes true just as the deadline
            // passes still counts.
            return until();
        }

        public void Dispose() {
            window.Close();
            server.Stop();
        }
    }
}
