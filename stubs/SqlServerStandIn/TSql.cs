// Stand-in for Microsoft SQL Server (tests and tries only): the T-SQL that the programs use, given
// SQL Server's meaning on SQLite. DATETIME values are stored as text "yyyy-MM-dd HH:mm:ss.fff".
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class TSql
{
    public static string Text(DateTime date) => date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    public static DateTime Date(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture);

    // CONVERT(DATETIME, text, style): 103, 104 and 105 read day, month, year ('-', '.' or '/' between them).
    public static string Convert(string text, long style)
    {
        if (text == null)
            return null;
        // Styles other than 103, 104 and 105 are ignored here and the text is read with
        // invariant-culture parsing, whereas SQL Server reads the text by the style it is given.
        if (style != 103 && style != 104 && style != 105)
            return Text(Date(text));
        string[] formats = { "d-M-yyyy", "d-M-yyyy H:m", "d-M-yyyy H:m:s", "d-M-yyyy H:m:s.FFFFFFF" };
        string dayFirst = Regex.Replace(text.Trim(), @"^(\d+)[./-](\d+)[./-](\d+)", "$1-$2-$3");
        if (!DateTime.TryParseExact(dayFirst, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            throw new FormatException("Conversion failed when converting date and/or time from character string.");
        return Text(date);
    }

    public static string DateAdd(string part, long number, string date)
    {
        if (date == null)
            return null;
        DateTime d = Date(date);
        switch (part.ToUpperInvariant())
        {
            case "YEAR": case "YY": case "YYYY": return Text(d.AddYears((int)number));
            case "MONTH": case "MM": case "M": return Text(d.AddMonths((int)number));
            case "DAY": case "DD": case "D": return Text(d.AddDays(number));
            case "HOUR": case "HH": return Text(d.AddHours(number));
            case "MINUTE": case "MI": case "N": return Text(d.AddMinutes(number));
            case "SECOND": case "SS": case "S": return Text(d.AddSeconds(number));
            // Only year, month, day, hour, minute and second are known here; SQL Server's other
            // dateparts, such as quarter, week or millisecond, end in this error.
            default: throw new FormatException($"'{part}' is not a recognized dateadd option.");
        }
    }

    // Rewrites outside string literals: CURRENT_TIMESTAMP, DATEADD(part, ...), CONVERT(DATETIME, ...), N'...', db..table.
    public static string Rewrite(string sql, Func<string, string> schema)
    {
        string[] parts = Regex.Split(sql, "('(?:[^']|'')*')");
        for (int i = 0; i < parts.Length; i += 2)
        {
            string p = parts[i];
            p = Regex.Replace(p, @"\bCURRENT_TIMESTAMP\b", "GETDATE()", RegexOptions.IgnoreCase);
            p = Regex.Replace(p, @"\bDATEADD\s*\(\s*(\w+)\s*,", "DATEADD('$1',", RegexOptions.IgnoreCase);
            p = Regex.Replace(p, @"\bCONVERT\s*\(\s*DATETIME\s*,", "CONVERT_DATETIME(", RegexOptions.IgnoreCase);
            p = Regex.Replace(p, @"\b(\w+)\.\.", m => schema(m.Groups[1].Value) + ".");
            if (i + 1 < parts.Length)
                p = Regex.Replace(p, @"(?<!\w)N$", "", RegexOptions.IgnoreCase);
            parts[i] = p;
        }
        return string.Concat(parts);
    }
}

// One database of the data folder (<name>.db), or master, which holds only sysdatabases.
sealed class Database : IDisposable
{
    static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };

    readonly SqliteConnection connection;
    readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    public readonly string Name;

    Database(string name, string file)
    {
        Name = name;
        connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file ?? ":memory:", Pooling = false }.ToString());
        connection.Open();
        connection.CreateFunction("GETDATE", () => TSql.Text(DateTime.Now));
        connection.CreateFunction<string, long, string, string>("DATEADD", TSql.DateAdd);
        connection.CreateFunction<string, long, string>("CONVERT_DATETIME", TSql.Convert);
        connection.CreateFunction<string, string>("CONVERT_DATETIME", text => TSql.Convert(text, 0));
        if (file == null)
            FillSysdatabases("main");
    }

    public static Database Open(string name)
    {
        string file = FileOf(name);
        if (file == null && !name.Equals("master", StringComparison.OrdinalIgnoreCase))
            return null;
        return new Database(file == null ? "master" : Path.GetFileNameWithoutExtension(file), file);
    }

    static string FileOf(string name) => Directory.GetFiles(Program.DataDir, "*.db")
        .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));

    public SqliteCommand Command(string sql)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = TSql.Rewrite(sql, Schema);
        return command;
    }

    // "db..table": this database is SQLite's main, another one of the data folder is attached under its name.
    string Schema(string name)
    {
        bool master = name.Equals("master", StringComparison.OrdinalIgnoreCase);
        if (name.Equals(Name, StringComparison.OrdinalIgnoreCase))
        {
            if (master)
                FillSysdatabases("main");
            return "main";
        }
        string file = master ? ":memory:" : FileOf(name);
        if (file != null && attached.Add(name))
            Run($"ATTACH DATABASE @file AS [{name}]", new SqliteParameter("@file", file));
        if (master)
            FillSysdatabases("master");
        return $"[{name}]";
    }

    void FillSysdatabases(string schema)
    {
        Run($"DROP TABLE IF EXISTS {schema}.sysdatabases; CREATE TABLE {schema}.sysdatabases (name NVARCHAR(128), dbid SMALLINT, crdate DATETIME)");
        // System databases get the current time as crdate on every fill, and data-folder files get
        // dbid 5 onward in file-name order; SQL Server keeps each database's real creation date
        // and assigns its dbid when it is created.
        var names = SystemDatabases.Select(n => (n, DateTime.Now)).Concat(Directory.GetFiles(Program.DataDir, "*.db").Order()
            .Select(f => (Path.GetFileNameWithoutExtension(f), File.GetCreationTime(f))));
        short dbid = 0;
        foreach (var (name, created) in names)
            Run($"INSERT INTO {schema}.sysdatabases VALUES (@name, @dbid, @crdate)",
                new SqliteParameter("@name", name), new SqliteParameter("@dbid", ++dbid), new SqliteParameter("@crdate", TSql.Text(created)));
    }

    void Run(string sql, params SqliteParameter[] parameters)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        command.Parameters.AddRange(parameters);
        command.ExecuteNonQuery();
    }

    public void Dispose() => connection.Dispose();
}
