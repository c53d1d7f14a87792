/*
 * Runs one session from six command-line arguments (host, port, user, password, company,
 * statement): it logs in, sets the company, runs the statement, prints each return code, error and
 * returned values, and reads all six arguments without checking how many were given.
 */
namespace AppServerBridge.LegacyClient
{
    using System;


    /// <summary>
    /// Plays the legacy client's part: HOST PORT USER PASSWORD COMPANY STATEMENT.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            AppServerClient client = new AppServerClient();
            client.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int ret = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + ret + " " + error);

            client.AsignaEmpresa(new object[] { args[4] });
            ret = client.EjecutarSQL(new object[] { args[5] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + ret + " " + error + " " + string.Join(" | ", (object[])dataOut));

            client.Dispose();
        }
    }
}
