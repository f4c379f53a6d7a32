using System;
using System.Windows.Forms;

namespace TrayFastMsg
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Manager whose messages are listed
        /// </summary>
        public MsgManager MsgManager { get; set; }

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the manager's messages: date, sender and text
        /// </summary>
        public void AjListado()
        {
            this.listado.Items.Clear();
            foreach (FastMessage.Message msg in this.MsgManager.Mensajes)
            {
                this.listado.Items.Add(new ListViewItem(new[] { msg.Fecha.ToString(), msg.Origen, msg.Texto }));
            }
        }

        /// <summary>
        /// Event triggered when the manager has new messages
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        public void OnNewMessage(object sender, EventArgs e)
        {
            this.AjListado();
        }
    }
}
