// Stand-in for the Fensanix.Foundation framework: SAP Business One and SQL Server are not contacted, logging is log4net.
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Transactions;
using Fensanix.Foundation.Data.Sbo.BusinessObjects;
using Fensanix.Foundation.Diagnostics;

namespace Fensanix.Foundation.Data.Sbo
{
    internal static class ConnectionStringKeys
    {
        internal static void Require(string connectionString, params string[] keys)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            foreach (var key in keys)
            {
                if (!builder.TryGetValue(key, out var value) || string.IsNullOrEmpty(value as string))
                {
                    throw new ArgumentException("The connection string has no " + key + ".");
                }
            }
        }
    }

    public class SboConnection : IDisposable
    {
        private readonly string m_connectionString;

        public SboConnection(string connectionString)
        {
            m_connectionString = connectionString;
        }

        public void Open()
        {
            ConnectionStringKeys.Require(m_connectionString, "Server", "CompanyDB", "UserName", "Password");
        }

        public void Dispose()
        {
        }
    }

    public abstract class PmxDbConnection : IDisposable
    {
        public static TransactionScope GetNewTransactionScope()
        {
            return new TransactionScope(TransactionScopeOption.RequiresNew);
        }

        public abstract void Open();

        public void Dispose()
        {
        }
    }

    public class PmxDbConnectionSql : PmxDbConnection
    {
        private readonly string m_connectionString;
        private readonly bool m_useExtraDb;

        public PmxDbConnectionSql(string connectionString, bool useExtraDb)
        {
            m_connectionString = connectionString;
            m_useExtraDb = useExtraDb;
        }

        public override void Open()
        {
            ConnectionStringKeys.Require(m_connectionString, "Server", m_useExtraDb ? "ExtraDb" : "CompanyDB");
        }
    }
}

namespace Fensanix.Foundation.Data.Sbo.BusinessObjects
{
    public class PmxExtension : IDisposable
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string ExtensionTypeCode { get; set; }
        public string Type { get; set; }
        public void Dispose() { throw new NotSupportedException(); }
    }

    public class PmxWorkflowScript
    {
        public string Name { get; set; }
        public string ExecutionType { get; set; }
    }

    public class PmxWorkflow
    {
        public string ObjType { get; set; }
        public int InternalKey { get; set; }
    }
}

namespace Fensanix.Foundation.Data.Sbo.Providers
{
    public class PmxExtensionProvider
    {
        public PmxExtensionProvider(PmxDbConnection connection) { throw new NotSupportedException(); }
        public PmxExtension GetBO(string code) { throw new NotSupportedException(); }
        public object GetNewBO() { throw new NotSupportedException(); }
        public void AddBO(PmxExtension bo) { throw new NotSupportedException(); }
        public void UpdateBO(PmxExtension bo, bool first, bool second) { throw new NotSupportedException(); }
    }

    public class PmxWorkflowProvider
    {
        public PmxWorkflowProvider(PmxDbConnection connection) { throw new NotSupportedException(); }
        public PmxWorkflow GetWorkflowByName(string name) { throw new NotSupportedException(); }
    }

    public class PmxWorkflowScriptProvider
    {
        public PmxWorkflowScriptProvider(PmxDbConnection connection) { throw new NotSupportedException(); }
        public object GetNewBO() { throw new NotSupportedException(); }
        public PmxWorkflowScript GetBO(int internalKey) { throw new NotSupportedException(); }
        public void AddBO(PmxWorkflowScript bo) { throw new NotSupportedException(); }
        public void UpdateSourceFromFileAndCompile(PmxWorkflowScript bo, string sourceFilePath, PmxDbConnection connection) { throw new NotSupportedException(); }
    }

    public class SboUserFieldMDProvider
    {
        public SboUserFieldMDProvider(SboConnection connection) { throw new NotSupportedException(); }
        public void AddUpdateUserFields(Type[] types) { throw new NotSupportedException(); }
    }
}

namespace Fensanix.Foundation.Data.Sbo.Utilities
{
    public static class SboRecordsetHelper
    {
        public static void RunSqlScript(ILog log, string script, PmxDbConnection connection) { throw new NotSupportedException(); }
    }
}

namespace Fensanix.Foundation.Diagnostics
{
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Layout;

    public interface ILog
    {
        void Error(object message, Exception exception);
    }

    public static class LogProvider
    {
        private static readonly Assembly s_assembly = typeof(LogProvider).Assembly;

        public static ILog GetLogger(Type type)
        {
            return new Log4NetLog(LogManager.GetLogger(s_assembly, type));
        }

        public static void SetConsoleAppender(string level)
        {
            var repository = LogManager.GetRepository(s_assembly);
            repository.ResetConfiguration();
            var appender = new ConsoleAppender { Layout = new PatternLayout("%level %logger - %message%newline"), Threshold = repository.LevelMap[level] };
            appender.ActivateOptions();
            BasicConfigurator.Configure(repository, appender);
        }

        private class Log4NetLog : ILog
        {
            private readonly log4net.ILog m_log;

            public Log4NetLog(log4net.ILog log)
            {
                m_log = log;
            }

            public void Error(object message, Exception exception)
            {
                m_log.Error(message, exception);
            }
        }
    }
}

namespace Fensanix.Foundation.Reflection
{
    public static class ReflectionHelper
    {
        public static string GetTypeAndAssemblyName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
    }
}

namespace Fensanix.Foundation.Resources
{
    public static class ResourceHelper
    {
        public static string ReadResourceContentAsString(Assembly assembly, string name)
        {
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
