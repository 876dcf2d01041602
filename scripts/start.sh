#!/usr/bin/env bash
# Starts the whole program on 127.0.0.1: MariaDB in Oracle mode (schema + seed reloaded), the mail sink,
# fastcgi-mono-server4 and nginx. `--no-build` skips the build. Prints the URL and the seeded logins.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
export RUN_DIR=${RUN_DIR:-$ROOT/run}
PORT=${PORT:-8080}
SMTP_PORT=${SMTP_PORT:-587}
FCGI_PORT=${FCGI_PORT:-9000}
[ "$1" = "--no-build" ] || dotnet build "$ROOT/Escolar.sln" -nologo -v q
"$ROOT/scripts/stop.sh" >/dev/null 2>&1 || true
mkdir -p "$RUN_DIR/mail/tmp" "$RUN_DIR/mail/new" "$RUN_DIR/mail/cur" "$RUN_DIR/nginx"
"$ROOT/scripts/db.sh" start
"$ROOT/scripts/db.sh" load
# SMTP stand-in: Debian's aiosmtpd writes every message into the Maildir run/mail.
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$SMTP_PORT -c aiosmtpd.handlers.Mailbox "$RUN_DIR/mail" > "$RUN_DIR/smtp.log" 2>&1 &
echo $! > "$RUN_DIR/smtp.pid"
MONO_ENV_OPTIONS= fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN_DIR/fastcgi.log" 2>&1 &
echo $! > "$RUN_DIR/fastcgi.pid"
cat > "$RUN_DIR/nginx.conf" <<CONF
worker_processes 1; daemon on; pid $RUN_DIR/nginx.pid; error_log $RUN_DIR/nginx.err;
events { worker_connections 256; }
http {
  access_log off; client_max_body_size 20m;
  client_body_temp_path $RUN_DIR/nginx/cb; fastcgi_temp_path $RUN_DIR/nginx/fc; proxy_temp_path $RUN_DIR/nginx/px;
  uwsgi_temp_path $RUN_DIR/nginx/uw; scgi_temp_path $RUN_DIR/nginx/sc;
  server {
    listen 127.0.0.1:$PORT; root $ROOT/web; charset utf-8;
    # Pages that the code reaches through another module's folder are served by this application.
    rewrite ^/(ControleAcesso|Configuracoes)(/.*)\$ \$2 last;
    location = / { return 302 /Default.aspx; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN_DIR/nginx.conf"
for i in $(seq 1 120); do
  curl -sf -o /dev/null "http://127.0.0.1:$PORT/Login/Login.aspx" && break
  sleep 1
done
curl -sf -o /dev/null "http://127.0.0.1:$PORT/Login/Login.aspx" || { echo "the site did not answer; see $RUN_DIR/fastcgi.log"; exit 1; }
cat <<MSG
Escolar is running at http://127.0.0.1:$PORT/Login/Login.aspx
Logins (password = login + "123"): escola (school user), admin (picks a school at login), novasenha (must change
the password), atualiza (must update the school's data), consulta (read-only), inativo (inactive).
Mail sent by the program lands in $RUN_DIR/mail/new. Stop everything with scripts/stop.sh.
MSG
