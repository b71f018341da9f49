#!/usr/bin/env bash
# On a clean checkout: installs what is missing, starts PostgreSQL and the site on a new database,
# runs the tests in tests/ against http://127.0.0.1:8080 and stops all it started.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
trap '"$root/stop.sh"' EXIT
"$root/stop.sh"
FRESH_DB=1 "$root/start.sh"
dotnet test "$root/tests/PMS.Tests.csproj" -nologo
