namespace FastMessage
{
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Principal;
    using System.Text;

    public class FastMessageLib
    {
        public static readonly int puerto = 9900;

        public static void SendMessage(Message msg)
        {
            using (UdpClient dClient = new UdpClient())
            {
                // ASCII turns every non-ASCII character, such as accented letters, into '?'.
                byte[] bSend = Encoding.ASCII.GetBytes(msg.DataGram);

                // The limited broadcast address reaches every host on the local segment only;
                // routers do not forward it. The environment variable fastmessage, when set, gives another address.
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(System.Environment.GetEnvironmentVariable("fastmessage") ?? "255.255.255.255"), puerto);

                dClient.Send(bSend, bSend.Length, endPoint);                
            }
        }
        public static string GetOrigen()
        {
            return WindowsIdentity.GetCurrent().Name;
        }
    }
}
