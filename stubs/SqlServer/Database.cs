// Part of the SQL Server stand-in: one SQLite database in memory, made from src/schema.sql.
// Every statement is computed by SQLite; this file only picks the SQL Server type of each column.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum ColumnType { Int, BigInt, Float, DateTime, NVarChar }

sealed class Result
{
    public string[] Names;
    public ColumnType[] Types;
    public List<object[]> Rows;
    /// <summary>Rows changed by an INSERT, UPDATE or DELETE; -1 for other statements.</summary>
    public int Affected = -1;
}

sealed class Database
{
    static readonly string[] DateFormats =
    {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss:FFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm",
        "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd"
    };

    readonly SqliteConnection connection;
    readonly object gate = new object();

    public Database(string schema)
    {
        connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        // T-SQL's log(x) is the natural logarithm
        connection.CreateFunction("log", (double x) => Math.Log(x));
        connection.CreateFunction("tsql_left", (string s, int n) => s?.Substring(0, Math.Min(n, s.Length)));
        Execute(schema, null);
    }

    /// <summary>Runs a batch; parameters are keyed by their name with '@'.</summary>
    public List<Result> Execute(string sql, IDictionary<string, object> parameters)
    {
        // All sessions share this one connection and lock, so batches run one at a time, unlike
        // SQL Server, which runs sessions concurrently.
        lock (gate)
        {
            var results = new List<Result>();
            foreach (string statement in TSql.Translate(sql))
            {
                using var command = connection.CreateCommand();
                command.CommandText = statement;
                if (parameters != null)
                    foreach (var p in parameters)
                        command.Parameters.AddWithValue(p.Key, ToSqlite(p.Value));
                using var reader = command.ExecuteReader();
                if (reader.FieldCount == 0)
                {
                    results.Add(new Result { Affected = reader.RecordsAffected });
                    continue;
                }
                var result = new Result { Names = new string[reader.FieldCount], Rows = new List<object[]>() };
                var schema = reader.GetSchemaTable();
                var declared = new string[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    result.Names[i] = reader.GetName(i);
                    declared[i] = Convert.ToString(schema.Rows[i]["DataTypeName"]);
                }
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    result.Rows.Add(row);
                }
                result.Types = new ColumnType[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                    result.Types[i] = TypeOf(declared[i], result.Rows, i);
                foreach (var row in result.Rows)
                    for (int i = 0; i < row.Length; i++)
                        row[i] = row[i] is DBNull ? null : ToClient(row[i], result.Types[i]);
                results.Add(result);
            }
            return results;
        }
    }

    /// <summary>
    /// Decimal values are stored as double and DateTime as text cut to milliseconds, so exact
    /// decimal digits and finer times are lost, unlike SQL Server's decimal and datetime2.
    /// </summary>
    static object ToSqlite(object value) => value switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        decimal m => (double)m,
        bool b => b ? 1L : 0L,
        Guid g => g.ToString(),
        _ => value
    };

    /// <summary>The declared type of the column where it has one, so long as every value fits it; else the values' type.</summary>
    static ColumnType TypeOf(string declared, List<object[]> rows, int column)
    {
        var values = rows.Select(r => r[column]).Where(v => !(v is DBNull)).ToList();
        string d = declared.ToLowerInvariant();
        bool allIntegers = values.All(v => v is long);
        bool allNumbers = values.All(v => v is long || v is double);
        ColumnType integer = values.All(v => !(v is long l) || (l >= int.MinValue && l <= int.MaxValue)) ? ColumnType.Int : ColumnType.BigInt;
        if (d.Contains("date") || d.Contains("time"))
            return values.All(v => v is string s && ParseDate(s).HasValue) ? ColumnType.DateTime : ColumnType.NVarChar;
        if (d.Contains("char") || d.Contains("text") || d.Contains("clob"))
            return ColumnType.NVarChar;
        if (d.Contains("int"))
            return allIntegers ? (d.Contains("bigint") ? ColumnType.BigInt : integer) : ColumnType.NVarChar;
        // A column declared decimal comes back to the client as Float, a double, where SQL Server
        // returns a decimal.
        if (d.Contains("float") || d.Contains("real") || d.Contains("doub") || d.Contains("dec") || d.Contains("num"))
            return allNumbers ? ColumnType.Float : ColumnType.NVarChar;
        if (values.Count > 0 && allIntegers) return integer;
        if (values.Count > 0 && allNumbers) return ColumnType.Float;
        return ColumnType.NVarChar;
    }

    static object ToClient(object value, ColumnType type) => type switch
    {
        ColumnType.Int => (int)(long)value,
        ColumnType.BigInt => (long)value,
        ColumnType.Float => Convert.ToDouble(value, CultureInfo.InvariantCulture),
        ColumnType.DateTime => ParseDate((string)value).Value,
        _ => value is double f ? f.ToString("R", CultureInfo.InvariantCulture)
            : value is byte[] b ? Convert.ToBase64String(b)
            : Convert.ToString(value, CultureInfo.InvariantCulture)
    };

    static DateTime? ParseDate(string s) =>
        DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
}
