#!/bin/bash
# Starts the local PostgreSQL cluster and makes the test role and database from testdb.sql.
set -eu
cd "$(dirname "$0")"
pg_ctlcluster 15 main start 2>/dev/null || true
sql() { su postgres -c "psql -q -v ON_ERROR_STOP=1 $*"; }
sql "-c \"DROP DATABASE IF EXISTS dataui\""
sql "-c \"DROP ROLE IF EXISTS dataui\""
sql "-c \"CREATE ROLE dataui LOGIN PASSWORD 'dataui'\""
sql "-c \"CREATE DATABASE dataui OWNER dataui\""
PGPASSWORD=dataui psql -q -v ON_ERROR_STOP=1 -h localhost -U dataui -d dataui -f testdb.sql
