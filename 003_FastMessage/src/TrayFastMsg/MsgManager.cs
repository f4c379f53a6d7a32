using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FastMessage;

namespace TrayFastMsg
{
    /// <summary>
    /// Takes the messages of the program's one FastMessageReader, keeps them and tells the user about them
    /// </summary>
    public class MsgManager
    {
        /// <summary>
        /// Reader that listens for the messages meant for this user
        /// </summary>
        private readonly FastMessageReader reader = new FastMessageReader();
        /// <summary>
        /// NotifyIcon that shows a balloon tip for each new message
        /// </summary>
        private readonly NotifyIcon notifyIcon;
        /// <summary>
        /// Timer that looks for new messages on the UI thread
        /// </summary>
        private readonly Timer timer = new Timer();

        /// <summary>
        /// Messages received, oldest first
        /// </summary>
        public List<FastMessage.Message> Mensajes { get; } = new List<FastMessage.Message>();

        /// <summary>
        /// Raised after new messages are added to Mensajes
        /// </summary>
        public event EventHandler NewMessages;

        public MsgManager(NotifyIcon notifyIcon)
        {
            this.notifyIcon = notifyIcon;
            this.timer.Tick += this.timer_Tick;
            this.timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (!this.reader.HayMensajes) return;
            while (this.reader.HayMensajes)
            {
                FastMessage.Message msg = this.reader.GetMensaje();
                this.Mensajes.Add(msg);
                this.notifyIcon.ShowBalloonTip(5000, msg.Origen, msg.Texto, ToolTipIcon.Info);
            }
            this.NewMessages?.Invoke(this, EventArgs.Empty);
        }
    }
}
