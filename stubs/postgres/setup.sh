#!/bin/bash
# The local PostgreSQL for tests and CI (run as root once the cluster runs: pg_ctlcluster 15 main start):
# role and database "enterprise" (password "enterprise") with the Oracle compatibility objects.
set -e
cd "$(dirname "$0")"
psql_as_postgres() { su postgres -c "psql -v ON_ERROR_STOP=1 -qAt $*"; }
if [ "$(psql_as_postgres "-c \"select 1 from pg_roles where rolname = 'enterprise'\"")" != "1" ]; then
    psql_as_postgres "-c \"create role enterprise login password 'enterprise'\""
fi
if [ "$(psql_as_postgres "-c \"select 1 from pg_database where datname = 'enterprise'\"")" != "1" ]; then
    psql_as_postgres "-c \"create database enterprise owner enterprise\""
fi
PGPASSWORD=enterprise psql -v ON_ERROR_STOP=1 -q -h localhost -U enterprise -d enterprise -f oracle_compat.sql
