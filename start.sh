#!/usr/bin/env bash
# Starts the PMS site for use at http://127.0.0.1:8080/LogIn.aspx: installs what is missing,
# starts PostgreSQL, creates the database from db/ when it is absent (FRESH_DB=1 makes it anew),
# builds CeaseFireLibrary and the AjaxControlToolkit stand-in into src/bin/, then starts
# fastcgi-mono-server4 behind nginx. stop.sh stops what this started.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
mkdir -p "$run/tmp"

if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v pg_ctlcluster >/dev/null || ! command -v curl >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light postgresql curl
fi

if ! pg_lsclusters -h | grep -q online; then
    pg_ctlcluster 15 main start
    touch "$run/pg-started"
fi
psql_admin() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qtA "$@"; }
if [ "${FRESH_DB:-0}" = 1 ]; then
    psql_admin -c "DROP DATABASE IF EXISTS pms"
fi
if [ -z "$(psql_admin -c "SELECT 1 FROM pg_roles WHERE rolname = 'pms'")" ]; then
    psql_admin -c "CREATE ROLE pms LOGIN PASSWORD 'pms'"
fi
if [ -z "$(psql_admin -c "SELECT 1 FROM pg_database WHERE datname = 'pms'")" ]; then
    psql_admin -c "CREATE DATABASE pms OWNER pms"
    PGPASSWORD=pms psql -h 127.0.0.1 -U pms -d pms -v ON_ERROR_STOP=1 -q -f "$root/db/schema.sql" -f "$root/db/seed.sql"
fi

dotnet build "$root/CeaseFireLibrary/CeaseFireLibrary.csproj" -nologo -v q
dotnet build "$root/stubs/AjaxControlToolkit/AjaxControlToolkit.csproj" -nologo -v q
dotnet build-server shutdown >/dev/null 2>&1 || true

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"

cat >"$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/tmp;
    fastcgi_temp_path $run/tmp;
    proxy_temp_path $run/tmp;
    uwsgi_temp_path $run/tmp;
    scgi_temp_path $run/tmp;
    client_max_body_size 10m;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$run/nginx.conf"

# The first request compiles the pages; the site is up once the sign-in page answers.
for i in $(seq 1 120); do
    if curl -sf -o /dev/null http://127.0.0.1:8080/LogIn.aspx; then
        echo "Site running at http://127.0.0.1:8080/LogIn.aspx"
        exit 0
    fi
    sleep 1
done
echo "The site did not start; see $run/fastcgi.log" >&2
exit 1
