// Stands in for the NemHandel CheckTool (dk.zenlalin.edelivery.verify.Console.exe), a separate program that checks
// documents and the connection to NemHandel. It is not part of this project and no registry serves it; the client's
// "NemHandel CheckTool" menu item starts this stand-in from the client's folder. It only says what it stands in for.
using System;

namespace dk.zenlalin.edelivery.verify.stub
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("NemHandel CheckTool (stand-in): the real check tool is a separate program that is not part of this project.");
            Console.WriteLine("Started from: " + AppDomain.CurrentDomain.BaseDirectory);
            return 0;
        }
    }
}
