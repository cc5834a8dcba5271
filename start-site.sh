#!/bin/sh
# Builds and starts one of the two sites on 127.0.0.1:PORT (nginx in front of fastcgi-mono-server4) and keeps it
# running until stopped:  ./start-site.sh main 8080   the store (src/onlineBookStore)
#                         ./start-site.sh early 8081  the earlier store (src/onlineBookStore/OnlineBookStore)
# Its database is created from the site's App_Data/schema.sql when it is missing.
set -e
top=$(cd "$(dirname "$0")" && pwd)
case $1 in
  main) site=$top/src/onlineBookStore; db=store.db; pics=Files ;;
  early) site=$top/src/onlineBookStore/OnlineBookStore; db=earlier.db; pics=Images ;;
  *) echo "usage: $0 main|early PORT" >&2; exit 2 ;;
esac
port=${2:-8080}
run=/tmp/bookstore-$1-$port
mkdir -p "$run" "$site/$pics"
dotnet build "$site" --nologo -v q
[ -f "$site/App_Data/$db" ] || sqlite3 "$site/App_Data/$db" < "$site/App_Data/schema.sql"
cat > "$run/nginx.conf" <<CONF
user root;
pid $run/nginx.pid;
error_log $run/error.log;
daemon off;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_index Home;
      fastcgi_pass unix:$run/fcgi.sock;
    }
  }
}
CONF
trap 'trap - INT TERM EXIT; kill 0' INT TERM EXIT
fastcgi-mono-server4 --applications=/:"$site" --socket=unix:"$run/fcgi.sock" --logfile="$run/mono.log" &
nginx -c "$run/nginx.conf" &
wait
