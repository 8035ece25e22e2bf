// Stand-in for SQL Server's System.Data.SqlClient: a connection over MySqlConnector whose commands turn
// the T-SQL this project sends into MariaDB's. Inside a TransactionScope the inner connection enlists
// itself, as MySqlConnector does.
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Unlike System.Data.SqlClient's SqlConnection, which connects to SQL Server, this stub passes
    /// its calls to a MySqlConnection, so the connection string must be in MySqlConnector's form.
    /// </summary>
    public class SqlConnection : DbConnection
    {
        private readonly MySqlConnection _inner;

        public SqlConnection(string connectionString)
        {
            _inner = new MySqlConnection(connectionString);
        }

        public override string ConnectionString { get => _inner.ConnectionString; set => _inner.ConnectionString = value; }
        public override string Database => _inner.Database;
        public override string DataSource => _inner.DataSource;
        public override string ServerVersion => _inner.ServerVersion;
        public override ConnectionState State => _inner.State;
        public override void ChangeDatabase(string databaseName) => _inner.ChangeDatabase(databaseName);
        public override void Open() => _inner.Open();
        public override void Close() => _inner.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => _inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new SqlCommand(this, _inner.CreateCommand());

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCommand : DbCommand
    {
        private readonly MySqlCommand _inner;

        internal SqlCommand(SqlConnection connection, MySqlCommand inner)
        {
            DbConnection = connection;
            _inner = inner;
        }

        /// <summary>
        /// Takes T-SQL and keeps MariaDB's form of it: [name] becomes name, dbo. is dropped,
        /// isnull( becomes ifnull(, delete X becomes delete from X and GETDATE() becomes NOW(6).
        /// </summary>
        public override string CommandText
        {
            // Reading CommandText back gives the rewritten MariaDB text, unlike SqlCommand, which
            // returns the text as it was set.
            get => _inner.CommandText;
            set
            {
                string sql = Regex.Replace(value, @"\[(\w+)\]", "$1");
                sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bisnull\(", "ifnull(", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bdelete\s+(?!from\b)", "delete from ", RegexOptions.IgnoreCase);
                _inner.CommandText = Regex.Replace(sql, @"\bgetdate\(\)", "NOW(6)", RegexOptions.IgnoreCase);
            }
        }

        public override int CommandTimeout { get => _inner.CommandTimeout; set => _inner.CommandTimeout = value; }
        public override CommandType CommandType { get => _inner.CommandType; set => _inner.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => _inner.UpdatedRowSource; set => _inner.UpdatedRowSource = value; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection => _inner.Parameters;
        protected override DbTransaction DbTransaction { get => _inner.Transaction; set => _inner.Transaction = (MySqlTransaction)value; }
        public override void Cancel() => _inner.Cancel();
        public override int ExecuteNonQuery() => _inner.ExecuteNonQuery();
        public override object ExecuteScalar() => _inner.ExecuteScalar();
        public override void Prepare() => _inner.Prepare();
        protected override DbParameter CreateDbParameter() => _inner.CreateParameter();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => _inner.ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
