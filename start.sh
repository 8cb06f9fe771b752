#!/usr/bin/env bash
# Builds the demo site and serves it on 127.0.0.1 through Mono's ASP.NET host, fastcgi-mono-server4,
# behind nginx; prints the URL of MenuDemo.aspx and stops both when it is ended (Ctrl+C).
# PORT (default 8080) is nginx's port, FASTCGI_PORT (default PORT + 1) the host's, and
# APPLICATIONS the host's virtual path to folder pairs (default: the demo site at /).
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
APPLICATIONS=${APPLICATIONS:-/:$PWD/MenuDemo/src}
dotnet build MenuDemo/MenuDemo.csproj -nologo -v q
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
fastcgi-mono-server4 /applications="$APPLICATIONS" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -c "$run/nginx.conf" -e "$run/error.log" &
echo "http://127.0.0.1:$PORT/MenuDemo.aspx"
wait
