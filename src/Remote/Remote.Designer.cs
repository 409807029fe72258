namespace Remote {
    partial class Remote {
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.Label label_account;
        public System.Windows.Forms.TextBox text_account;
        public System.Windows.Forms.Label label_password;
        public System.Windows.Forms.TextBox text_password;
        public System.Windows.Forms.Button btn_login;
        public System.Windows.Forms.Label label_msg;
        public System.Windows.Forms.Button btn_exit;
        public System.Windows.Forms.Panel panel_gw;
        public System.Windows.Forms.DataGridView grid_gw;
        public System.Windows.Forms.Label label_sn;
        public System.Windows.Forms.TextBox text_sn;
        public System.Windows.Forms.Label label_name;
        public System.Windows.Forms.TextBox text_name;
        public System.Windows.Forms.Label label_ethIp;
        public System.Windows.Forms.TextBox text_ethIp;
        public System.Windows.Forms.Label label_rs485;
        public System.Windows.Forms.TextBox text_rs485;
        public System.Windows.Forms.Label label_rs232;
        public System.Windows.Forms.TextBox text_rs232;
        public System.Windows.Forms.Button btn_refresh;
        public System.Windows.Forms.Button btn_add;
        public System.Windows.Forms.Button btn_modify;
        public System.Windows.Forms.Button btn_delete;
        public System.Windows.Forms.Button btn_connect;
        public System.Windows.Forms.Button btn_disconnect;
        public System.Windows.Forms.Timer timer_keepAlive;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label_account = new System.Windows.Forms.Label();
            this.text_account = new System.Windows.Forms.TextBox();
            this.label_password = new System.Windows.Forms.Label();
            this.text_password = new System.Windows.Forms.TextBox();
            this.btn_login = new System.Windows.Forms.Button();
            this.label_msg = new System.Windows.Forms.Label();
            this.btn_exit = new System.Windows.Forms.Button();
            this.panel_gw = new System.Windows.Forms.Panel();
            this.grid_gw = new System.Windows.Forms.DataGridView();
            this.label_sn = new System.Windows.Forms.Label();
            this.text_sn = new System.Windows.Forms.TextBox();
            this.label_name = new System.Windows.Forms.Label();
            this.text_name = new System.Windows.Forms.TextBox();
            this.label_ethIp = new System.Windows.Forms.Label();
            this.text_ethIp = new System.Windows.Forms.TextBox();
            this.label_rs485 = new System.Windows.Forms.Label();
            this.text_rs485 = new System.Windows.Forms.TextBox();
            this.label_rs232 = new System.Windows.Forms.Label();
            this.text_rs232 = new System.Windows.Forms.TextBox();
            this.btn_refresh = new System.Windows.Forms.Button();
            this.btn_add = new System.Windows.Forms.Button();
            this.btn_modify = new System.Windows.Forms.Button();
            this.btn_delete = new System.Windows.Forms.Button();
            this.btn_connect = new System.Windows.Forms.Button();
            this.btn_disconnect = new System.Windows.Forms.Button();
            this.timer_keepAlive = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grid_gw)).BeginInit();
            this.panel_gw.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_account
            // 
            this.label_account.Location = new System.Drawing.Point(12, 15);
            this.label_account.Name = "label_account";
            this.label_account.Size = new System.Drawing.Size(60, 18);
            this.label_account.Text = "Account";
            // 
            // text_account
            // 
            this.text_account.Location = new System.Drawing.Point(75, 12);
            this.text_account.MaxLength = 26;
            this.text_account.Name = "text_account";
            this.text_account.Size = new System.Drawing.Size(150, 22);
            // 
            // label_password
            // 
            this.label_password.Location = new System.Drawing.Point(240, 15);
            this.label_password.Name = "label_password";
            this.label_password.Size = new System.Drawing.Size(65, 18);
            this.label_password.Text = "Password";
            // 
            // text_password
            // 
            this.text_password.Location = new System.Drawing.Point(308, 12);
            this.text_password.MaxLength = 34;
            this.text_password.Name = "text_password";
            this.text_password.PasswordChar = '*';
            this.text_password.Size = new System.Drawing.Size(150, 22);
            // 
            // btn_login
            // 
            this.btn_login.Location = new System.Drawing.Point(475, 7);
            this.btn_login.Name = "btn_login";
            this.btn_login.Size = new System.Drawing.Size(100, 32);
            this.btn_login.Text = "Login";
            this.btn_login.Click += new System.EventHandler(this.btn_login_Click);
            // 
            // label_msg
            // 
            this.label_msg.Location = new System.Drawing.Point(590, 15);
            this.label_msg.Name = "label_msg";
            this.label_msg.Size = new System.Drawing.Size(400, 18);
            // 
            // btn_exit
            // 
            this.btn_exit.Image = global::Remote.Properties.Resources.exit;
            this.btn_exit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_exit.Location = new System.Drawing.Point(890, 520);
            this.btn_exit.Name = "btn_exit";
            this.btn_exit.Size = new System.Drawing.Size(100, 32);
            this.btn_exit.Text = "Exit";
            this.btn_exit.Click += new System.EventHandler(this.btn_exit_Click);
            // 
            // panel_gw
            // 
            this.panel_gw.Controls.Add(this.grid_gw);
            this.panel_gw.Controls.Add(this.label_sn);
            this.panel_gw.Controls.Add(this.text_sn);
            this.panel_gw.Controls.Add(this.label_name);
            this.panel_gw.Controls.Add(this.text_name);
            this.panel_gw.Controls.Add(this.label_ethIp);
            this.panel_gw.Controls.Add(this.text_ethIp);
            this.panel_gw.Controls.Add(this.label_rs485);
            this.panel_gw.Controls.Add(this.text_rs485);
            this.panel_gw.Controls.Add(this.label_rs232);
            this.panel_gw.Controls.Add(this.text_rs232);
            this.panel_gw.Controls.Add(this.btn_refresh);
            this.panel_gw.Controls.Add(this.btn_add);
            this.panel_gw.Controls.Add(this.btn_modify);
            this.panel_gw.Controls.Add(this.btn_delete);
            this.panel_gw.Controls.Add(this.btn_connect);
            this.panel_gw.Controls.Add(this.btn_disconnect);
            this.panel_gw.Enabled = false;
            this.panel_gw.Location = new System.Drawing.Point(0, 45);
            this.panel_gw.Name = "panel_gw";
            this.panel_gw.Size = new System.Drawing.Size(1002, 465);
            // 
            // grid_gw
            // 
            this.grid_gw.AllowUserToAddRows = false;
            this.grid_gw.AllowUserToDeleteRows = false;
            this.grid_gw.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grid_gw.Location = new System.Drawing.Point(12, 0);
            this.grid_gw.MultiSelect = false;
            this.grid_gw.Name = "grid_gw";
            this.grid_gw.ReadOnly = true;
            this.grid_gw.RowHeadersVisible = false;
            this.grid_gw.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid_gw.Size = new System.Drawing.Size(978, 380);
            this.grid_gw.SelectionChanged += new System.EventHandler(this.grid_gw_SelectionChanged);
            // 
            // label_sn
            // 
            this.label_sn.Location = new System.Drawing.Point(12, 393);
            this.label_sn.Name = "label_sn";
            this.label_sn.Size = new System.Drawing.Size(50, 18);
            this.label_sn.Text = "sn";
            // 
            // text_sn
            // 
            this.text_sn.Location = new System.Drawing.Point(64, 390);
            this.text_sn.MaxLength = 26;
            this.text_sn.Name = "text_sn";
            this.text_sn.Size = new System.Drawing.Size(150, 22);
            // 
            // label_name
            // 
            this.label_name.Location = new System.Drawing.Point(228, 393);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(50, 18);
            this.label_name.Text = "name";
            // 
            // text_name
            // 
            this.text_name.Location = new System.Drawing.Point(280, 390);
            this.text_name.MaxLength = 22;
            this.text_name.Name = "text_name";
            this.text_name.Size = new System.Drawing.Size(130, 22);
            // 
            // label_ethIp
            // 
            this.label_ethIp.Location = new System.Drawing.Point(424, 393);
            this.label_ethIp.Name = "label_ethIp";
            this.label_ethIp.Size = new System.Drawing.Size(50, 18);
            this.label_ethIp.Text = "ethIp";
            // 
            // text_ethIp
            // 
            this.text_ethIp.Location = new System.Drawing.Point(476, 390);
            this.text_ethIp.MaxLength = 16;
            this.text_ethIp.Name = "text_ethIp";
            this.text_ethIp.Size = new System.Drawing.Size(110, 22);
            // 
            // label_rs485
            // 
            this.label_rs485.Location = new System.Drawing.Point(600, 393);
            this.label_rs485.Name = "label_rs485";
            this.label_rs485.Size = new System.Drawing.Size(50, 18);
            this.label_rs485.Text = "rs485";
            // 
            // text_rs485
            // 
            this.text_rs485.Location = new System.Drawing.Point(652, 390);
            this.text_rs485.MaxLength = 8;
            this.text_rs485.Name = "text_rs485";
            this.text_rs485.Size = new System.Drawing.Size(80, 22);
            // 
            // label_rs232
            // 
            this.label_rs232.Location = new System.Drawing.Point(746, 393);
            this.label_rs232.Name = "label_rs232";
            this.label_rs232.Size = new System.Drawing.Size(50, 18);
            this.label_rs232.Text = "rs232";
            // 
            // text_rs232
            // 
            this.text_rs232.Location = new System.Drawing.Point(798, 390);
            this.text_rs232.MaxLength = 8;
            this.text_rs232.Name = "text_rs232";
            this.text_rs232.Size = new System.Drawing.Size(80, 22);
            // 
            // btn_refresh
            // 
            this.btn_refresh.Image = global::Remote.Properties.Resources.refresh;
            this.btn_refresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_refresh.Location = new System.Drawing.Point(12, 425);
            this.btn_refresh.Name = "btn_refresh";
            this.btn_refresh.Size = new System.Drawing.Size(100, 32);
            this.btn_refresh.Text = "Refresh";
            this.btn_refresh.Click += new System.EventHandler(this.btn_refresh_Click);
            // 
            // btn_add
            // 
            this.btn_add.Image = global::Remote.Properties.Resources.add;
            this.btn_add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_add.Location = new System.Drawing.Point(122, 425);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new System.Drawing.Size(100, 32);
            this.btn_add.Text = "Add";
            this.btn_add.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // btn_modify
            // 
            this.btn_modify.Image = global::Remote.Properties.Resources.modify;
            this.btn_modify.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_modify.Location = new System.Drawing.Point(232, 425);
            this.btn_modify.Name = "btn_modify";
            this.btn_modify.Size = new System.Drawing.Size(100, 32);
            this.btn_modify.Text = "Modify";
            this.btn_modify.Click += new System.EventHandler(this.btn_modify_Click);
            // 
            // btn_delete
            // 
            this.btn_delete.Image = global::Remote.Properties.Resources.delete;
            this.btn_delete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_delete.Location = new System.Drawing.Point(342, 425);
            this.btn_delete.Name = "btn_delete";
            this.btn_delete.Size = new System.Drawing.Size(100, 32);
            this.btn_delete.Text = "Delete";
            this.btn_delete.Click += new System.EventHandler(this.btn_delete_Click);
            // 
            // btn_connect
            // 
            this.btn_connect.Location = new System.Drawing.Point(452, 425);
            this.btn_connect.Name = "btn_connect";
            this.btn_connect.Size = new System.Drawing.Size(100, 32);
            this.btn_connect.Text = "Connect";
            this.btn_connect.Click += new System.EventHandler(this.btn_connect_Click);
            // 
            // btn_disconnect
            // 
            this.btn_disconnect.Location = new System.Drawing.Point(562, 425);
            this.btn_disconnect.Name = "btn_disconnect";
            this.btn_disconnect.Size = new System.Drawing.Size(100, 32);
            this.btn_disconnect.Text = "Disconnect";
            this.btn_disconnect.Click += new System.EventHandler(this.btn_disconnect_Click);
            // 
            // timer_keepAlive
            // 
            this.timer_keepAlive.Interval = 1000;
            this.timer_keepAlive.Tick += new System.EventHandler(this.timer_keepAlive_Tick);
            // 
            // Remote
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1002, 564);
            this.Controls.Add(this.label_account);
            this.Controls.Add(this.text_account);
            this.Controls.Add(this.label_password);
            this.Controls.Add(this.text_password);
            this.Controls.Add(this.btn_login);
            this.Controls.Add(this.label_msg);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.panel_gw);
            this.Name = "Remote";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Remote";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Remote_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grid_gw)).EndInit();
            this.panel_gw.ResumeLayout(false);
            this.panel_gw.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
