// Stand-in for the native SQLite library (e_sqlite3) that the wasm-tools workload would link into
// dotnet.native.wasm: this build has none, so SQLite3Provider_sqljs hands each SQLite call on to
// sql.js (npm package sql.js: SQLite compiled to WebAssembly), through the C functions that sql.js
// exports. Connection and statement handles are sql.js's own sqlite3* and sqlite3_stmt* pointers.
// ./start.sh copies sql-wasm.js and sql-wasm.wasm from node_modules beside this file.

let S;              // the sql.js module
let memory;         // its WebAssembly memory, to read what the C functions write
const created = new Set();  // files that this page has opened with SQLITE_OPEN_CREATE
const names = new Map();    // sqlite3* -> file name
const counts = new Map();   // sqlite3_stmt* -> number of parameters

const SQLITE_OPEN_CREATE = 4, SQLITE_CANTOPEN = 14, SQLITE_TRANSIENT = -1, SQLITE_INTEGER = 1;

const heap = () => new Uint8Array(memory.buffer);
const int32 = p => new DataView(memory.buffer).getInt32(p, true);

// Copies bytes (a MemoryView over .NET memory, or a string) into sql.js's memory for the call.
function withBytes(bytes, call) {
    const n = typeof bytes === 'string' ? S.lengthBytesUTF8(bytes) + 1 : bytes.byteLength;
    const p = S._malloc(n + 12);
    if (typeof bytes === 'string') S.writeArrayToMemory(new TextEncoder().encode(bytes + '\0'), p);
    else bytes.copyTo(heap().subarray(p, p + n));
    try { return call(p, n, (p + n + 3) & ~3); } finally { S._free(p); }
}

function loadScript(src) {
    return new Promise((resolve, reject) => {
        const script = document.createElement('script');
        script.src = src;
        script.onload = resolve;
        script.onerror = () => reject(new Error(`${src} is missing: ./start.sh installs sql.js (npm ci) and copies it here`));
        document.head.appendChild(script);
    });
}

// Loads sql.js and answers the SQLite version it was built with.
export async function init() {
    if (!globalThis.initSqlJs) await loadScript(new URL('sql-wasm.js', import.meta.url));
    const wasm = await WebAssembly.compileStreaming(fetch(new URL('sql-wasm.wasm', import.meta.url)));
    S = await globalThis.initSqlJs({
        instantiateWasm(imports, done) {
            WebAssembly.instantiate(wasm, imports).then(instance => {
                memory = Object.values(instance.exports).find(e => e instanceof WebAssembly.Memory);
                done(instance, wasm);
            });
            return {};
        }
    });
    const db = new S.Database();
    const version = db.exec('SELECT sqlite_version()')[0].values[0][0];
    db.close();
    return version;
}

// [rc, sqlite3*]. sql.js exports sqlite3_open alone, which always creates the file; without
// SQLITE_OPEN_CREATE a file that this page never created answers SQLITE_CANTOPEN, as
// sqlite3_open_v2 does for a missing file.
export function open(name, flags) {
    if (!(flags & SQLITE_OPEN_CREATE) && name !== ':memory:' && !created.has(name)) return [SQLITE_CANTOPEN, 0];
    return withBytes(name, (p, n, out) => {
        const rc = S._sqlite3_open(p, out);
        const db = int32(out);
        if (rc === 0) { created.add(name); names.set(db, name); }
        return [rc, db];
    });
}

export function close(db) {
    names.delete(db);
    return S._sqlite3_close_v2(db);
}

export const filename = db => names.get(db) ?? null;
export const errmsg = db => S.UTF8ToString(S._sqlite3_errmsg(db));
export const errcode = db => S._sqlite3_extended_errcode(db);
export const changes = db => S._sqlite3_changes(db);

export function exec(db, sql) {
    return withBytes(sql, p => S._sqlite3_exec(db, p, 0, 0, 0));
}

// [rc, sqlite3_stmt*, byte offset of the tail]: the first statement of the UTF-8 text, as
// sqlite3_prepare_v2 prepares it; the caller prepares the tail next.
export function prepare(db, sql) {
    return withBytes(sql, (p, n, out) => {
        S.writeArrayToMemory(new Uint8Array(8), out);
        const rc = S._sqlite3_prepare_v2(db, p, n, out, out + 4);
        const stmt = int32(out), tail = int32(out + 4);
        if (stmt) {
            // sqlite3_bind_parameter_count is not exported: a new statement's parameters are all
            // NULL, so binding NULL from 1 on until SQLITE_RANGE counts them without changing any.
            let count = 0;
            while (S._sqlite3_bind_blob(stmt, count + 1, 0, 0, 0) === 0) count++;
            counts.set(stmt, count);
        }
        return [rc, stmt, tail ? tail - p : n];
    });
}

export function finalize(stmt) {
    counts.delete(stmt);
    return S._sqlite3_finalize(stmt);
}

export const step = stmt => S._sqlite3_step(stmt);
export const reset = stmt => S._sqlite3_reset(stmt);
export const clearBindings = stmt => S._sqlite3_clear_bindings(stmt);
export const sql = stmt => S.UTF8ToString(S._sqlite3_sql(stmt));

export const parameterCount = stmt => counts.get(stmt) ?? 0;
export const parameterIndex = (stmt, name) => withBytes(name, p => S._sqlite3_bind_parameter_index(stmt, p));

// sqlite3_bind_parameter_name is not exported: the parameter of the statement's text that
// SQLite gives this index.
export function parameterName(stmt, index) {
    for (const [name] of sql(stmt).matchAll(/[:@$][\w]+|\?\d+/g))
        if (parameterIndex(stmt, name) === index) return name;
    return null;
}

export const bindNull = (stmt, i) => S._sqlite3_bind_blob(stmt, i, 0, 0, 0);
export const bindInt64 = (stmt, i, value) => S._sqlite3_bind_int64(stmt, i, value);
export const bindDouble = (stmt, i, value) => S._sqlite3_bind_double(stmt, i, value);
export const bindText = (stmt, i, bytes) => withBytes(bytes, (p, n) => S._sqlite3_bind_text(stmt, i, p, n, SQLITE_TRANSIENT));
export const bindBlob = (stmt, i, bytes) => withBytes(bytes, (p, n) => S._sqlite3_bind_blob(stmt, i, p, n, SQLITE_TRANSIENT));

export const columnCount = stmt => S._sqlite3_column_count(stmt);
export const dataCount = stmt => S._sqlite3_data_count(stmt);
export const columnName = (stmt, i) => S.UTF8ToString(S._sqlite3_column_name(stmt, i));
export const columnType = (stmt, i) => S._sqlite3_column_type(stmt, i);
export const columnDouble = (stmt, i) => S._sqlite3_column_double(stmt, i);
export const columnBytes = (stmt, i) => S._sqlite3_column_bytes(stmt, i);

export function columnText(stmt, i) {
    const p = S._sqlite3_column_text(stmt, i);
    return p ? S.UTF8ToString(p, S._sqlite3_column_bytes(stmt, i)) : null;
}

// sqlite3_column_int64 is not exported: an INTEGER is read exactly from its text, another
// value through its REAL form, truncated.
export function columnInt64(stmt, i) {
    if (S._sqlite3_column_type(stmt, i) === SQLITE_INTEGER) return BigInt(columnText(stmt, i));
    const value = Math.trunc(S._sqlite3_column_double(stmt, i));
    return BigInt(Number.isFinite(value) ? value : 0);
}

// Copies the column's bytes into the .NET buffer that columnBytes sized.
export function columnBlob(stmt, i, target) {
    const p = S._sqlite3_column_blob(stmt, i);
    target.set(heap().subarray(p, p + target.byteLength));
}
