#!/usr/bin/env bash
# Makes the local database that the COSystemLib stand-in (stubs/COSystemLib) runs the T-SQL on:
# installs Debian's PostgreSQL 15 where it is missing, starts it, makes the role and a fresh,
# empty database with the schema dbo on its search path, and the two operators that give T-SQL's
# string + and datetime - days. The stand-in's default connection string names this database.
set -euo pipefail
if [ ! -x /usr/lib/postgresql/15/bin/postgres ]; then
    apt-get update -q
    apt-get install -y -q postgresql
fi
# Asks the socket, not the pid file, and tries again while a server killed with the last session
# still holds its pid or socket lock files.
for try in $(seq 30); do
    pg_isready -q && break
    pg_ctlcluster 15 main start 2>/dev/null || sleep 1
done
PGOPTIONS='--client-min-messages=warning' runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE obtelix LOGIN PASSWORD ''obtelix''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'obtelix')\gexec
DROP DATABASE IF EXISTS obtelix WITH (FORCE);
CREATE DATABASE obtelix OWNER obtelix;
\connect obtelix
CREATE SCHEMA dbo AUTHORIZATION obtelix;
ALTER DATABASE obtelix SET search_path = dbo, public;
CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE FUNCTION dbo.datetime_minus_days(timestamp, numeric) RETURNS timestamp
    LANGUAGE sql IMMUTABLE AS 'SELECT $1 - $2 * INTERVAL ''1 day''';
CREATE OPERATOR dbo.- (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = dbo.datetime_minus_days);
SQL
echo "database obtelix is ready"
