using System;
using System.Data;
using System.IO;
using COSystemLib;
using COSystemLib.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>
    /// Applies the framework's tables and the library's schema once, to the fresh database that
    /// setup-db.sh makes, and signs in as user 1.
    /// </summary>
    public abstract class DatabaseTest
    {
        static DatabaseTest()
        {
            foreach (string script in new[] { "System.sql", Path.Combine("Sql", "Schema.sql") })
            {
                ReturnCode rc = DataSource.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, script)), new ParameterList());
                if (rc.Code != ReturnStatus.Sucess)
                {
                    throw new InvalidOperationException(script + ": " + rc.Summary);
                }
            }
            SystemUsers.UserID = 1;
        }

        private static int unique;

        /// <summary>A number no other test of this run uses, for phones, streets and names.</summary>
        protected static string Unique()
        {
            return (++unique).ToString("D6");
        }

        protected static DataTable Query(string sql)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, new ParameterList(), dt);
            Assert.True(rc.Code == ReturnStatus.Sucess, rc.Summary);
            return dt;
        }
    }
}
