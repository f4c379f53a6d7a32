/*
 * Holds a message's sender, recipient and text and joins them into one newline-separated string,
 * which SendMessage encodes as ASCII and broadcasts.
 */
namespace FastMessage
{
    using System;
    
    public class Message
    {
        public string Origen { get; set; }
        public string Destino { get; set; }
        public string Texto { get; set; }

        public Message()
        {
        }

        public Message(string origen, string destino, string texto)
        {
            Origen = origen;
            Destino = destino;
            Texto = texto;
        }

        public String DataGram
        {
            get
            {
                // Null parts concatenate as empty text, so both separators always remain.
                return Origen + Environment.NewLine + Destino + Environment.NewLine + Texto;
            }
        }
    }
}
