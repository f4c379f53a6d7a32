using System.Net.Sockets;
using System.Text;
using System.Net;

namespace FastMessage
{
    public static class FastMessageLib
    {
        public static readonly int puerto = 9900;
	    public static void SendMessage(Message msg)
        {
            using (UdpClient udp = new UdpClient())
            {
                // ASCII encoding turns any character outside ASCII into '?', so accents in the
                // origin, recipients or text do not survive the trip.
                byte[] packet = Encoding.ASCII.GetBytes(msg.DataGram);
                // The environment variable fastmessage, when set, gives the address instead of the broadcast one.
                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(System.Environment.GetEnvironmentVariable("fastmessage") ?? "255.255.255.255"), puerto);
                // UDP gives no delivery report: a lost or unread datagram raises nothing here.
                udp.Send(packet, packet.Length, remoteEndPoint);
            }
        }
    }

}
