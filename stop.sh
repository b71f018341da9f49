#!/usr/bin/env bash
# Stops what start.sh started: nginx, fastcgi-mono-server4 and, if start.sh started it, PostgreSQL.
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
[ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop 2>/dev/null
if [ -f "$run/fastcgi.pid" ]; then
    pid=$(cat "$run/fastcgi.pid")
    kill "$pid" 2>/dev/null
    sleep 1
    kill -9 "$pid" 2>/dev/null
    rm -f "$run/fastcgi.pid"
fi
if [ -f "$run/pg-started" ]; then
    pg_ctlcluster 15 main stop
    rm -f "$run/pg-started"
fi
dotnet build-server shutdown >/dev/null 2>&1
exit 0
