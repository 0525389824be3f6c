#!/usr/bin/env bash
# Builds and runs the REST API on this machine (Debian, .NET SDK, Mono).
#   bash run.sh start   installs what is missing, loads the database, starts PostgreSQL, the Elasticsearch
#                       stand-in (stubs/elasticsearch) and the web host on http://localhost:8080; Ctrl-C stops them
#   bash run.sh test    the same, then runs the tests, prints "N passed, N failed" and stops what it started
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=${MELRADEX_RUN_DIR:-/tmp/melradex-run}
DB=postgresql://melradex:melradex@127.0.0.1:5432/melradex
PIDS=()

install_packages() {
    local need=()
    command -v mono >/dev/null || need+=(mono-complete)
    command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
    command -v nginx >/dev/null || need+=(nginx-light)
    command -v pg_ctlcluster >/dev/null || need+=(postgresql)
    command -v curl >/dev/null || need+=(curl)
    if [ ${#need[@]} -gt 0 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
    fi
}

start_database() {
    local cluster
    cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1" "$2}')
    pg_ctlcluster $cluster start 2>/dev/null || true
    until pg_isready -q -h 127.0.0.1; do sleep 1; done
    su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'melradex'\"" | grep -q 1 \
        || su postgres -c "psql -qc \"CREATE ROLE melradex LOGIN PASSWORD 'melradex'\""
    su postgres -c "dropdb --if-exists melradex && createdb -O melradex melradex"
    psql "$DB" -q -v ON_ERROR_STOP=1 -f "$ROOT/db/schema.sql" -f "$ROOT/db/seed.sql"
}

wait_for() {
    for _ in $(seq 1 120); do
        curl -s -o /dev/null "$@" && return 0
        sleep 1
    done
    echo "run.sh: no answer from $*" >&2
    return 1
}

start_services() {
    mkdir -p "$RUN"
    dotnet build "$ROOT/stubs/elasticsearch" -c Release -v q -nologo
    dotnet build "$ROOT/src" -v q -nologo
    dotnet "$ROOT/stubs/elasticsearch/bin/Release/net10.0/ElasticsearchStandIn.dll" http://127.0.0.1:9200/ >"$RUN/elasticsearch.log" 2>&1 &
    PIDS+=($!)
    fastcgi-mono-server4 --applications=/:"$ROOT/src" --socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
    PIDS+=($!)
    cat >"$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/client_body;
    fastcgi_temp_path $RUN/fastcgi_temp;
    proxy_temp_path $RUN/proxy_temp;
    uwsgi_temp_path $RUN/uwsgi_temp;
    scgi_temp_path $RUN/scgi_temp;
    server {
        listen 8080;
        root $ROOT/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SERVER_NAME \$host;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
    nginx -c "$RUN/nginx.conf" &
    PIDS+=($!)
    wait_for http://127.0.0.1:9200/
    wait_for -f http://localhost:8080/api/suggest?prefix=a
}

stop_services() {
    [ ${#PIDS[@]} -gt 0 ] && kill "${PIDS[@]}" 2>/dev/null || true
}

install_packages
trap stop_services EXIT
start_database
start_services
case "${1:-start}" in
    start)
        echo "Listening on http://localhost:8080 (Ctrl-C stops)"
        wait
        ;;
    test)
        set +e
        dotnet test "$ROOT/tests" -nologo 2>&1 | tee "$RUN/test.log"
        status=${PIPESTATUS[0]}
        passed=$(grep -oE 'Passed: +[0-9]+' "$RUN/test.log" | grep -oE '[0-9]+' | tail -1)
        failed=$(grep -oE 'Failed: +[0-9]+' "$RUN/test.log" | grep -oE '[0-9]+' | tail -1)
        echo "${passed:-0} passed, ${failed:-0} failed"
        exit $status
        ;;
esac
