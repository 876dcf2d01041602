// Stand-in for System.Data.OleDb (OLE DB can't run on Mono): source compiled into Escolar.Web, so the compiler prefers
// these types over System.Data.dll's (warning CS0436); they hand on to the OracleClient stand-in over the same MariaDB.
using System.Data.OracleClient;

namespace System.Data.OleDb
{
    public class OleDbConnection : OracleConnection
    {
        public OleDbConnection(string connectionString) : base(connectionString) { }
        public new OleDbTransaction BeginTransaction() { return new OleDbTransaction(base.BeginTransaction()); }
    }

    public class OleDbTransaction : OracleTransaction
    {
        internal OleDbTransaction(OracleTransaction transaction) : base(transaction) { }
    }
}
