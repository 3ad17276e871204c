/*
 * A Windows Forms window that creates a RemObjects SDK SuperTcp server channel and an in-memory
 * session manager in its component container, with SSL certificate, host name and thread pool left
 * null.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using RemObjects.SDK.Server;

namespace Zendadex
{
	public class Form1 : System.Windows.Forms.Form
	{
    private System.ComponentModel.IContainer components = null;
    private RemObjects.SDK.Server.IpSuperTcpServerChannel ipSuperTcpServerChannel1;
    private RemObjects.SDK.Server.MemorySessionManager memorySessionManager1;

    public Form1()
		{
			InitializeComponent();
			
		}

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // Both components were built with this container, so disposing it disposes them.
        if( disposing )
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.ipSuperTcpServerChannel1 = new RemObjects.SDK.Server.IpSuperTcpServerChannel(this.components);
            this.memorySessionManager1 = new RemObjects.SDK.Server.MemorySessionManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ipSuperTcpServerChannel1)).BeginInit();
            this.SuspendLayout();
            // 
            // ipSuperTcpServerChannel1
            // 
            ((RemObjects.SDK.Server.SuperTcpServerChannel)(this.ipSuperTcpServerChannel1)).SslOptions.Certificate = null;
            ((RemObjects.SDK.Server.SuperTcpServerChannel)(this.ipSuperTcpServerChannel1)).SslOptions.TargetHostName = null;
            ((RemObjects.SDK.Server.SuperTcpServerChannel)(this.ipSuperTcpServerChannel1)).ThreadPool = null;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "Form1";
            this.Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.ipSuperTcpServerChannel1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
