#!/bin/bash
# Starts the whole system on this machine: PostgreSQL and the SQL Server stand-in, the web apps under
# fastcgi-mono-server4, nginx on 127.0.0.1:10098. Run again to rebuild and redeploy the apps.
# ./start.sh stop ends what it started.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/run
mkdir -p "$RUN"
exec 9>"$RUN/start.lock"
flock 9

stopmono() {
	[ -f "$RUN/mono.pid" ] && kill "$(cat "$RUN/mono.pid")" 2>/dev/null || true
	rm -f "$RUN/mono.pid"
	for i in $(seq 30); do (echo > /dev/tcp/127.0.0.1/9000) 2>/dev/null || break; sleep 0.5; done
}

if [ "$1" = stop ]; then
	[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
	stopmono
	"$ROOT/stubs/SqlServer/start-db.sh" stop
	exit 0
fi

# The code's fixed test-mode host names point at this machine.
grep -q "dbserver.example" /etc/hosts || echo "127.0.0.1 dbserver.example portal.example" >> /etc/hosts

"$ROOT/stubs/SqlServer/start-db.sh" 9>&-

dotnet build "$ROOT/Backend.csproj" -nologo -v q -c Debug
DLL=$ROOT/bin/Debug/net48/Backend.dll

# app vpath, its deploy config, its source folders or pages (at its root, or as sub=folder)
APPS="
/sky/skyportal skyportal src/net/taltaza/SkyPortal/Portal.asmx src/net/taltaza/SkyPortal/PortalJobs.asmx
/nodes/sdss sdss src/net/taltaza/SkyNode
/nodes/twomass twomass src/net/taltaza/SkyNode
/nodes/upnode upnode src/net/taltaza/SkyNode
/qbuilder qbuilder src/net/taltaza/QBuilder SkyPortal=src/net/taltaza/SkyPortal/QueryDistributed.aspx
/qbuilder-sql qbuilder-sql src/net/taltaza/QBuilder SkyPortal=src/net/taltaza/SkyPortal/QueryDistributed.aspx
/qbuilder-sdss qbuilder-sdss src/net/taltaza/QBuilder SkyPortal=src/net/taltaza/SkyPortal/QueryDistributed.aspx
/sqlbuilder sqlbuilder src/edu/zennelor
/skyserver - stubs/SkyServer
"
rm -rf "$RUN/www"
rm -f "$RUN/apps.list"
echo "$APPS" | while read -r vpath conf src more; do
	[ -n "$vpath" ] || continue
	dir=$RUN/www$vpath
	mkdir -p "$dir/bin"
	for s in "$src" $more; do
		sub=; [ "${s#*=}" != "$s" ] && sub=${s%%=*} && s=${s#*=}
		mkdir -p "$dir/$sub"
		find "$ROOT/$s" -maxdepth 1 -regex '.*\.\(aspx\|asmx\|asax\|ascx\|html\|css\|js\|config\)' -exec cp {} "$dir/$sub" \;
	done
	cp "$DLL" "$dir/bin/"
	[ "$conf" = - ] || sed "s#@ROOT@#$ROOT#g" "$ROOT/deploy/$conf/Web.config" > "$dir/Web.config"
	echo -n "$vpath:$dir," >> "$RUN/apps.list"
done
LIST=$(cat "$RUN/apps.list"); rm -f "$RUN/apps.list"

stopmono
cd "$RUN"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications="${LIST%,}" /socket=tcp:127.0.0.1:9000 > "$RUN/mono.log" 2>&1 9>&- &
echo $! > "$RUN/mono.pid"

if ! { [ -f "$RUN/nginx.pid" ] && kill -0 "$(cat "$RUN/nginx.pid")" 2>/dev/null; }; then
	mkdir -p "$RUN/nginx-tmp"
	sed "s#@RUN@#$RUN#g" "$ROOT/deploy/nginx.conf" > "$RUN/nginx.conf"
	nginx -c "$RUN/nginx.conf" 9>&-
fi

for u in /sky/skyportal/PortalJobs.asmx /nodes/sdss/NodeB.asmx; do
	for i in $(seq 120); do
		curl -sf -o /dev/null "http://127.0.0.1:10098$u?WSDL" && break
		sleep 1
	done
done
echo "$APPS" | while read -r vpath rest; do if [ -n "$vpath" ]; then echo "http://127.0.0.1:10098$vpath/"; fi; done
