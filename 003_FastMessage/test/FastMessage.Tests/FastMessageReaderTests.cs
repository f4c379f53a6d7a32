/*
 * Exercises one shared FastMessageReader by sending through FastMessageLib on loopback and polling
 * what the reader keeps. Receive waits up to 50 × 100 ms = 5 s and then requires exactly one
 * queued message. This means each test must take every message it causes the reader to keep.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace FastMessage.Tests
{
    // One reader for the whole process: it keeps port 9900.
    public class FastMessageReaderTests
    {
        private static readonly FastMessageReader reader;

        static FastMessageReaderTests()
        {
            // The host is set before the reader exists and before any test sends.
            Environment.SetEnvironmentVariable("fastmessage", "127.0.0.1");
            reader = new FastMessageReader();
            // A one-second pause lets the reader start listening before the first datagram
            // arrives.
            Thread.Sleep(1000);
        }

        private static Message Receive()
        {
            for (int i = 0; i < 50 && !reader.HayMensajes; i++) Thread.Sleep(100);
            // Requiring exactly one message catches both a message that never arrived and one that
            // should have been dropped.
            Assert.Equal(1, reader.NumMensajes);
            return reader.GetMensaje();
        }

        [Fact]
        public void KeepsMessagesForThisUser()
        {
            string texto = "primera" + Environment.NewLine + "segunda";
            // The destination lists another user and then this user's name in upper case, so a
            // match is expected inside a ';' list and regardless of case.
            FastMessageLib.SendMessage(new Message("ana", "otros;" + FastMessageReader.Origen.ToUpper(), texto));

            Message msg = Receive();
            Assert.False(reader.HayMensajes);
            Assert.Equal("ana", msg.Origen);
            Assert.Equal(new[] { "otros", FastMessageReader.Origen.ToUpper() }, msg.Destino);
            Assert.Equal(texto, msg.Texto);
        }

        [Fact]
        public void DropsMessagesForOthersUnlessDebugmode()
        {
            FastMessageLib.SendMessage(new Message("ana", "otros;nadie", "no es para mi"));
            using (var udp = new UdpClient())
            {
                // This datagram has only two lines and no text. The later Receive, which expects a
                // single message, shows that it was not kept.
                byte[] corto = Encoding.ASCII.GetBytes("ana" + Environment.NewLine + FastMessageReader.Origen);
                udp.Send(corto, corto.Length, "127.0.0.1", FastMessageLib.puerto);
            }
            FastMessageLib.SendMessage(new Message("ana", FastMessageReader.Origen, "para mi"));
            // Only "para mi" may be queued here, so both earlier datagrams must have been dropped.
            Assert.Equal("para mi", Receive().Texto);

            reader.Debugmode = true;
            try
            {
                FastMessageLib.SendMessage(new Message("ana", "otros;nadie", "para otros"));
                // In debug mode a message for others is kept, with its destination appended to the
                // origin in parentheses.
                Assert.Equal("ana(otros;nadie)", Receive().Origen);
            }
            finally
            {
                // The reader is shared, so debug mode is switched off even when an assert fails.
                reader.Debugmode = false;
            }
        }
    }
}
