#!/usr/bin/env bash
# Serves an ASP.NET web root in the foreground: fastcgi-mono-server4 behind nginx, on 127.0.0.1.
# Usage: ./serve.sh WEBROOT PORT   (the FastCGI socket takes PORT+1000)
set -eu
root=$(cd "$1" && pwd)
port=$2
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
master_process off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    charset utf-8;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen 127.0.0.1:$port;
        root $root;
        index Default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$((port + 1000));
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$((port + 1000)) &
fastcgi=$!
nginx -c "$run/nginx.conf" &
nginx=$!
trap 'kill $fastcgi $nginx 2>/dev/null; rm -rf "$run"' EXIT
trap exit INT TERM
wait
