#!/bin/bash
# Builds the solution, lays out the portal site in $SITE (default ./site) and serves it with
# fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (default 8080) until stopped.
# NO_BUILD=1 skips the build (the test run has built it already).
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
SITE=${SITE:-$ROOT/site}
export MONO_IOMAP=all

[ -n "$NO_BUILD" ] || dotnet build BackEnd.sln -v q -nologo

mkdir -p "$SITE/bin" "$SITE/App_Data/Mail" "$SITE/DesktopModules/TorvaLor-LiveSupport" "$SITE/run"
cp stubs/DotNetNuke/site/Default.aspx stubs/DotNetNuke/site/Login.aspx stubs/DotNetNuke/site/Portal.config "$SITE/"
sed "s|@SITE@|$SITE|g" stubs/DotNetNuke/site/web.config > "$SITE/web.config"
cp TorvaLor.LiveChat/bin/Debug/net48/*.dll "$SITE/bin/"
for part in TorvaLor.Maps.Maps; do
	[ -d "$part/bin/Debug/net48" ] && cp "$part"/bin/Debug/net48/*.dll "$SITE/bin/"
done
cp TorvaLor.LiveChat/src/*.ascx TorvaLor.LiveChat/src/*.aspx TorvaLor.LiveChat/src/*.ashx TorvaLor.LiveChat/src/*.css "$SITE/DesktopModules/TorvaLor-LiveSupport/" 2>/dev/null || true
[ -d TorvaLor.LiveChat/src/js ] && cp -r TorvaLor.LiveChat/src/js "$SITE/DesktopModules/TorvaLor-LiveSupport/"
if [ -d TorvaLor.Maps.Maps/src ] && ls TorvaLor.Maps.Maps/src/*.ascx >/dev/null 2>&1; then
	mkdir -p "$SITE/DesktopModules/TorvaLor-Maps"
	cp TorvaLor.Maps.Maps/src/*.ascx "$SITE/DesktopModules/TorvaLor-Maps/"
fi
if [ ! -f "$SITE/App_Data/site.db" ]; then
	cat TorvaLor.LiveChat.DataModel/src/TorvaLorLiveChat.sql stubs/DotNetNuke/site/Users.sql | sqlite3 "$SITE/App_Data/site.db"
fi

cat > "$SITE/run/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $SITE/run/nginx.pid;
error_log $SITE/run/nginx-error.log;
events { worker_connections 256; }
http {
	access_log off;
	client_body_temp_path $SITE/run/body;
	fastcgi_temp_path $SITE/run/fastcgi;
	proxy_temp_path $SITE/run/proxy;
	uwsgi_temp_path $SITE/run/uwsgi;
	scgi_temp_path $SITE/run/scgi;
	server {
		listen 127.0.0.1:$PORT;
		root $SITE;
		location / {
			index Default.aspx;
			fastcgi_pass unix:$SITE/run/fastcgi.sock;
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_read_timeout 120s;
		}
	}
}
CONF

rm -f "$SITE/run/fastcgi.sock"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix:"$SITE/run/fastcgi.sock" /printlog=false > "$SITE/run/fastcgi.log" 2>&1 &
fastcgi=$!
trap 'kill $fastcgi $nginx 2>/dev/null; wait' EXIT INT TERM
for i in $(seq 1 100); do [ -S "$SITE/run/fastcgi.sock" ] && break; sleep 0.1; done
nginx -c "$SITE/run/nginx.conf" -g 'daemon off;' &
nginx=$!
echo "Serving $SITE on http://127.0.0.1:$PORT/Default.aspx?tabid=1"
wait
