#!/bin/bash
# Builds the Property module and serves src/ with fastcgi-mono-server4 behind nginx on 127.0.0.1.
# Usage: bash start.sh [port]   (default 8080); stop with Ctrl-C.
set -e
cd "$(dirname "$0")"
PORT=${1:-8080}
FCGI_PORT=$((PORT + 1000))
dotnet build src/Welririx.Property.csproj -nologo -v q
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/body; fastcgi_temp_path $RUN/fastcgi; proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi; scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $PWD/src;
    location = / { return 302 /start.axd; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FCGI_PORT &
FCGI=$!
nginx -c "$RUN/nginx.conf" &
NGINX=$!
trap 'kill $NGINX $FCGI 2>/dev/null' EXIT
echo "Property module: http://127.0.0.1:$PORT/"
wait
