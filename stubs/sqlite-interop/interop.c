/* Stand-in for SQLite.Interop.dll, the native half of System.Data.SQLite 1.0.115.5, whose package ships it
   for linux-x64 only. It holds the *_interop wrappers that the managed assembly calls, each written from the
   P/Invoke signature that `monodis --implmap` shows, on top of Debian's libsqlite3; the plain sqlite3_* entry
   points go straight to libsqlite3 through the dllmap that build.sh writes. Each connection gets the two SQL
   functions that the EF6 provider's SQL calls: last_rows_affected() and CHARINDEX(needle, haystack). */
#include <sqlite3.h>
#include <string.h>

#define OUT_LEN(expr) const char *s = (const char *)(expr); *len = s ? (int)strlen(s) : 0; return s;

static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* 1-based character position of the first argument in the second, 0 when absent. */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    const char *needle = (const char *)sqlite3_value_text(argv[0]);
    const char *hay = (const char *)sqlite3_value_text(argv[1]);
    if (!needle || !hay) { sqlite3_result_null(ctx); return; }
    const char *at = strstr(hay, needle);
    int pos = 0;
    if (at) for (pos = 1; hay < at; hay++) if ((*hay & 0xC0) != 0x80) pos++;
    sqlite3_result_int(ctx, pos);
}

int sqlite3_open_interop(const char *file, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(file, db, flags, vfs);
    if (rc == SQLITE_OK) {
        sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
        sqlite3_create_function(*db, "CHARINDEX", 2, SQLITE_UTF8, 0, charindex, 0, 0);
    }
    return rc;
}

/* The managed assembly's sqlite3_config_* all share one entry point; the dllmap names it after the first. */
int sqlite3_config_none(int op) { return sqlite3_config(op); }

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int bytes, sqlite3_stmt **stmt, const char **tail, int *remain)
{
    int rc = sqlite3_prepare_v2(db, sql, bytes, stmt, tail);
    *remain = *tail ? bytes - (int)(*tail - sql) : 0;
    return rc;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len) { OUT_LEN(sqlite3_errmsg(db)) }
const char *sqlite3_value_text_interop(sqlite3_value *v, int *len) { OUT_LEN(sqlite3_value_text(v)) }
const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_bind_parameter_name(st, i)) }
const char *sqlite3_column_name_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_name(st, i)) }
const char *sqlite3_column_decltype_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_decltype(st, i)) }
const char *sqlite3_column_text_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_text(st, i)) }
const char *sqlite3_column_database_name_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_database_name(st, i)) }
const char *sqlite3_column_table_name_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_table_name(st, i)) }
const char *sqlite3_column_origin_name_interop(sqlite3_stmt *st, int i, int *len) { OUT_LEN(sqlite3_column_origin_name(st, i)) }
