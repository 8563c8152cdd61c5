namespace Selnodex.PDV.ParkingServiceUpdate.Setup.View
{
    partial class frmSetupStateBegin
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlConnectionString = new System.Windows.Forms.Panel();
            this.btnStateConnectionStringConnectionTest = new System.Windows.Forms.Button();
            this.lblStateConnectionStringPassword = new System.Windows.Forms.Label();
            this.lblStateConnectionStringUser = new System.Windows.Forms.Label();
            this.lblStateConnectionStringDatabase = new System.Windows.Forms.Label();
            this.lblStateConnectionStringIP = new System.Windows.Forms.Label();
            this.txtStateConnectionStringPassword = new System.Windows.Forms.TextBox();
            this.txtStateConnectionStringUser = new System.Windows.Forms.TextBox();
            this.txtStateConnectionStringDatabase = new System.Windows.Forms.TextBox();
            this.txtStateConnectionStringIP = new System.Windows.Forms.TextBox();
            this.pnlInstall = new System.Windows.Forms.Panel();
            this.pgbSetupState = new System.Windows.Forms.ProgressBar();
            this.lstStateFinishCheck = new System.Windows.Forms.ListBox();
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnForward = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblHeader = new System.Windows.Forms.Label();
            this.pnlBody.SuspendLayout();
            this.pnlConnectionString.SuspendLayout();
            this.pnlInstall.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.pnlConnectionString);
            this.pnlBody.Controls.Add(this.pnlInstall);
            this.pnlBody.Controls.Add(this.pnlInfo);
            this.pnlBody.Controls.Add(this.btnForward);
            this.pnlBody.Controls.Add(this.btnCancel);
            this.pnlBody.Controls.Add(this.lblHeader);
            this.pnlBody.Location = new System.Drawing.Point(12, 12);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(1079, 598);
            this.pnlBody.TabIndex = 0;
            // 
            // pnlConnectionString
            // 
            this.pnlConnectionString.Controls.Add(this.btnStateConnectionStringConnectionTest);
            this.pnlConnectionString.Controls.Add(this.lblStateConnectionStringPassword);
            this.pnlConnectionString.Controls.Add(this.lblStateConnectionStringUser);
            this.pnlConnectionString.Controls.Add(this.lblStateConnectionStringDatabase);
            this.pnlConnectionString.Controls.Add(this.lblStateConnectionStringIP);
            this.pnlConnectionString.Controls.Add(this.txtStateConnectionStringPassword);
            this.pnlConnectionString.Controls.Add(this.txtStateConnectionStringUser);
            this.pnlConnectionString.Controls.Add(this.txtStateConnectionStringDatabase);
            this.pnlConnectionString.Controls.Add(this.txtStateConnectionStringIP);
            this.pnlConnectionString.Location = new System.Drawing.Point(11, 297);
            this.pnlConnectionString.Name = "pnlConnectionString";
            this.pnlConnectionString.Size = new System.Drawing.Size(521, 204);
            this.pnlConnectionString.TabIndex = 5;
            this.pnlConnectionString.Visible = false;
            // 
            // btnStateConnectionStringConnectionTest
            // 
            this.btnStateConnectionStringConnectionTest.Location = new System.Drawing.Point(310, 110);
            this.btnStateConnectionStringConnectionTest.Name = "btnStateConnectionStringConnectionTest";
            this.btnStateConnectionStringConnectionTest.Size = new System.Drawing.Size(97, 23);
            this.btnStateConnectionStringConnectionTest.TabIndex = 26;
            this.btnStateConnectionStringConnectionTest.Text = "Testar Conexão";
            this.btnStateConnectionStringConnectionTest.UseVisualStyleBackColor = true;
            this.btnStateConnectionStringConnectionTest.Click += new System.EventHandler(this.btnStateConnectionStringConnectionTest_Click);
            // 
            // lblStateConnectionStringPassword
            // 
            this.lblStateConnectionStringPassword.AutoSize = true;
            this.lblStateConnectionStringPassword.Location = new System.Drawing.Point(3, 87);
            this.lblStateConnectionStringPassword.Name = "lblStateConnectionStringPassword";
            this.lblStateConnectionStringPassword.Size = new System.Drawing.Size(171, 13);
            this.lblStateConnectionStringPassword.TabIndex = 25;
            this.lblStateConnectionStringPassword.Text = "Insira a senha do banco de dados:";
            // 
            // lblStateConnectionStringUser
            // 
            this.lblStateConnectionStringUser.AutoSize = true;
            this.lblStateConnectionStringUser.Location = new System.Drawing.Point(3, 61);
            this.lblStateConnectionStringUser.Name = "lblStateConnectionStringUser";
            this.lblStateConnectionStringUser.Size = new System.Drawing.Size(164, 13);
            this.lblStateConnectionStringUser.TabIndex = 24;
            this.lblStateConnectionStringUser.Text = "Insira o login do banco de dados:";
            // 
            // lblStateConnectionStringDatabase
            // 
            this.lblStateConnectionStringDatabase.AutoSize = true;
            this.lblStateConnectionStringDatabase.Location = new System.Drawing.Point(3, 35);
            this.lblStateConnectionStringDatabase.Name = "lblStateConnectionStringDatabase";
            this.lblStateConnectionStringDatabase.Size = new System.Drawing.Size(168, 13);
            this.lblStateConnectionStringDatabase.TabIndex = 23;
            this.lblStateConnectionStringDatabase.Text = "Insira o nome do banco de dados:";
            // 
            // lblStateConnectionStringIP
            // 
            this.lblStateConnectionStringIP.AutoSize = true;
            this.lblStateConnectionStringIP.Location = new System.Drawing.Point(3, 10);
            this.lblStateConnectionStringIP.Name = "lblStateConnectionStringIP";
            this.lblStateConnectionStringIP.Size = new System.Drawing.Size(301, 13);
            this.lblStateConnectionStringIP.TabIndex = 22;
            this.lblStateConnectionStringIP.Text = "Insira o IP do servidor onde está localizado o banco de dados:";
            // 
            // txtStateConnectionStringPassword
            // 
            this.txtStateConnectionStringPassword.Location = new System.Drawing.Point(310, 84);
            this.txtStateConnectionStringPassword.Name = "txtStateConnectionStringPassword";
            this.txtStateConnectionStringPassword.PasswordChar = '*';
            this.txtStateConnectionStringPassword.Size = new System.Drawing.Size(200, 20);
            this.txtStateConnectionStringPassword.TabIndex = 21;
            // 
            // txtStateConnectionStringUser
            // 
            this.txtStateConnectionStringUser.Location = new System.Drawing.Point(310, 58);
            this.txtStateConnectionStringUser.Name = "txtStateConnectionStringUser";
            this.txtStateConnectionStringUser.Size = new System.Drawing.Size(200, 20);
            this.txtStateConnectionStringUser.TabIndex = 20;
            // 
            // txtStateConnectionStringDatabase
            // 
            this.txtStateConnectionStringDatabase.Location = new System.Drawing.Point(310, 32);
            this.txtStateConnectionStringDatabase.Name = "txtStateConnectionStringDatabase";
            this.txtStateConnectionStringDatabase.Size = new System.Drawing.Size(200, 20);
            this.txtStateConnectionStringDatabase.TabIndex = 19;
            // 
            // txtStateConnectionStringIP
            // 
            this.txtStateConnectionStringIP.Location = new System.Drawing.Point(310, 7);
            this.txtStateConnectionStringIP.Name = "txtStateConnectionStringIP";
            this.txtStateConnectionStringIP.Size = new System.Drawing.Size(200, 20);
            this.txtStateConnectionStringIP.TabIndex = 18;
            // 
            // pnlInstall
            // 
            this.pnlInstall.Controls.Add(this.pgbSetupState);
            this.pnlInstall.Controls.Add(this.lstStateFinishCheck);
            this.pnlInstall.Location = new System.Drawing.Point(532, 58);
            this.pnlInstall.Name = "pnlInstall";
            this.pnlInstall.Size = new System.Drawing.Size(521, 204);
            this.pnlInstall.TabIndex = 4;
            this.pnlInstall.Visible = false;
            // 
            // pgbSetupState
            // 
            this.pgbSetupState.Location = new System.Drawing.Point(0, 181);
            this.pgbSetupState.Maximum = 140;
            this.pgbSetupState.Name = "pgbSetupState";
            this.pgbSetupState.Size = new System.Drawing.Size(521, 23);
            this.pgbSetupState.TabIndex = 4;
            // 
            // lstStateFinishCheck
            // 
            this.lstStateFinishCheck.BackColor = System.Drawing.SystemColors.Control;
            this.lstStateFinishCheck.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstStateFinishCheck.FormattingEnabled = true;
            this.lstStateFinishCheck.Location = new System.Drawing.Point(3, 3);
            this.lstStateFinishCheck.Name = "lstStateFinishCheck";
            this.lstStateFinishCheck.Size = new System.Drawing.Size(515, 169);
            this.lstStateFinishCheck.TabIndex = 8;
            // 
            // pnlInfo
            // 
            this.pnlInfo.Controls.Add(this.lblInfo);
            this.pnlInfo.Location = new System.Drawing.Point(5, 58);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(521, 204);
            this.pnlInfo.TabIndex = 3;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(3, 3);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(505, 26);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "Esse é o instalador do Selnodex Parking Service, aplicação responsável pelo funcio" +
    "namento das cancelas.\r\nPara iniciar a instalação, clique em Avançar.";
            // 
            // btnForward
            // 
            this.btnForward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnForward.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnForward.Location = new System.Drawing.Point(451, 268);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(75, 23);
            this.btnForward.TabIndex = 2;
            this.btnForward.Text = "Avançar";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(370, 268);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Black;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.Color.White;
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(1079, 54);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Parking Service Setup";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmSetupStateBegin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1259, 629);
            this.Controls.Add(this.pnlBody);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSetupStateBegin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmSetupStateBegin";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmSetupStateBegin_Paint);
            this.pnlBody.ResumeLayout(false);
            this.pnlConnectionString.ResumeLayout(false);
            this.pnlConnectionString.PerformLayout();
            this.pnlInstall.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Button btnForward;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlInfo;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Panel pnlInstall;
        private System.Windows.Forms.ProgressBar pgbSetupState;
        private System.Windows.Forms.ListBox lstStateFinishCheck;
        private System.Windows.Forms.Panel pnlConnectionString;
        private System.Windows.Forms.Button btnStateConnectionStringConnectionTest;
        private System.Windows.Forms.Label lblStateConnectionStringPassword;
        private System.Windows.Forms.Label lblStateConnectionStringUser;
        private System.Windows.Forms.Label lblStateConnectionStringDatabase;
        private System.Windows.Forms.Label lblStateConnectionStringIP;
        private System.Windows.Forms.TextBox txtStateConnectionStringPassword;
        private System.Windows.Forms.TextBox txtStateConnectionStringUser;
        private System.Windows.Forms.TextBox txtStateConnectionStringDatabase;
        private System.Windows.Forms.TextBox txtStateConnectionStringIP;
    }
}
