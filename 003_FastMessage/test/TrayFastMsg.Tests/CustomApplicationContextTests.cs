/*
 * Builds the tray context, reaches its private fields and handlers by reflection and checks the
 * full path. A message sent on loopback must raise NewMessages and appear in the details form's
 * list. Clicking Exit must then clear the form and hide the icon.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FastMessage;
using Xunit;

namespace TrayFastMsg.Tests
{
    // The context's reader keeps port 9900 for this process.
    public class CustomApplicationContextTests
    {
        private static object Field(object context, string name)
        {
            // GetField returns null for an unknown name, so renaming a private field makes this
            // throw NullReferenceException.
            return typeof(CustomApplicationContext).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        }

        private static void Handle(object context, string name, EventArgs e)
        {
            // The handler is invoked with a null sender, so handlers that read sender would fail
            // here.
            typeof(CustomApplicationContext).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(context, new object[] { null, e });
        }

        [Fact]
        public void ShowsAReceivedMessageAndQuitsFromTheMenu()
        {
            Environment.SetEnvironmentVariable("fastmessage", "127.0.0.1");
            var context = new CustomApplicationContext();
            var notifyIcon = (NotifyIcon)Field(context, "notifyIcon");
            bool raised = false;
            ((MsgManager)Field(context, "msgManager")).NewMessages += (s, e) => raised = true;
            Thread.Sleep(1000);

            // The form is read later from detailsForm, so the click handler runs before the
            // message is sent.
            Handle(context, "notifyIcon_Click", EventArgs.Empty);
            FastMessageLib.SendMessage(new FastMessage.Message("ana", FastMessageReader.Origen, "hola"));
            for (int i = 0; i < 50 && !raised; i++)
            {
                // DoEvents pumps this thread's message loop, which lets the manager's Windows
                // Forms timer tick. While the test only sleeps, that timer never ticks.
                Application.DoEvents();
                Thread.Sleep(100);
            }

            Assert.True(raised);
            var form = (Form1)Field(context, "detailsForm");
            // The ListView is the form's only control. Its sub-items 1 and 2 hold the origin and
            // the text.
            ListViewItem item = Assert.Single(((ListView)form.Controls[0]).Items.Cast<ListViewItem>());
            Assert.Equal("ana", item.SubItems[1].Text);
            Assert.Equal("hola", item.SubItems[2].Text);

            // The test expects a left-button mouse-up to open the context menu.
            Handle(context, "notifyIcon_MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(notifyIcon.ContextMenuStrip.Visible);
            notifyIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(m => m.Text == "Exit").PerformClick();
            Assert.Null(Field(context, "detailsForm"));
            Assert.False(notifyIcon.Visible);
        }
    }
}
