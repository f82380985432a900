// Stand-in for the native SQLite library (e_sqlite3) that the wasm-tools workload would link into
// the browser build (dotnet.native.wasm): a SQLitePCLRaw provider that hands each call on to
// sql.js, SQLite compiled to WebAssembly (npm), through wwwroot/sqljs.js. It implements what
// Microsoft.Data.Sqlite and EF Core call for the POS store; the other members throw
// NotSupportedException.
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;
using System.Text;

namespace SQLitePCL
{
    /// <summary>
    /// Supported calls go to the SqlJs imports once LoadAsync has loaded the script, and the
    /// handles SQLitePCLRaw wraps hold sql.js integer ids in place of native pointers, so Handle
    /// and the (int) casts read them back. Unlike the native providers, some answers are worked out
    /// here (the version number, the primary error code, the read-only flag) and some arguments are
    /// not passed on.
    /// </summary>
    [SupportedOSPlatform("browser")]
    public sealed class SQLite3Provider_sqljs : ISQLite3Provider
    {
        private readonly string version;

        private SQLite3Provider_sqljs(string version)
        {
            this.version = version;
        }

        /// <summary>
        /// Loads sql.js (this library's static files) and answers a provider over it, for
        /// <c>raw.SetProvider</c>.
        /// </summary>
        public static async Task<SQLite3Provider_sqljs> LoadAsync()
        {
            await JSHost.ImportAsync(SqlJs.Module, "../_content/SQLitePCLRaw.provider.sqljs/sqljs.js");
            return new SQLite3Provider_sqljs(await SqlJs.Init());
        }

        private static int Handle(SafeHandle handle) => (int)handle.DangerousGetHandle();

        public string GetNativeLibraryName() => "sql.js";

        public utf8z sqlite3_libversion() => utf8z.FromString(version);

        public int sqlite3_libversion_number()
        {
            var parts = version.Split('.').Select(int.Parse).ToArray();
            return parts[0] * 1000000 + parts[1] * 1000 + parts[2];
        }

        public int sqlite3_open(utf8z filename, out IntPtr db) =>
            sqlite3_open_v2(filename, out db, raw.SQLITE_OPEN_READWRITE | raw.SQLITE_OPEN_CREATE, utf8z.FromString(null));

        /// <summary>
        /// The vfs argument is not passed on, unlike the native provider, which hands it to
        /// sqlite3_open_v2; SqlJs.Open answers the result code first and the new database id
        /// second.
        /// </summary>
        public int sqlite3_open_v2(utf8z filename, out IntPtr db, int flags, utf8z vfs)
        {
            var result = SqlJs.Open(filename.utf8_to_string(), flags);
            db = result[1];
            return result[0];
        }

        /// <summary>
        /// sqlite3_close and sqlite3_close_v2 both go to SqlJs.Close here, whereas native SQLite
        /// keeps them apart: close_v2 defers the close while statements are still unfinalized.
        /// </summary>
        public int sqlite3_close_v2(IntPtr db) => SqlJs.Close((int)db);

        public int sqlite3_close(IntPtr db) => SqlJs.Close((int)db);

        /// <summary>
        /// The att argument is not passed on, unlike native SQLite, whose sqlite3_db_filename looks
        /// up the attached schema it names.
        /// </summary>
        public utf8z sqlite3_db_filename(sqlite3 db, utf8z att) => utf8z.FromString(SqlJs.Filename(Handle(db)));

        public utf8z sqlite3_errmsg(sqlite3 db) => utf8z.FromString(SqlJs.Errmsg(Handle(db)));

        /// <summary>
        /// Worked out here rather than asked of SQLite: the primary code is the low byte of the
        /// extended code, so 2067 (a UNIQUE constraint) &amp; 0xFF gives 19, SQLITE_CONSTRAINT.
        /// </summary>
        public int sqlite3_errcode(sqlite3 db) => SqlJs.Errcode(Handle(db)) & 0xFF;

        public int sqlite3_extended_errcode(sqlite3 db) => SqlJs.Errcode(Handle(db));

        // sql.js does not export sqlite3_errstr: the code alone.
        public utf8z sqlite3_errstr(int rc) => utf8z.FromString($"SQLite error {rc}.");

        public int sqlite3_changes(sqlite3 db) => SqlJs.Changes(Handle(db));

        public int sqlite3_exec(sqlite3 db, utf8z sql, delegate_exec callback, object user_data, out IntPtr errMsg)
        {
            // A callback is not supported, unlike the native provider, which calls it for each
            // result row.
            if (callback != null)
            {
                throw new NotSupportedException();
            }
            // errMsg stays zero even when the SQL fails, unlike native sqlite3_exec, which hands
            // back an error message there.
            errMsg = IntPtr.Zero;
            return SqlJs.Exec(Handle(db), sql.utf8_to_string());
        }

        public int sqlite3_prepare_v2(sqlite3 db, ReadOnlySpan<byte> sql, out IntPtr stmt, out ReadOnlySpan<byte> remain)
        {
            var result = SqlJs.Prepare(Handle(db), sql.ToArray());
            stmt = result[1];
            remain = sql.Slice(result[2]);
            return result[0];
        }

        public int sqlite3_step(sqlite3_stmt stmt) => SqlJs.Step(Handle(stmt));

        public int sqlite3_reset(sqlite3_stmt stmt) => SqlJs.Reset(Handle(stmt));

        public int sqlite3_finalize(IntPtr stmt) => SqlJs.Finalize((int)stmt);

        public int sqlite3_clear_bindings(sqlite3_stmt stmt) => SqlJs.ClearBindings(Handle(stmt));

        public utf8z sqlite3_sql(sqlite3_stmt stmt) => utf8z.FromString(SqlJs.Sql(Handle(stmt)));

        // sql.js exports neither sqlite3_stmt_readonly nor sqlite3_stmt_isexplain: both are read
        // from the statement's first keyword.
        private static string FirstKeyword(sqlite3_stmt stmt) =>
            SqlJs.Sql(Handle(stmt)).TrimStart().Split(' ', '\t', '\r', '\n', '(')[0].ToUpperInvariant();

        /// <summary>
        /// For example "  select * from t" gives SELECT and so 1, while "INSERT INTO t ..." gives
        /// 0; native SQLite decides instead from whether the compiled statement makes changes.
        /// </summary>
        public int sqlite3_stmt_readonly(sqlite3_stmt stmt) =>
            FirstKeyword(stmt) is "SELECT" or "VALUES" or "WITH" or "EXPLAIN" ? 1 : 0;

        public int sqlite3_stmt_isexplain(sqlite3_stmt stmt) => FirstKeyword(stmt) == "EXPLAIN" ? 1 : 0;

        public int sqlite3_bind_parameter_count(sqlite3_stmt stmt) => SqlJs.ParameterCount(Handle(stmt));

        public int sqlite3_bind_parameter_index(sqlite3_stmt stmt, utf8z strName) =>
            SqlJs.ParameterIndex(Handle(stmt), strName.utf8_to_string());

        public utf8z sqlite3_bind_parameter_name(sqlite3_stmt stmt, int index) =>
            utf8z.FromString(SqlJs.ParameterName(Handle(stmt), index));

        public int sqlite3_bind_null(sqlite3_stmt stmt, int index) => SqlJs.BindNull(Handle(stmt), index);

        public int sqlite3_bind_int(sqlite3_stmt stmt, int index, int val) => SqlJs.BindInt64(Handle(stmt), index, val);

        public int sqlite3_bind_int64(sqlite3_stmt stmt, int index, long val) => SqlJs.BindInt64(Handle(stmt), index, val);

        public int sqlite3_bind_double(sqlite3_stmt stmt, int index, double val) => SqlJs.BindDouble(Handle(stmt), index, val);

        public int sqlite3_bind_text(sqlite3_stmt stmt, int index, ReadOnlySpan<byte> text) =>
            SqlJs.BindText(Handle(stmt), index, text.ToArray());

        public int sqlite3_bind_text(sqlite3_stmt stmt, int index, utf8z text)
        {
            var value = text.utf8_to_string();
            return value == null ? sqlite3_bind_null(stmt, index) : SqlJs.BindText(Handle(stmt), index, Encoding.UTF8.GetBytes(value));
        }

        public int sqlite3_bind_blob(sqlite3_stmt stmt, int index, ReadOnlySpan<byte> blob) =>
            SqlJs.BindBlob(Handle(stmt), index, blob.ToArray());

        public int sqlite3_column_count(sqlite3_stmt stmt) => SqlJs.ColumnCount(Handle(stmt));

        public int sqlite3_data_count(sqlite3_stmt stmt) => SqlJs.DataCount(Handle(stmt));

        public utf8z sqlite3_column_name(sqlite3_stmt stmt, int index) => utf8z.FromString(SqlJs.ColumnName(Handle(stmt), index));

        public int sqlite3_column_type(sqlite3_stmt stmt, int index) => SqlJs.ColumnType(Handle(stmt), index);

        public double sqlite3_column_double(sqlite3_stmt stmt, int index) => SqlJs.ColumnDouble(Handle(stmt), index);

        public int sqlite3_column_int(sqlite3_stmt stmt, int index) => (int)SqlJs.ColumnInt64(Handle(stmt), index);

        public long sqlite3_column_int64(sqlite3_stmt stmt, int index) => SqlJs.ColumnInt64(Handle(stmt), index);

        public utf8z sqlite3_column_text(sqlite3_stmt stmt, int index) => utf8z.FromString(SqlJs.ColumnText(Handle(stmt), index));

        public int sqlite3_column_bytes(sqlite3_stmt stmt, int index) => SqlJs.ColumnBytes(Handle(stmt), index);

        public ReadOnlySpan<byte> sqlite3_column_blob(sqlite3_stmt stmt, int index)
        {
            // The bytes are copied into a new managed array, where the native provider returns a
            // span over SQLite's own memory; a zero-length column skips the copy and gives an
            // empty span.
            var bytes = new byte[SqlJs.ColumnBytes(Handle(stmt), index)];
            if (bytes.Length > 0)
            {
                SqlJs.ColumnBlob(Handle(stmt), index, bytes);
            }
            return bytes;
        }

        // EF Core registers regexp, its decimal functions (ef_*) and the EF_DECIMAL collation on
        // each open. The POS store's queries use none of them, so they are answered OK without
        // being registered: a query that used one would fail with "no such function".
        public int sqlite3_create_function(sqlite3 db, byte[] name, int nArg, int flags, object v, delegate_function_scalar func) => raw.SQLITE_OK;

        public int sqlite3_create_function(sqlite3 db, byte[] name, int nArg, int flags, object v, delegate_function_aggregate_step func_step, delegate_function_aggregate_final func_final) => raw.SQLITE_OK;

        public int sqlite3_create_collation(sqlite3 db, byte[] name, object v, delegate_collation func) => raw.SQLITE_OK;

        // sql.js exports no sqlite3_rollback_hook: nothing is hooked, so a rollback that SQLite
        // makes by itself (an ON CONFLICT ROLLBACK, a full disk) is not reported to the transaction.
        public void sqlite3_rollback_hook(sqlite3 db, delegate_rollback func, object v)
        {
        }

        // Not called for the POS store.
        public int sqlite3_enable_shared_cache(int enable) => throw new NotSupportedException();
        public void sqlite3_interrupt(sqlite3 db) => throw new NotSupportedException();
        public int sqlite3__vfs__delete(utf8z vfs, utf8z pathname, int syncDir) => throw new NotSupportedException();
        public int sqlite3_threadsafe() => throw new NotSupportedException();
        public utf8z sqlite3_sourceid() => throw new NotSupportedException();
        public long sqlite3_memory_used() => throw new NotSupportedException();
        public long sqlite3_memory_highwater(int resetFlag) => throw new NotSupportedException();
        public long sqlite3_soft_heap_limit64(long n) => throw new NotSupportedException();
        public long sqlite3_hard_heap_limit64(long n) => throw new NotSupportedException();
        public int sqlite3_status(int op, out int current, out int highwater, int resetFlag) => throw new NotSupportedException();
        public int sqlite3_db_readonly(sqlite3 db, utf8z dbName) => throw new NotSupportedException();
        public long sqlite3_last_insert_rowid(sqlite3 db) => throw new NotSupportedException();
        public int sqlite3_total_changes(sqlite3 db) => throw new NotSupportedException();
        public int sqlite3_get_autocommit(sqlite3 db) => throw new NotSupportedException();
        public int sqlite3_busy_timeout(sqlite3 db, int ms) => throw new NotSupportedException();
        public int sqlite3_extended_result_codes(sqlite3 db, int onoff) => throw new NotSupportedException();
        public int sqlite3_prepare_v3(sqlite3 db, ReadOnlySpan<byte> sql, uint flags, out IntPtr stmt, out ReadOnlySpan<byte> remain) => throw new NotSupportedException();
        public int sqlite3_prepare_v2(sqlite3 db, utf8z sql, out IntPtr stmt, out utf8z remain) => throw new NotSupportedException();
        public int sqlite3_prepare_v3(sqlite3 db, utf8z sql, uint flags, out IntPtr stmt, out utf8z remain) => throw new NotSupportedException();
        public int sqlite3_stmt_status(sqlite3_stmt stmt, int op, int resetFlg) => throw new NotSupportedException();
        public IntPtr sqlite3_db_handle(IntPtr stmt) => throw new NotSupportedException();
        public IntPtr sqlite3_next_stmt(sqlite3 db, IntPtr stmt) => throw new NotSupportedException();
        public int sqlite3_bind_zeroblob(sqlite3_stmt stmt, int index, int size) => throw new NotSupportedException();
        public int sqlite3_bind_text16(sqlite3_stmt stmt, int index, ReadOnlySpan<char> text) => throw new NotSupportedException();
        public utf8z sqlite3_column_database_name(sqlite3_stmt stmt, int index) => throw new NotSupportedException();
        public utf8z sqlite3_column_origin_name(sqlite3_stmt stmt, int index) => throw new NotSupportedException();
        public utf8z sqlite3_column_table_name(sqlite3_stmt stmt, int index) => throw new NotSupportedException();
        public utf8z sqlite3_column_decltype(sqlite3_stmt stmt, int index) => throw new NotSupportedException();
        public int sqlite3_snapshot_get(sqlite3 db, utf8z schema, out IntPtr snap) => throw new NotSupportedException();
        public int sqlite3_snapshot_cmp(sqlite3_snapshot p1, sqlite3_snapshot p2) => throw new NotSupportedException();
        public int sqlite3_snapshot_open(sqlite3 db, utf8z schema, sqlite3_snapshot snap) => throw new NotSupportedException();
        public int sqlite3_snapshot_recover(sqlite3 db, utf8z name) => throw new NotSupportedException();
        public void sqlite3_snapshot_free(IntPtr snap) => throw new NotSupportedException();
        public sqlite3_backup sqlite3_backup_init(sqlite3 destDb, utf8z destName, sqlite3 sourceDb, utf8z sourceName) => throw new NotSupportedException();
        public int sqlite3_backup_step(sqlite3_backup backup, int nPage) => throw new NotSupportedException();
        public int sqlite3_backup_remaining(sqlite3_backup backup) => throw new NotSupportedException();
        public int sqlite3_backup_pagecount(sqlite3_backup backup) => throw new NotSupportedException();
        public int sqlite3_backup_finish(IntPtr backup) => throw new NotSupportedException();
        public int sqlite3_blob_open(sqlite3 db, utf8z db_utf8, utf8z table_utf8, utf8z col_utf8, long rowid, int flags, out sqlite3_blob blob) => throw new NotSupportedException();
        public int sqlite3_blob_bytes(sqlite3_blob blob) => throw new NotSupportedException();
        public int sqlite3_blob_reopen(sqlite3_blob blob, long rowid) => throw new NotSupportedException();
        public int sqlite3_blob_write(sqlite3_blob blob, ReadOnlySpan<byte> b, int offset) => throw new NotSupportedException();
        public int sqlite3_blob_read(sqlite3_blob blob, Span<byte> b, int offset) => throw new NotSupportedException();
        public int sqlite3_blob_close(IntPtr blob) => throw new NotSupportedException();
        public int sqlite3_config_log(delegate_log func, object v) => throw new NotSupportedException();
        public void sqlite3_log(int errcode, utf8z s) => throw new NotSupportedException();
        public void sqlite3_commit_hook(sqlite3 db, delegate_commit func, object v) => throw new NotSupportedException();
        public void sqlite3_trace(sqlite3 db, delegate_trace func, object v) => throw new NotSupportedException();
        public void sqlite3_profile(sqlite3 db, delegate_profile func, object v) => throw new NotSupportedException();
        public void sqlite3_progress_handler(sqlite3 db, int instructions, delegate_progress func, object v) => throw new NotSupportedException();
        public void sqlite3_update_hook(sqlite3 db, delegate_update func, object v) => throw new NotSupportedException();
        public int sqlite3_db_status(sqlite3 db, int op, out int current, out int highest, int resetFlg) => throw new NotSupportedException();
        public void sqlite3_result_blob(IntPtr context, ReadOnlySpan<byte> val) => throw new NotSupportedException();
        public void sqlite3_result_double(IntPtr context, double val) => throw new NotSupportedException();
        public void sqlite3_result_error(IntPtr context, ReadOnlySpan<byte> strErr) => throw new NotSupportedException();
        public void sqlite3_result_error(IntPtr context, utf8z strErr) => throw new NotSupportedException();
        public void sqlite3_result_int(IntPtr context, int val) => throw new NotSupportedException();
        public void sqlite3_result_int64(IntPtr context, long val) => throw new NotSupportedException();
        public void sqlite3_result_null(IntPtr context) => throw new NotSupportedException();
        public void sqlite3_result_text(IntPtr context, ReadOnlySpan<byte> val) => throw new NotSupportedException();
        public void sqlite3_result_text(IntPtr context, utf8z val) => throw new NotSupportedException();
        public void sqlite3_result_zeroblob(IntPtr context, int n) => throw new NotSupportedException();
        public void sqlite3_result_error_toobig(IntPtr context) => throw new NotSupportedException();
        public void sqlite3_result_error_nomem(IntPtr context) => throw new NotSupportedException();
        public void sqlite3_result_error_code(IntPtr context, int code) => throw new NotSupportedException();
        public ReadOnlySpan<byte> sqlite3_value_blob(IntPtr p) => throw new NotSupportedException();
        public int sqlite3_value_bytes(IntPtr p) => throw new NotSupportedException();
        public double sqlite3_value_double(IntPtr p) => throw new NotSupportedException();
        public int sqlite3_value_int(IntPtr p) => throw new NotSupportedException();
        public long sqlite3_value_int64(IntPtr p) => throw new NotSupportedException();
        public int sqlite3_value_type(IntPtr p) => throw new NotSupportedException();
        public utf8z sqlite3_value_text(IntPtr p) => throw new NotSupportedException();
        public int sqlite3_stmt_busy(sqlite3_stmt stmt) => throw new NotSupportedException();
        public int sqlite3_complete(utf8z sql) => throw new NotSupportedException();
        public int sqlite3_compileoption_used(utf8z sql) => throw new NotSupportedException();
        public utf8z sqlite3_compileoption_get(int n) => throw new NotSupportedException();
        public int sqlite3_wal_autocheckpoint(sqlite3 db, int n) => throw new NotSupportedException();
        public int sqlite3_wal_checkpoint(sqlite3 db, utf8z dbName) => throw new NotSupportedException();
        public int sqlite3_wal_checkpoint_v2(sqlite3 db, utf8z dbName, int eMode, out int logSize, out int framesCheckPointed) => throw new NotSupportedException();
        public int sqlite3_table_column_metadata(sqlite3 db, utf8z dbName, utf8z tblName, utf8z colName, out utf8z dataType, out utf8z collSeq, out int notNull, out int primaryKey, out int autoInc) => throw new NotSupportedException();
        public int sqlite3_set_authorizer(sqlite3 db, delegate_authorizer authorizer, object user_data) => throw new NotSupportedException();
        public int sqlite3_stricmp(IntPtr p, IntPtr q) => throw new NotSupportedException();
        public int sqlite3_strnicmp(IntPtr p, IntPtr q, int n) => throw new NotSupportedException();
        public IntPtr sqlite3_malloc(int n) => throw new NotSupportedException();
        public IntPtr sqlite3_malloc64(long n) => throw new NotSupportedException();
        public void sqlite3_free(IntPtr p) => throw new NotSupportedException();
        public int sqlite3_key(sqlite3 db, ReadOnlySpan<byte> key) => throw new NotSupportedException();
        public int sqlite3_key_v2(sqlite3 db, utf8z dbname, ReadOnlySpan<byte> key) => throw new NotSupportedException();
        public int sqlite3_rekey(sqlite3 db, ReadOnlySpan<byte> key) => throw new NotSupportedException();
        public int sqlite3_rekey_v2(sqlite3 db, utf8z dbname, ReadOnlySpan<byte> key) => throw new NotSupportedException();
        public int sqlite3_load_extension(sqlite3 db, utf8z zFile, utf8z zProc, out utf8z pzErrMsg) => throw new NotSupportedException();
        public int sqlite3_initialize() => throw new NotSupportedException();
        public int sqlite3_shutdown() => throw new NotSupportedException();
        public int sqlite3_limit(sqlite3 db, int id, int newVal) => throw new NotSupportedException();
        public int sqlite3_config(int op) => throw new NotSupportedException();
        public int sqlite3_config(int op, int val) => throw new NotSupportedException();
        public int sqlite3_db_config(sqlite3 db, int op, utf8z val) => throw new NotSupportedException();
        public int sqlite3_db_config(sqlite3 db, int op, int val, out int result) => throw new NotSupportedException();
        public int sqlite3_db_config(sqlite3 db, int op, IntPtr ptr, int int0, int int1) => throw new NotSupportedException();
        public int sqlite3_enable_load_extension(sqlite3 db, int enable) => throw new NotSupportedException();
        public int sqlite3_win32_set_directory(int typ, utf8z path) => throw new NotSupportedException();
        public int sqlite3_keyword_count() => throw new NotSupportedException();
        public int sqlite3_keyword_name(int i, out string name) => throw new NotSupportedException();
        public IntPtr sqlite3_serialize(sqlite3 db, utf8z schema, out long size, int flags) => throw new NotSupportedException();
        public int sqlite3_deserialize(sqlite3 db, utf8z schema, IntPtr data, long szDb, long szBuf, int flags) => throw new NotSupportedException();
    }
}
