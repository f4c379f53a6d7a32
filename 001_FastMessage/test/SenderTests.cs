/*
 * Runs the sender executable under mono and checks what it prints and what it sends, using a UDP
 * listener on loopback. A valid call with origin, destination and text must print nothing and
 * deliver one datagram whose lines are those three arguments. A blank origin, an empty destination
 * or a missing argument must print the usage line and send nothing.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace FastMessage.Tests
{
    public class SenderTests
    {
        private static string Run(params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "FastMessage.exe " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // The child process gets this variable set to loopback, which is where the test's
            // listener waits for the datagram.
            psi.EnvironmentVariables["fastmessage"] = "127.0.0.1";
            using (Process p = Process.Start(psi))
            {
                // Standard output is read to the end before WaitForExit, because a child that
                // fills the redirected pipe would block, and then WaitForExit would never return.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void SendsOneDatagramAndShowsUsageOtherwise()
        {
            // The listener is bound before any run, so a datagram sent by the child is not lost.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, FastMessageLib.puerto)))
            {
                // With this timeout, a missing datagram makes Receive throw after 5 seconds
                // instead of hanging the test.
                listener.Client.ReceiveTimeout = 5000;
                Assert.Equal("", Run("ana", "root;otros", "hola a todos"));
                IPEndPoint from = null;
                string[] lines = Encoding.ASCII.GetString(listener.Receive(ref from)).Split('\n');
                // Trimming '\r' lets the check pass whether the sender ends lines with \n or with
                // \r\n.
                Assert.Equal(new[] { "ana", "root;otros", "hola a todos" }, Array.ConvertAll(lines, l => l.TrimEnd('\r')));

                const string usage = "FastMessage origen destino \"mensaje\"\n";
                Assert.Equal(usage, Run("ana", "root"));
                Assert.Equal(usage, Run(" ", "root", "hola"));
                Assert.Equal(usage, Run("ana", "", "hola"));
                // Zero pending bytes after the three rejected runs shows that none of them sent a
                // datagram.
                Assert.Equal(0, listener.Available);
            }
        }
    }
}
