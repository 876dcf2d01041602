#!/usr/bin/env bash
# Stops what scripts/start.sh started.
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN_DIR=${RUN_DIR:-$ROOT/run}
[ -f "$RUN_DIR/nginx.pid" ] && nginx -c "$RUN_DIR/nginx.conf" -s stop 2>/dev/null
for p in fastcgi smtp; do
  [ -f "$RUN_DIR/$p.pid" ] && kill "$(cat "$RUN_DIR/$p.pid")" 2>/dev/null && rm -f "$RUN_DIR/$p.pid"
done
pkill -f "fastcgi-mono-server4 /applications=/:$ROOT/web" 2>/dev/null
"$ROOT/scripts/db.sh" stop
true
