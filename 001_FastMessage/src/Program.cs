/*
 * Command-line entry point that builds a message from its first three arguments and broadcasts it
 * once over UDP.
 */
namespace FastMessage
{
    using System;

    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                ShowHelp();
                return;
            }

            Message msg = new Message(args[0], args[1], args[2]);

            // A blank or empty text is still sent; only sender and recipient must contain
            // non-whitespace.
            if (string.IsNullOrWhiteSpace(msg.Origen) || string.IsNullOrWhiteSpace(msg.Destino))
            {
                ShowHelp();
                return;
            }


            FastMessageLib.SendMessage(msg);
        }

        private static void ShowHelp()
        {
            Console.WriteLine("FastMessage origen destino \"mensaje\"");
        }
    }
}
