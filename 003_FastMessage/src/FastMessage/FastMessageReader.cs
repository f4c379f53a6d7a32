/*
 * Listens for UDP text datagrams on the shared port and queues those addressed to the current
 * Windows user or to one of the user's domain groups. The constructor binds the socket and starts
 * a background task that calls Lectura repeatedly. Each call parses at most one datagram with
 * Message.Factory, checks it against Escucha and enqueues it through PutMensaje under queuelock.
 * Escucha starts as just the user name and widens once GetEscucha's background task has resolved
 * the group names. Consumers poll HayMensajes or NumMensajes and take messages with GetMensaje.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FastMessage
{
    public class FastMessageReader
    {
        /// <summary>
        /// When true, every parsed message is queued whatever its destinations, and its origin is
        /// tagged with those destinations.
        /// </summary>
        public bool Debugmode = false;
        private static string _origen=null;
        private int Puerto;

        public static string Origen
        {
            get
            {
                // Computed on first use and cached in a static that all readers share.
                if (_origen == null) _origen = GetOrigen();
                return _origen;
            }
        }

        public static bool Loading { get; private set; }

        private static string[] _escucha=null;
        private static readonly object lockescucha = new object();
        private object queuelock = new object();
        Queue<Message> Mensajes = new Queue<Message>();
        TimeSpan timeToWait = TimeSpan.FromSeconds(1);

        public static string[] Escucha
        {
            get 
            {
                lock (lockescucha)
                {
                    // Until the group lookup finishes, only the user's own name is listened for; a
                    // clone is returned so callers cannot alter the shared array.
                    if (_escucha == null) return new string[]{Origen};
                    return (string[])_escucha.Clone();
                }
            }
        }

        public FastMessageReader()
        {
            Puerto = FastMessageLib.puerto;
            Mensajes = new Queue<Message>();
            GetOrigen();
            GetEscucha();
            CancellationTokenSource cts = new CancellationTokenSource();
            CancellationToken ct = cts.Token;
            // Bound here, so that a port in use throws to the caller
            UdpClient udpClient = new UdpClient(Puerto);
            
            Task.Factory.StartNew(() =>
            {
                ct.ThrowIfCancellationRequested();
                using (udpClient)
                {
                    while (!ct.IsCancellationRequested) Lectura(udpClient, ct);
                    udpClient.Close();
                }
            }, ct);
        }

        private void Lectura(UdpClient udpClient, CancellationToken ct)
        {
            // One pending receive is polled in one-second waits so the loop can notice
            // cancellation; once a datagram is handled or dropped, the method returns and the
            // caller starts a new receive.
            var asynchResult = udpClient.BeginReceive(null, null);
            while (!ct.IsCancellationRequested)
            {
                
                bool success = asynchResult.AsyncWaitHandle.WaitOne(timeToWait);
                if (success)
                {
                    IPEndPoint ep = null;
                    byte[] packet = udpClient.EndReceive(asynchResult, ref ep);
                    string data = Encoding.ASCII.GetString(packet);
                    // Splitting on both CR and LF while dropping empty entries turns
                    // "origin\r\ndest\r\ntext" into three parts, but it also removes blank lines
                    // from the text.
                    string[] datos = data.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    Message msg = Message.Factory(datos);
                    if (msg == null || !(msg.CheckDestino(Escucha) || Debugmode))
                    {
                        // Mensaje inválido o no es para mí
                        break;
                    }
                    if (Debugmode) msg.Origen += "(" + string.Join(";", msg.Destino) + ")";
                    PutMensaje(msg);
                    break;
                }
            }
        }

        public static string GetOrigen()
        {
            return GetDominioNombre().Last();
        }

        public static string[] GetDominioNombre()
        {
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            return wi.Name.Split(new[] { '\\' });
        }
        private static void GetEscucha()
        {
            // Once a list has been stored, later readers skip the lookup.
            lock (lockescucha) if (_escucha != null) return;
            Task.Factory.StartNew(() =>
            {
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                string[] dominio_nombre = wi.Name.Split(new[] { '\\' });
                string dominio = dominio_nombre[0] + "\\";
                List<string> grupos = new List<string>();
                grupos.Add(dominio_nombre[1]);
                var sids = WindowsIdentity.GetCurrent().Groups
                    .Cast<SecurityIdentifier>()
                    .Where(w => w.BinaryLength > 12);
                var groups = sids.AsParallel().Select(
                    w =>
                    {
                        // A SID that names no account stays a SID, which is no group of the domain
                        try { return w.Translate(typeof(NTAccount)).Value; }
                        catch (IdentityNotMappedException) { return w.Value; }
                    }).ToList();
                grupos.AddRange(groups
                    .Where(c => c.StartsWith(dominio))
                    .Select(c => c.Substring(dominio.Length)));
                lock (lockescucha) _escucha = grupos.ToArray();
            });
        }

        public int NumMensajes
        {
            get
            {
                lock (queuelock) return Mensajes.Count;
            }
        }

        public bool HayMensajes { get; private set; }

        public Message GetMensaje()
        {
            Message msg;
            lock (queuelock)
            {
                // Dequeue throws on an empty queue, so callers check HayMensajes or NumMensajes
                // first; HayMensajes is cleared when the last message is taken.
                msg = Mensajes.Dequeue();
                if (Mensajes.Count == 0) HayMensajes = false;
                return msg;
            }
        }

        public void PutMensaje(Message msg)
        {
            lock (queuelock)
            {
                Mensajes.Enqueue(msg);
                HayMensajes = true;
            }
        }



    }
}
