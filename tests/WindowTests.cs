/*
 * Drives the real main window through Session against the loopback server, clicking its buttons
 * and reading its labels, grid rows and fields. The tests cover login and its refusals, adding,
 * modifying and deleting gateways, losing the server, and carrying serial data over a VPN link and
 * back. Each gateway's two virtual ports show up as files under /tmp, so the tests check that
 * these files appear and vanish as gateways come and go. Each test uses its own sn values and port
 * names.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Remote.Tests {
    public class WindowTests {
        private static string Port(string name) {
            return Path.Combine("/tmp", name);
        }

        [Fact]
        public void Login_GoodAccount_GoesOnline_AndLogoutFreesIt() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                Assert.Equal(ClientState.Online, session.window.clientState);
                Assert.Equal("Online: demo", session.window.label_msg.Text);
                Assert.True(session.window.panel_gw.Enabled);

                // Clicking the login button while online logs out, which must free the account on
                // the server so that a second window can log in with it.
                session.window.btn_login.PerformClick();
                Assert.Equal(ClientState.Offline, session.window.clientState);
                Remote second = session.Open();
                Session.Login(second, "demo", "demo123");
                Assert.Equal(ClientState.Online, second.clientState);
                second.Close();
            }
        }

        [Fact]
        public void Login_Refused_SaysWhy() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "wrong");
                Assert.Equal(ClientState.Unconnect, session.window.clientState);
                Assert.Equal("Unknown account or wrong password", session.window.label_msg.Text);

                // The first window stays online, so the same account from a second connection is
                // refused as a repeat.
                Session.Login(session.window, "demo", "demo123");
                Remote second = session.Open();
                Session.Login(second, "demo", "demo123");
                Assert.Equal(ClientState.Unconnect, second.clientState);
                Assert.Equal("This account is online on another connection", second.label_msg.Text);

                // With the server stopped, the login cannot connect, and the message names the
                // address it tried.
                session.server.Stop();
                Session.Login(second, "field", "field456");
                Assert.StartsWith("No server at 127.0.0.1:", second.label_msg.Text);
                second.Close();
            }
        }

        [Fact]
        public void Gateways_Listed_WithTheirPorts() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                session.AddGateway("LIST1", "pump", "ls1a", "ls1b");
                session.AddGateway("LIST2", "boiler", "ls2a", "ls2b");

                Assert.Equal(2, session.window.gwListDb.Rows.Count);
                Assert.Equal("boiler", session.window.gwListDb.Rows[1]["name"]);
                Assert.Equal("online", session.window.gwListDb.Rows[1]["state"]);
                foreach (string port in new string[] { "ls1a", "ls1b", "ls2a", "ls2b" }) {
                    Assert.True(File.Exists(Port(port)), port);
                }
            }
            // Disposing the session must remove the gateways' port files as well.
            Assert.False(File.Exists(Port("ls1a")));
        }

        [Fact]
        public void Gateways_Modify_Delete_AndTheirErrors() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                session.AddGateway("MOD1", "pump", "md1a", "md1b");
                // A second add with the same sn is refused and leaves the list at one gateway.
                session.AddGateway("MOD1", "again", "md2a", "md2b");
                Assert.Equal("Gateway MOD1 exists already", session.window.label_msg.Text);
                Assert.Single(session.window.gwList);

                session.Select("MOD1");
                Assert.Equal("md1a", session.window.text_rs485.Text);
                session.window.text_name.Text = "well";
                // Changing a port name must replace the old file with a new one.
                session.window.text_rs485.Text = "md3a";
                session.window.btn_modify.PerformClick();
                Assert.Equal("well", session.window.gwListDb.Rows[0]["name"]);
                Assert.True(File.Exists(Port("md3a")));
                Assert.False(File.Exists(Port("md1a")));

                session.window.btn_delete.PerformClick();
                Assert.Equal(0, session.window.gwListDb.Rows.Count);
                Assert.False(File.Exists(Port("md3a")));
                // The second delete names a gateway the server no longer holds, so the server
                // answers with an error and the window reports a refusal.
                session.window.btn_delete.PerformClick();
                Assert.Equal("The server refused gateway MOD1", session.window.label_msg.Text);
            }
        }

        [Fact]
        public void LostServer_ReleasesAll_BackToLogin() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                session.AddGateway("LOST1", "pump", "lo1a", "lo1b");
                session.server.Stop();

                // The window notices the lost server by itself, not on a click, so the test pumps
                // its messages until the state drops to Unconnect. The list and the ports must
                // then be gone, and the login fields must be usable again.
                Assert.True(Session.Pump(() => session.window.clientState == ClientState.Unconnect));
                Assert.Equal(0, session.window.gwListDb.Rows.Count);
                Assert.False(File.Exists(Port("lo1a")));
                Assert.Equal("Login", session.window.btn_login.Text);
                Assert.True(session.window.text_account.Enabled);
            }
        }

        private static string Echo(string port, string text) {
            using (FileStream serial = new FileStream(Port(port), FileMode.Open, FileAccess.ReadWrite)) {
                byte[] sent = Encoding.ASCII.GetBytes(text);
                serial.Write(sent, 0, sent.Length);
                serial.Flush();
                byte[] got = new byte[sent.Length];
                int n = 0;
                // The read blocks, so it runs on a task while this thread pumps the window's
                // messages. If five seconds pass, the partial text is returned and fails the
                // comparison.
                Task read = Task.Run(() => { while (n < got.Length) n += serial.Read(got, n, got.Length - n); });
                Session.Pump(() => read.IsCompleted);
                return Encoding.ASCII.GetString(got, 0, n);
            }
        }

        [Fact]
        public void Connect_CarriesBothPorts_AndTheFiguresMove() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                session.AddGateway("VPN1", "pump", "vp1a", "vp1b");
                session.Select("VPN1");
                // Connecting makes the server pair the gateway with the next VPN link, whose
                // loopback sends each frame back on the same port, so each port must return
                // exactly what was written to it.
                session.window.btn_connect.PerformClick();
                Assert.Equal(GwState.connected, session.window.gwList["VPN1"].state);

                Assert.Equal("read 485", Echo("vp1a", "read 485"));
                Assert.Equal("read 232", Echo("vp1b", "read 232"));
                // The tx/s figure is waited for with Pump instead of being read at once.
                Assert.True(Session.Pump(() => session.window.gwListDb.Rows[0]["tx/s"].ToString() != "0"));
            }
        }

        [Fact]
        public void Connect_UnknownSn_Refused_AndDisconnect() {
            using (Session session = new Session()) {
                Session.Login(session.window, "demo", "demo123");
                session.AddGateway("VPN2", "pump", "vp2a", "vp2b");
                GatewayInfo gw = session.window.gwList["VPN2"];
                // The row's values are kept so that the entry can be rebuilt after the delete
                // removes it from the grid.
                object[] row = gw.dr.ItemArray;
                session.window.btn_delete.PerformClick();
                // The window still shows it, as a list read before another client deleted it.
                gw.dr = session.window.gwListDb.NewRow();
                gw.dr.ItemArray = row;
                session.window.gwListDb.Rows.Add(gw.dr);
                session.window.gwList["VPN2"] = gw;
                session.Select("VPN2");

                // The server refuses MSG_GW_VPN_ON for an sn it does not hold, and the gateway
                // must stay online instead of connected.
                session.window.btn_connect.PerformClick();
                Assert.Equal("The server refused to connect gateway VPN2", session.window.label_msg.Text);
                Assert.Equal(GwState.online, gw.state);

                session.AddGateway("VPN3", "boiler", "vp3a", "vp3b");
                session.Select("VPN3");
                session.window.btn_connect.PerformClick();
                // Disconnecting must drop the VPN socket and mark the gateway disconnected.
                session.window.btn_disconnect.PerformClick();
                Assert.Equal(GwState.disconnected, session.window.gwList["VPN3"].state);
                Assert.Null(session.window.gwList["VPN3"].vpnSocket);
            }
        }
    }
}
