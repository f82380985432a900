// Stand-in for the native SQLite library (e_sqlite3) that the wasm-tools workload would link into
// the browser build: the calls of SQLite3Provider_sqljs into wwwroot/sqljs.js, which hands them on
// to sql.js. Handles are sql.js's sqlite3* and sqlite3_stmt* pointers.
using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;

namespace SQLitePCL
{
    [SupportedOSPlatform("browser")]
    internal static partial class SqlJs
    {
        public const string Module = "sqljs";

        [JSImport("init", Module)]
        public static partial Task<string> Init();

        /// <summary>
        /// Where sqlite3_open_v2 takes a VFS name as well, returns a result code and writes the
        /// database handle through an out pointer, this takes only the name and flags and returns
        /// its results together as one array of numbers.
        /// </summary>
        [JSImport("open", Module)]
        [return: JSMarshalAs<JSType.Array<JSType.Number>>]
        public static partial int[] Open(string name, int flags);

        [JSImport("close", Module)]
        public static partial int Close(int db);

        [JSImport("filename", Module)]
        public static partial string Filename(int db);

        [JSImport("errmsg", Module)]
        public static partial string Errmsg(int db);

        [JSImport("errcode", Module)]
        public static partial int Errcode(int db);

        [JSImport("changes", Module)]
        public static partial int Changes(int db);

        [JSImport("exec", Module)]
        public static partial int Exec(int db, string sql);

        [JSImport("prepare", Module)]
        [return: JSMarshalAs<JSType.Array<JSType.Number>>]
        public static partial int[] Prepare(int db, [JSMarshalAs<JSType.MemoryView>] Span<byte> sql);

        [JSImport("finalize", Module)]
        public static partial int Finalize(int stmt);

        [JSImport("step", Module)]
        public static partial int Step(int stmt);

        [JSImport("reset", Module)]
        public static partial int Reset(int stmt);

        [JSImport("clearBindings", Module)]
        public static partial int ClearBindings(int stmt);

        [JSImport("sql", Module)]
        public static partial string Sql(int stmt);

        [JSImport("parameterCount", Module)]
        public static partial int ParameterCount(int stmt);

        [JSImport("parameterIndex", Module)]
        public static partial int ParameterIndex(int stmt, string name);

        [JSImport("parameterName", Module)]
        public static partial string ParameterName(int stmt, int index);

        [JSImport("bindNull", Module)]
        public static partial int BindNull(int stmt, int index);

        [JSImport("bindInt64", Module)]
        public static partial int BindInt64(int stmt, int index, [JSMarshalAs<JSType.BigInt>] long value);

        [JSImport("bindDouble", Module)]
        public static partial int BindDouble(int stmt, int index, double value);

        [JSImport("bindText", Module)]
        public static partial int BindText(int stmt, int index, [JSMarshalAs<JSType.MemoryView>] Span<byte> text);

        [JSImport("bindBlob", Module)]
        public static partial int BindBlob(int stmt, int index, [JSMarshalAs<JSType.MemoryView>] Span<byte> blob);

        [JSImport("columnCount", Module)]
        public static partial int ColumnCount(int stmt);

        [JSImport("dataCount", Module)]
        public static partial int DataCount(int stmt);

        [JSImport("columnName", Module)]
        public static partial string ColumnName(int stmt, int index);

        [JSImport("columnType", Module)]
        public static partial int ColumnType(int stmt, int index);

        [JSImport("columnDouble", Module)]
        public static partial double ColumnDouble(int stmt, int index);

        [JSImport("columnInt64", Module)]
        [return: JSMarshalAs<JSType.BigInt>]
        public static partial long ColumnInt64(int stmt, int index);

        [JSImport("columnText", Module)]
        public static partial string ColumnText(int stmt, int index);

        [JSImport("columnBytes", Module)]
        public static partial int ColumnBytes(int stmt, int index);

        /// <summary>
        /// Unlike sqlite3_column_blob, which returns a pointer to the value, this writes the value
        /// into a buffer the caller passes, sized by ColumnBytes.
        /// </summary>
        [JSImport("columnBlob", Module)]
        public static partial void ColumnBlob(int stmt, int index, [JSMarshalAs<JSType.MemoryView>] Span<byte> target);
    }
}
