#!/bin/sh
# Puts SQLite's native library beside System.Data.SQLite.dll in a site's bin folder ($1), from the package
# folder ($2). On x86-64 that is the package's own SQLite.Interop.dll; elsewhere it is the stand-in built
# from interop.c here, with a Mono dllmap that sends every entry point of the managed assembly to it.
set -e
bin=$(cd "$1" && pwd)
pkg=$2/stub.system.data.sqlite.core.netstandard/1.0.115.5
if [ "$(uname -m)" = x86_64 ]; then
  cp "$pkg/runtimes/linux-x64/native/SQLite.Interop.dll" "$bin/"
  exit 0
fi
gcc -shared -fPIC -O2 -o "$bin/libsqliteinterop.so" "$(dirname "$0")/interop.c" -lsqlite3
{
  echo "<configuration><dllmap dll=\"SQLite.Interop.dll\">"
  monodis --implmap "$bin/System.Data.SQLite.dll" |
    sed -n 's/.*::\([a-z0-9_]*\)(.*(\(SI[0-9a-f]*\) SQLite.Interop.dll)$/\2 \1/p' |
    awk -v lib="$bin/libsqliteinterop.so" '!seen[$1]++ { printf "<dllentry dll=\"%s\" name=\"%s\" target=\"%s\"/>\n", lib, $1, $2 }'
  echo "</dllmap></configuration>"
} > "$bin/System.Data.SQLite.dll.config"
