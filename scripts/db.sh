#!/bin/bash
# Project MariaDB (Oracle mode) on 127.0.0.1:${DB_PORT:-13306} with its own data dir: db.sh start|load|stop
set -e
REPO="$(cd "$(dirname "$0")/.." && pwd)"
RUN_DIR="${RUN_DIR:-$REPO/run}"
DB_PORT="${DB_PORT:-13306}"
DIR="$RUN_DIR/mariadb"
SOCK="$DIR/mariadb.sock"
PIDF="$DIR/mariadb.pid"
DBS="escolar prodata norvorio"
sql() { mariadb --no-defaults --default-character-set=utf8mb4 -S "$SOCK" -u root "$@"; }
running() { [ -f "$PIDF" ] && kill -0 "$(cat "$PIDF")" 2>/dev/null; }

start() {
    if running; then return; fi
    mkdir -p "$DIR"
    if [ ! -d "$DIR/data/mysql" ]; then
        mariadb-install-db --no-defaults --datadir="$DIR/data" --user=root \
            --auth-root-authentication-method=normal --skip-test-db > "$DIR/install.log" 2>&1 \
            || { cat "$DIR/install.log"; exit 1; }
    fi
    mariadbd --no-defaults --user=root --datadir="$DIR/data" --socket="$SOCK" --pid-file="$PIDF" \
        --log-error="$DIR/mariadb.log" --bind-address=127.0.0.1 --port="$DB_PORT" --skip-name-resolve \
        --sql-mode=ORACLE,EMPTY_STRING_IS_NULL --character-set-server=utf8mb4 \
        --collation-server=utf8mb4_general_ci --log-bin-trust-function-creators=1 > /dev/null 2>&1 &
    for i in $(seq 60); do
        if mariadb-admin --no-defaults -S "$SOCK" -u root ping > /dev/null 2>&1; then break; fi
        if ! kill -0 $! 2>/dev/null; then tail -20 "$DIR/mariadb.log"; exit 1; fi
        sleep 0.5
    done
    sql -e "CREATE USER IF NOT EXISTS 'escolar'@'%' IDENTIFIED BY 'escolar';
        CREATE USER IF NOT EXISTS 'escolar'@'localhost' IDENTIFIED BY 'escolar';
        GRANT ALL PRIVILEGES ON *.* TO 'escolar'@'%'; GRANT ALL PRIVILEGES ON *.* TO 'escolar'@'localhost';"
    for d in $DBS; do sql -e "CREATE DATABASE IF NOT EXISTS $d CHARACTER SET utf8mb4"; done
    echo "MariaDB running on 127.0.0.1:$DB_PORT (data $DIR/data)"
}

load() {
    start
    for d in $DBS; do sql -e "DROP DATABASE IF EXISTS $d; CREATE DATABASE $d CHARACTER SET utf8mb4"; done
    for f in $(ls "$REPO"/db/*.sql 2>/dev/null | LC_ALL=C sort); do echo "loading $f"; sql escolar < "$f"; done
    for d in prodata norvorio; do
        if [ -f "$REPO/stubs/$d.sql" ]; then echo "loading stubs/$d.sql"; sql $d < "$REPO/stubs/$d.sql"; fi
    done
}

stop() {
    if ! running; then echo "MariaDB not running"; return; fi
    pid="$(cat "$PIDF")"
    kill "$pid"
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
    echo "MariaDB stopped"
}

case "$1" in
    start|load|stop) "$1" ;;
    *) echo "usage: $0 start|load|stop"; exit 2 ;;
esac
