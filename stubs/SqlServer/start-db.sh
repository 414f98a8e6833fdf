#!/bin/bash
# Starts the SQL Server stand-in: a PostgreSQL 15 cluster on 127.0.0.1:5432 (seeded from seed/ when a database is
# missing) and the TDS listener on 127.0.0.1:1433. Run as root (or as the postgres user) on Debian.
#   start-db.sh [DIR]        start (DIR holds the cluster, logs, build and pid file; default <repo>/run/pg)
#   start-db.sh stop [DIR]   stop both
set -e
here=$(cd "$(dirname "$0")" && pwd)
act=start; if [ "$1" = stop ]; then act=stop; shift; fi
dir=${1:-$here/../../run/pg}
mkdir -p "$dir"; dir=$(cd "$dir" && pwd)
bin=/usr/lib/postgresql/15/bin
aspg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
pidf=$dir/standin.pid
if [ $act = stop ]; then
	if [ -f "$pidf" ]; then kill "$(cat "$pidf")" 2>/dev/null || true; rm -f "$pidf"; fi
	aspg $bin/pg_ctl -D "$dir/data" -m fast -w stop >/dev/null 2>&1 || true
	exit 0
fi
[ "$(id -u)" = 0 ] && chown postgres "$dir"
# Debian's own cluster would hold the port: stop it when it is up
pg_lsclusters -h 2>/dev/null | awk '$3 == 5432 && $4 == "online" { print $1, $2 }' | while read v c; do pg_ctlcluster "$v" "$c" stop; done
if [ ! -f "$dir/data/PG_VERSION" ]; then
	aspg $bin/initdb -D "$dir/data" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >"$dir/initdb.log"
fi
if ! aspg $bin/pg_ctl -D "$dir/data" status >/dev/null 2>&1; then
	aspg $bin/pg_ctl -D "$dir/data" -l "$dir/pg.log" -w -o "-p 5432 -c listen_addresses=127.0.0.1 -k /tmp" start >/dev/null
fi
psql="psql -h 127.0.0.1 -p 5432 -U postgres -v ON_ERROR_STOP=1 -q"
for db in bestdr1 twomass upnode; do
	if [ -z "$($psql -d postgres -tAc "select 1 from pg_database where datname = '$db'")" ]; then
		$psql -d postgres -c "create database $db"
		$psql -d $db -f "$here/seed/common.sql" -f "$here/seed/$db.sql" >/dev/null || { $psql -d postgres -c "drop database $db"; exit 1; }
	fi
done
if [ -f "$pidf" ] && kill -0 "$(cat "$pidf")" 2>/dev/null; then exit 0; fi
dotnet build "$here/SqlServerStandIn.csproj" -c Release --artifacts-path "$dir/build" -nologo -v q >"$dir/build.log" || { cat "$dir/build.log"; exit 1; }
nohup dotnet "$dir/build/bin/SqlServerStandIn/release/SqlServerStandIn.dll" >"$dir/standin.log" 2>&1 &
echo $! >"$pidf"
for i in $(seq 60); do
	if (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then exit 0; fi
	sleep 0.5
done
echo "SQL Server stand-in did not open 127.0.0.1:1433 (see $dir/standin.log)" >&2; exit 1
