#!/usr/bin/env bash
# Starts the project's private MariaDB server (run as root); creates and loads the database when
# its data folder is new. Idempotent. "start.sh --reset" also reloads seed.sql.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
DIR="${UNSETPACKAGE_DB_DIR:-/tmp/unsetpackage-db}"
DATA="$DIR/data"
SOCK="$DIR/mariadb.sock"
PID="$DIR/mariadb.pid"
LOG="$DIR/mariadb.log"
PORT=3407
DB=unsetpackage

ping_db() { mariadb-admin --no-defaults --socket="$SOCK" -uroot ping >/dev/null 2>&1; }
sql() { mariadb --no-defaults --socket="$SOCK" -uroot --default-character-set=utf8mb4 "$@"; }

mkdir -p "$DIR"
if ! ping_db; then
    if [ ! -d "$DATA/mysql" ]; then
        rm -f "$DIR/.loaded"
        mkdir -p "$DATA"
        mariadb-install-db --no-defaults --datadir="$DATA" --user=root \
            --auth-root-authentication-method=socket --skip-test-db >>"$LOG" 2>&1
    fi
    if [ ! -f "$PID" ] || [ "$(cat "/proc/$(cat "$PID")/comm" 2>/dev/null)" != mariadbd ]; then
        rm -f "$SOCK" "$PID"
        setsid nohup mariadbd --no-defaults --datadir="$DATA" --user=root \
            --bind-address=127.0.0.1 --port="$PORT" --socket="$SOCK" --pid-file="$PID" \
            --log-error="$LOG" --skip-name-resolve \
            --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
            </dev/null >>"$LOG" 2>&1 &
    fi
    for _ in $(seq 1 120); do
        ping_db && break
        sleep 0.5
    done
    if ! ping_db; then
        echo "MariaDB did not answer within 60 s; see $LOG" >&2
        exit 1
    fi
fi

if [ ! -f "$DIR/.loaded" ]; then
    sql <<SQL
CREATE DATABASE IF NOT EXISTS $DB CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'eip'@'localhost' IDENTIFIED BY 'eip';
CREATE USER IF NOT EXISTS 'eip'@'127.0.0.1' IDENTIFIED BY 'eip';
CREATE USER IF NOT EXISTS 'eip'@'%' IDENTIFIED BY 'eip';
GRANT ALL PRIVILEGES ON $DB.* TO 'eip'@'localhost';
GRANT ALL PRIVILEGES ON $DB.* TO 'eip'@'127.0.0.1';
GRANT ALL PRIVILEGES ON $DB.* TO 'eip'@'%';
FLUSH PRIVILEGES;
SQL
    sql "$DB" <"$HERE/schema.sql"
    sql "$DB" <"$HERE/seed.sql"
    touch "$DIR/.loaded"
elif [ "${1:-}" = "--reset" ]; then
    sql "$DB" <"$HERE/seed.sql"
fi

echo "unsetpackage database ready on 127.0.0.1:$PORT (data $DIR)"
