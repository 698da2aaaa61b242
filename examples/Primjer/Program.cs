using System;

namespace Primjer
{
    /// <summary>
    /// Plays the part of a COM client: creates RalvoMex.COM.CentralniInformacijskiSustav by its
    /// class name and calls it with plain strings, as an older program would through COM.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.Error.WriteLine("Primjer <certifikat.pfx> <zaporka> <OIB izdavatelja> <OIB primatelja> <racun.xml> <broj racuna>");
                return 1;
            }

            string certifikat = args[0], zaporka = args[1], izdavatelj = args[2], primatelj = args[3], racun = args[4], brojRacuna = args[5];

            dynamic cis = Activator.CreateInstance(Type.GetType("RalvoMex.COM.CentralniInformacijskiSustav, RalvoMexCOM", true));

            Console.WriteLine("TestCOM: " + cis.TestCOM("RalvoMex"));
            Console.WriteLine();
            Console.WriteLine("FinaEchoMsgCOM:");
            Console.WriteLine(cis.FinaEchoMsgCOM(certifikat, zaporka, izdavatelj));
            Console.WriteLine();
            Console.WriteLine("FinaSendB2BOutgoingInvoiceMsgCOM:");
            Console.WriteLine(cis.FinaSendB2BOutgoingInvoiceMsgCOM(racun, certifikat, zaporka, izdavatelj, primatelj, "", "", brojRacuna));
            return 0;
        }
    }
}
