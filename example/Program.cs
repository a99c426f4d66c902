// What a legacy client does with KNmParab: connect, log in, choose the company, ask the server's
// date and run one statement, printing each result. Call: Example host port user company statement
namespace Example
{
    using KNmParabBD;
    using System;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (KNmParab server = new KNmParab())
            {
                object dataOut;
                string error;
                server.Set_Appserver(args[0], args[1]);
                int code = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + code + " " + error);
                server.AsignaEmpresa(new object[] { args[3] });
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                int count = server.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + count + " " + string.Join(", ", (object[])dataOut));
            }
        }
    }
}
