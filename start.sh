#!/usr/bin/env bash
# Starts the translation server stand-in and the site (nginx in front of mono-fastcgi-server4),
# both on 127.0.0.1. Ports: SITE_PORT (8080), SERVER_PORT (8090), FASTCGI_PORT (9000).
# Logs go to /tmp/almefen-*.log, their pids to /tmp/almefen-*.pid. ./start.sh stop stops them.
set -euo pipefail
cd "$(dirname "$0")"
SITE_PORT=${SITE_PORT:-8080}
SERVER_PORT=${SERVER_PORT:-8090}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SITE="$PWD/AlmeFen"

for pid in /tmp/almefen-server.pid /tmp/almefen-fastcgi.pid; do
  [ -f $pid ] && kill "$(cat $pid)" 2>/dev/null || true
  rm -f $pid
done
[ -f /tmp/almefen-nginx.pid ] && nginx -c /tmp/almefen-nginx.conf -s stop 2>/dev/null || true
[ "${1:-}" = stop ] && exit 0

dotnet build Backend.sln -v q -nologo > /tmp/almefen-build.log
export MONO_IOMAP=all
(cd stubs/SolvofenServer/bin/Debug/net48; nohup mono SolvofenServer.exe "$SERVER_PORT" < /dev/null > /tmp/almefen-server.log 2>&1 & echo $! > /tmp/almefen-server.pid)
nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" < /dev/null > /tmp/almefen-fastcgi.log 2>&1 &
echo $! > /tmp/almefen-fastcgi.pid

cat > /tmp/almefen-nginx.conf <<CONF
worker_processes 1;
pid /tmp/almefen-nginx.pid;
error_log /tmp/almefen-nginx-error.log;
events {}
http {
  access_log /tmp/almefen-nginx-access.log;
  server {
    listen 127.0.0.1:$SITE_PORT;
    root $SITE;
    location / {
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c /tmp/almefen-nginx.conf < /dev/null > /dev/null 2>&1

for i in $(seq 1 60); do
  grep -q Listening /tmp/almefen-server.log 2>/dev/null && curl -s -o /dev/null "http://127.0.0.1:$SITE_PORT/" && break
  sleep 1
done
echo "Site:   http://127.0.0.1:$SITE_PORT/Connector (sign in as admin / admin)"
echo "Server: http://127.0.0.1:$SERVER_PORT/rpc.axd"
grep -A2 '^Project 1' /tmp/almefen-server.log || true
