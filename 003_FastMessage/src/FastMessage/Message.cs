/*
 * Holds one message and converts it to and from its newline-separated text form: DataGram writes
 * the origin, the semicolon-joined destinations and the text, and Factory rebuilds a Message from
 * the lines of a received datagram.
 */
using System;
using System.Linq;

namespace FastMessage
{
    public class Message
    {
        public DateTime Fecha { get; set; }
	    public string Origen { get; set; }
        public string[] Destino { get; set; }
        public string Texto { get; set; }

        public string DataGram 
        {
            get {
                return Origen + Environment.NewLine + string.Join(";",Destino) +Environment.NewLine+ Texto;
            }
        }

        public Message()
        {

        }
        public Message(string origen, string destino, string texto)
        {
            Origen = origen;
            // Either separator is accepted and empty entries are dropped, so "a;,b" gives [a, b].
            Destino = destino.Split(new[] { ';', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            Texto = texto;
            Fecha = DateTime.Now;
        }


        public static Message Factory(string[] data)
        {
            if (data.Length < 3) return null;

            string origen = data[0];
            string destino = data[1];
            string texto = String.Join(Environment.NewLine, data.Skip(2));
            return new Message(origen, destino, texto);
        }
        public bool CheckDestino(string[] Destinos)
        {
            // True when any destination matches any listen name, ignoring case; for example,
            // [Sales, u2] matches against [sales].
            return !string.IsNullOrEmpty(Array.Find(Destino, d => Destinos.Contains(d,StringComparer.OrdinalIgnoreCase)));
        }
    }

}
