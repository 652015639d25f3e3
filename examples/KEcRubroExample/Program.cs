// Does what the Kactus Delphi client does through COM: KEcRubro against the application server.
// Arguments: host port user company
using System;
using System.Text;

using KEcRubroBD;

namespace KEcRubroExample
{
    public static class Program
    {
        /// <summary>
        /// Expects host, port, user and company in that order; with fewer arguments the indexing
        /// throws IndexOutOfRangeException before any call.
        /// </summary>
        public static int Main(string[] args)
        {
            KEcRubro server = new KEcRubro();
            server.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            // A result of 1 means the login was refused, with the reason in error; the tests show
            // this both for an empty user and for an unreachable server.
            if (server.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
            {
                Console.WriteLine("Login refused: " + error);
                return 1;
            }
            Console.WriteLine("Logged in as " + ((object[])dataOut)[0]);
            // Sets the company for the session; against EcRubroServer each EjecutarSQL entry then
            // reads "company: statement".
            server.AsignaEmpresa(new object[] { args[3] });
            Console.WriteLine("Server date: " + server.BuscarFechaServidor());

            int result = server.EjecutarSQL(new object[] { "SELECT * FROM RUBROS" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL " + result + ": " + string.Join(" | ", (object[])dataOut));

            int errors, records;
            object ownerData = null, parameters = DBNull.Value;
            // Applies a delta to dspRubros and then reads the provider back; ownerData and
            // parameters go by reference, so they must be variables.
            server.AS_ApplyUpdates("dspRubros", Encoding.UTF8.GetBytes("RUBRO=1"), -1, out errors, ref ownerData);
            object packet = server.AS_GetRecords("dspRubros", -1, out records, 0, null, ref parameters, ref ownerData);
            // Against EcRubroServer, records holds the packet length in bytes.
            Console.WriteLine("Packet read back (" + records + " bytes): " + Encoding.UTF8.GetString((byte[])packet));

            server.Dispose();
            return 0;
        }
    }
}
