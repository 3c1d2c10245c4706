#!/bin/sh
# Stand-in for what the SQL Server Express installer sets up on the machine that holds the shared
# database: here a PostgreSQL server (Debian's cluster) with the login RaltatoApp, whose password
# is clsDatabase.SQL_PASSWORD, and the empty database raltato that it owns. The program's
# first-time scripts create the tables. Run as root; running it again changes nothing.
set -e
version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_ctlcluster "$version" main start >/dev/null 2>&1 || true
password=$(sed -n 's/.*SQL_PASSWORD = "\(.*\)";/\1/p' "$(dirname "$0")/../src/clsDatabase.cs")
run() { su postgres -c "psql -q -v ON_ERROR_STOP=1 -tAc \"$1\""; }
[ "$(run "SELECT 1 FROM pg_roles WHERE rolname='RaltatoApp'")" = 1 ] ||
    run "CREATE ROLE \\\"RaltatoApp\\\" LOGIN PASSWORD '$password'"
[ "$(run "SELECT 1 FROM pg_database WHERE datname='raltato'")" = 1 ] ||
    run "CREATE DATABASE raltato OWNER \\\"RaltatoApp\\\""
