/*
 * Console program that opens database connections using a connection string taken from the first
 * command-line argument or, if none is given, from a built-in default. Execute opens an
 * SboConnection and then a PmxDbConnectionSql, each inside its own transaction scope that it
 * completes. The helper methods work on a connection they are given. They insert or update
 * extension records and workflow scripts, add or update user fields for given types, and run table
 * or stored-procedure SQL scripts read from embedded resources in the assembly that defines
 * SboCommands.
 */
using Fensanix.Foundation.Data.Sbo;
using Fensanix.Foundation.Data.Sbo.BusinessObjects;
using Fensanix.Foundation.Data.Sbo.Providers;
using Fensanix.Foundation.Data.Sbo.Utilities;
using Fensanix.Foundation.Diagnostics;
using Fensanix.Foundation.Reflection;
using Fensanix.Foundation.Resources;
using Fensanix.Sbo.Garratec.Data.BusinessObjects;
using Fensanix.Sbo.Garratec.Data.Providers;
using Fensanix.Sbo.Garratec.Saddleback;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Transactions;

namespace AddUpdateScript
{
    class Program
    {
        /// <summary>
        /// Logger keyed by the declaring type, Program, so its entries are attributed to this
        /// class.
        /// </summary>
        private static readonly ILog s_log = LogProvider.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Default connection string. It is static but not readonly so that Main can overwrite it
        /// with the first argument before Execute reads it.
        /// </summary>
        private static string CONNECTION_STRING = "Server=db-server.example;CompanyDB=Test_20170215;ExtraDb=PMX_Test_20170215;UseTrusted=False;DbUserName=<db-user>;DbPassword=<db-password>;UserName=<user>;Password=<password>;Pooling=True;MinPoolSize=2;MaxPoolSize=10;ServerType=MSSQL2014;DBCultureInfo=en-US;LicenseServer=db-server.example:30000";

        static void Main(string[] args)
        {
            try
            {
                // The console appender is set first so that warnings and errors logged during
                // Execute, including the catch below, reach the console.
                LogProvider.SetConsoleAppender("WARN");
                // Only args[0] is read; any further arguments are ignored.
                if (args.Length > 0)
                {
                    CONNECTION_STRING = args[0];
                }
                Execute();
            }
            catch (Exception ex)
            {
                // Every exception from Execute is logged with an empty message and the exception
                // attached, then control continues to the debugger check.
                s_log.Error("", ex);
            }
            // The program waits for Enter only when a debugger is attached, so that output stays
            // visible; unattended runs end without pausing.
            if (Debugger.IsAttached)
            {
                Console.WriteLine("Press <Enter>");
                Console.ReadLine();
            }
        }

        private static void Execute()
        {
            // In the first scope the SboConnection is opened and disposed before Complete marks
            // the scope to commit.
            using (var scope = PmxDbConnection.GetNewTransactionScope())
            {
                using (var conn = new SboConnection(CONNECTION_STRING))
                {
                    conn.Open();
                    Console.WriteLine("Connection is open to database");
                }

                scope.Complete();
            }

            // In the second scope Complete is called while the PmxDbConnectionSql is still open,
            // before the connection's using block disposes it.
            using (var scope = PmxDbConnection.GetNewTransactionScope())
            {
                using (var conn = new PmxDbConnectionSql(CONNECTION_STRING, true))
                {
                    conn.Open();

                    scope.Complete();
                }
            }

            Console.WriteLine("Done ...");
        }

        /// <summary>
        /// Upsert keyed by code: if GetBO returns null, a new object is created with that code and
        /// added; otherwise the existing one is updated. Name, extension type code and type are
        /// overwritten in both cases. The finally block disposes the object even when the add or
        /// update throws.
        /// </summary>
        private static void AddUpdateExtension(string code, string name, Type type, string extensionTypeCode, PmxDbConnectionSql conn)
        {
            var extProvider = new PmxExtensionProvider(conn);
            PmxExtension pmxExtension = null;
            try
            {
                bool isNew = false;
                pmxExtension = extProvider.GetBO(code);
                if (pmxExtension == null)
                {
                    isNew = true;
                    pmxExtension = extProvider.GetNewBO() as PmxExtension;
                    pmxExtension.Code = code;
                }

                pmxExtension.Name = name;
                pmxExtension.ExtensionTypeCode = extensionTypeCode;
                pmxExtension.Type = ReflectionHelper.GetTypeAndAssemblyName(type);
                if (isNew)
                {
                    extProvider.AddBO(pmxExtension);
                }
                else
                {
                    extProvider.UpdateBO(pmxExtension, false, false);
                }
            }
            finally
            {
                if (pmxExtension != null)
                {
                    pmxExtension.Dispose();
                }
            }
        }

        #region metódusok a workflow scripteknek

        /// <summary>
        /// When no workflow has this name, a new script is created and added before it is compiled.
        /// An existing workflow is loaded as a script only if its ObjType is "PMX_WFSC"; with any
        /// other type, workflowScript stays null and nothing is changed.
        /// </summary>
        private static void AddUpdateWorkflowScript(string executionType, string name, string sourceFilePath, PmxDbConnectionSql sqlConn)
        {
            var workflowProvider = new PmxWorkflowProvider(sqlConn);
            var existingWF = workflowProvider.GetWorkflowByName(name);

            var workflowScriptProvider = new PmxWorkflowScriptProvider(sqlConn);

            PmxWorkflowScript workflowScript = null;
            if (existingWF == null)
            {
                workflowScript = workflowScriptProvider.GetNewBO() as PmxWorkflowScript;
                workflowScript.Name = name;
                workflowScriptProvider.AddBO(workflowScript);
            }
            else
            {
                if (existingWF.ObjType == "PMX_WFSC")
                {
                    workflowScript = workflowScriptProvider.GetBO(existingWF.InternalKey);
                }
            }

            if (workflowScript != null)
            {
                workflowScript.ExecutionType = executionType;
                workflowScriptProvider.UpdateSourceFromFileAndCompile(workflowScript, sourceFilePath, sqlConn);
            }
        }

        #endregion

        #region run sql script metódusok

        private static void RunTableSqlScript(string tableScript, PmxDbConnection conn)
        {
            // The resource name is the Tables prefix plus the argument, e.g. "X.sql" becomes
            // "Fensanix.Sbo.Garratec.Saddleback.Scripts.Tables.X.sql".
            string tableScriptContent = ResourceHelper.ReadResourceContentAsString(Assembly.GetAssembly(typeof(SboCommands)), "Fensanix.Sbo.Garratec.Saddleback.Scripts.Tables." + tableScript);
            SboRecordsetHelper.RunSqlScript(s_log, tableScriptContent, conn);
        }

        #endregion

        #region add/update user field
        
        private static void AddUpdateUserFieldsNotInTransaction(SboConnection conn, params Type[] types)
        {
            // The catch rethrows with throw, which keeps the original stack trace, so any failure
            // from AddUpdateUserFields reaches the caller unchanged.
            var ufProvider = new SboUserFieldMDProvider(conn);

            try
            {
                ufProvider.AddUpdateUserFields(types);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region run stored procedure sql script metódusok

        private static void RunStoredProcedureSqlScript(String spScript, PmxDbConnection conn)
        {
            // Works like RunTableSqlScript, but reads from the StoredProcedures resource folder.
            string spScriptContent = ResourceHelper.ReadResourceContentAsString(Assembly.GetAssembly(typeof(SboCommands)), "Fensanix.Sbo.Garratec.Saddleback.Scripts.StoredProcedures." + spScript);
            SboRecordsetHelper.RunSqlScript(s_log, spScriptContent, conn);
        }

        #endregion
    }
}
