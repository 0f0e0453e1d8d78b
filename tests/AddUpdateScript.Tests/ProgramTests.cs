/*
 * Runs the program's entry point against the connection-checking stubs and checks its console
 * output: a full connection string should reach "Done ...", and one without CompanyDB should log
 * an error and stop first.
 */
using System;
using System.IO;
using Fensanix.Foundation.Data.Sbo;
using Xunit;

namespace AddUpdateScript.Tests
{
    public class ProgramTests
    {
        private const string FULL = "Server=localhost;CompanyDB=SBODemo;ExtraDb=PMX_SBODemo;UserName=manager;Password=secret";

        /// <summary>
        /// Swaps Console.Out for a StringWriter around the call and restores it in finally, so a
        /// throwing program still leaves the real console for later tests.
        /// </summary>
        private static string Run(string connectionString)
        {
            var output = new StringWriter();
            var original = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(SboConnection).Assembly.EntryPoint.Invoke(null, new object[] { new[] { connectionString } });
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void FullConnectionStringOpensBothConnections()
        {
            var output = Run(FULL);

            Assert.Contains("Connection is open to database", output);
            Assert.Contains("Done ...", output);
        }

        [Fact]
        public void MissingCompanyDbIsLoggedAndStops()
        {
            // This leaves Server, ExtraDb, UserName and Password, so the stubs' key check throws
            // an ArgumentException whose message names CompanyDB.
            var output = Run(FULL.Replace("CompanyDB=SBODemo;", ""));

            Assert.Contains("ERROR", output);
            Assert.Contains("CompanyDB", output);
            Assert.DoesNotContain("Done ...", output);
        }
    }
}
