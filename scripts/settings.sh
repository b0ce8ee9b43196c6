# Settings shared by the project's scripts; each can be set in the environment.
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN_DIR=${RUN_DIR:-$ROOT/run}
export MONO_IOMAP=${MONO_IOMAP:-all}
XUNIT_CONSOLE=${XUNIT_CONSOLE:-${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe}
# Database: a private MariaDB on a socket under RUN_DIR, and the SQL Server stand-in before it.
export TDS_PORT=${TDS_PORT:-14330}
export DB_SOCKET=${DB_SOCKET:-$RUN_DIR/mariadb.sock}
export DB_NAME=${DB_NAME:-caltalor}
export DB_SCHEMA=${DB_SCHEMA:-$ROOT/Caltalor/sql/schema.sql}
# The site: nginx on 127.0.0.1:WEB_PORT in front of fastcgi-mono-server4 on 127.0.0.1:FCGI_PORT.
export WEB_PORT=${WEB_PORT:-8080}
export FCGI_PORT=${FCGI_PORT:-9000}
