using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TrayFastMsg
{
    /// <summary>
    /// ApplicationContext does not depend on a main Form and is able to close the application when your last Form has closed.
    /// </summary>
    public class CustomApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Message manager that notifies about new messages
        /// </summary>
        private readonly MsgManager msgManager;
        /// <summary>
        /// Our form instance
        /// </summary>
        private Form1 detailsForm;
        /// <summary>
        /// Component manager object required by VS to dispose the NotifyIcon
        /// </summary>
        private IContainer components;
        /// <summary>
        /// NotifyIcon that will be shown in the taskbar tray area
        /// </summary>
        private NotifyIcon notifyIcon;
        /// <summary>
        /// Default ctor
        /// </summary>
        public CustomApplicationContext()
        {
            // initialize context - Which actually is creating NotifyIcon with the wanted settings
            this.InitializeContext();
            // The message manager is created after the NotifyIcon, which it receives
            this.msgManager = new MsgManager(this.notifyIcon);
        }
        /// <summary>
        /// The form is created once and reused until closed. It is placed at the bottom-right
        /// corner of the primary screen's working area.
        /// </summary>
        private void ShowForm()
        {
            if (this.detailsForm == null)
            {
                this.detailsForm = new Form1 { MsgManager = msgManager };
                this.detailsForm.Closed += this.detailsForm_Closed;   // Avoid to have an open reference to the form
                // that way when the user clicks again on the notify icon, this form will be automatically
                //  recreated and shown again
                var workingArea = Screen.PrimaryScreen.WorkingArea;
                Point formLocation = new Point(workingArea.Right - detailsForm.Width,
                                               workingArea.Bottom - detailsForm.Height);
                this.detailsForm.Location = formLocation;
                // This subscription must be removed in detailsForm_Closed, or the manager keeps
                // calling into a closed form.
                this.msgManager.NewMessages += detailsForm.OnNewMessage;
            }

            // Runs on every show, also when the form already exists.
            this.detailsForm.AjListado();
            // Show it always - Give the user the possibility to Bring to Front if they clicked on the icon if detailsForm was already
            // visible under other opened forms:
            this.detailsForm.Show();
            this.detailsForm.BringToFront();
            this.detailsForm.Activate();
        }

        /// <summary>
        /// Event triggered on Notify icon double click
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // A double click also raises Click, so ShowForm may run twice. The second call finds
            // the form already built and only brings it forward.
            this.ShowForm();
        }

        /// <summary>
        /// Event triggered on Notify icon mouse up
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void notifyIcon_MouseUp(object sender,
            MouseEventArgs e)
        {
            //Only if the Left button was clicked
            if (e.Button == MouseButtons.Left)
            {
                //Get the method information using reflection
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu",
                    BindingFlags.Instance | BindingFlags.NonPublic);

                // Mono's NotifyIcon has no ShowContextMenu: there the menu is shown at the cursor
                if (mi != null) mi.Invoke(this.notifyIcon, null);
                else this.notifyIcon.ContextMenuStrip.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Event triggered on Form closed, release resources
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void detailsForm_Closed(object sender, EventArgs e)
        {
            // Avoid to have reference on a closed form and
            // free the Garbage Collector
            if (this.detailsForm != null && this.msgManager!=null)
            {
                // Unsubscribing needs the form reference, so it must happen before the field is
                // cleared below.
                msgManager.NewMessages -= this.detailsForm.OnNewMessage;
            }

            this.detailsForm = null;
        }

        #region NotifyIcon related methods

        /// <summary>
        /// Initializes the context by creating our shiny new NotifyIcon
        /// </summary>
        private void InitializeContext()
        {
            // The container owns the NotifyIcon, so disposing it in Dispose removes the icon as
            // well.
            this.components = new System.ComponentModel.Container();

            // attach the notifyicon to the new component container
            this.notifyIcon = new NotifyIcon(this.components)
            {
                // the icon image
                Icon = Properties.Resources.alertgrayico,

                // should be visible
                Visible = true,

                // the menu, whose Exit item quits
                ContextMenuStrip = new ContextMenuStrip(),
            };
            this.notifyIcon.ContextMenuStrip.Items.Add("Exit", null, this.exitItem_Click);

            // Attach double click event to show the dialog
            this.notifyIcon.DoubleClick += this.notifyIcon_DoubleClick;
            // A left click therefore both opens the menu (MouseUp) and shows the form (Click).
            this.notifyIcon.MouseUp += notifyIcon_MouseUp;
            this.notifyIcon.Click += this.notifyIcon_Click;
        }

        private void notifyIcon_Click(object sender, EventArgs e)
        {
            this.ShowForm();
        }
        /// <summary>
        /// Releases resources
        /// </summary>
        /// <param name="disposing">managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // release only if we are managed
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
        }

        /// <summary>
        /// Event triggered on "Exit" menu item click
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void exitItem_Click(object sender, EventArgs e)
        {
            // quit message loop
            // That will trigger ExitThreadCore
            this.ExitThread();
        }

        /// <summary>
        /// Actually process the close
        /// </summary>
        protected override void ExitThreadCore()
        {
            // Closing the form raises Closed, which unsubscribes it from the message manager
            // before the loop ends.
            if (this.detailsForm != null)
            {
                this.detailsForm.Close();
            }
            // Hiding the icon here, rather than waiting for Dispose, takes it off the tray as soon
            // as the loop ends.
            this.notifyIcon.Visible = false; // should remove lingering tray icon!

            // continue with default implementation
            base.ExitThreadCore();
        }

        #endregion
    }
}
