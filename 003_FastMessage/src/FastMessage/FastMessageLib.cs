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
                byte[] packet = Encoding.ASCII.GetBytes(msg.DataGram);
                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse("255.255.255.255"), puerto);
                udp.Send(packet, packet.Length, remoteEndPoint);
            }
        }
    }

}
