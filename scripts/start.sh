#!/bin/bash
# Builds, starts the database, the SQL Server stand-in and the site on loopback, and runs until Ctrl-C.
set -e
. "$(dirname "$0")/settings.sh"
. "$ROOT/scripts/services.sh"
cd "$ROOT"
dotnet build Caltalor.slnx
trap stop_services EXIT
trap 'exit 0' INT TERM
start_services
echo "The blog:    http://127.0.0.1:$WEB_PORT/Home.aspx"
echo "Admin pages: http://127.0.0.1:$WEB_PORT/Admin/Login.aspx (user id admin, password admin)"
echo "Ctrl-C stops it."
while :; do sleep 1; done
