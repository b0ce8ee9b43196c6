# Starts and stops what the program needs (sourced by start.sh and test.sh).
start_services() {
    mkdir -p "$RUN_DIR"
    start_database
    start_site
}

stop_services() {
    stop_site
    stop_database
}

# MariaDB with its own datadir and socket under RUN_DIR (no network), then the SQL Server
# stand-in (stubs/SqlServer) on 127.0.0.1:$TDS_PORT, which loads the schema into a fresh database.
start_database() {
    stop_database
    if [ ! -d "$RUN_DIR/mariadb/mysql" ]; then
        mariadb-install-db --no-defaults --user=root --datadir="$RUN_DIR/mariadb" \
            --auth-root-authentication-method=normal --skip-test-db >"$RUN_DIR/mariadb-install.log" 2>&1
    fi
    mariadbd --no-defaults --user=root --datadir="$RUN_DIR/mariadb" --socket="$DB_SOCKET" \
        --skip-networking --lower-case-table-names=1 --pid-file="$RUN_DIR/mariadb.pid" \
        --log-error="$RUN_DIR/mariadb.log" >>"$RUN_DIR/mariadb.log" 2>&1 &
    for i in $(seq 60); do
        mariadb-admin --no-defaults --socket="$DB_SOCKET" -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
    dotnet "$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" >"$RUN_DIR/sqlserver.log" 2>&1 &
    echo $! >"$RUN_DIR/sqlserver.pid"
    for i in $(seq 60); do
        (echo >/dev/tcp/127.0.0.1/$TDS_PORT) 2>/dev/null && return 0
        kill -0 "$(cat "$RUN_DIR/sqlserver.pid")" 2>/dev/null || break
        sleep 0.5
    done
    echo "SQL Server stand-in did not start; see $RUN_DIR/sqlserver.log" >&2
    cat "$RUN_DIR/sqlserver.log" >&2
    return 1
}

stop_database() {
    stop_pid "$RUN_DIR/sqlserver.pid"
    stop_pid "$RUN_DIR/mariadb.pid"
}

# Ends the process whose id the file holds, waits until it is gone, removes the file.
stop_pid() {
    [ -f "$1" ] || return 0
    pid=$(cat "$1")
    if kill "$pid" 2>/dev/null; then
        for i in $(seq 60); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
    fi
    rm -f "$1"
}

# The site: fastcgi-mono-server4 runs the web root, nginx on 127.0.0.1:$WEB_PORT passes every
# request to it (config, temp files, logs and pids under RUN_DIR). Returns when the site answers.
start_site() {
    stop_site
    mkdir -p "$RUN_DIR/nginx"
    cat >"$RUN_DIR/nginx/nginx.conf" <<EOF
pid $RUN_DIR/nginx/nginx.pid;
error_log $RUN_DIR/nginx/error.log;
events {}
http {
    access_log $RUN_DIR/nginx/access.log;
    client_body_temp_path $RUN_DIR/nginx/body;
    proxy_temp_path $RUN_DIR/nginx/proxy;
    fastcgi_temp_path $RUN_DIR/nginx/fastcgi;
    uwsgi_temp_path $RUN_DIR/nginx/uwsgi;
    scgi_temp_path $RUN_DIR/nginx/scgi;
    server {
        listen 127.0.0.1:$WEB_PORT;
        root $ROOT/Caltalor.Web/src;
        # request bodies up to ASP.NET's own default limit (maxRequestLength 4096 KB)
        client_max_body_size 4m;
        # the site root serves the blog's home page, as a default document
        location = / {
            rewrite ^ /Home.aspx last;
        }
        location / {
            fastcgi_split_path_info ^(.+?\.aspx)(/.*)\$;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO \$fastcgi_path_info;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
EOF
    HOME=$RUN_DIR fastcgi-mono-server4 /applications=/:"$ROOT/Caltalor.Web/src" \
        /socket=tcp:127.0.0.1:$FCGI_PORT >"$RUN_DIR/fastcgi.log" 2>&1 &
    echo $! >"$RUN_DIR/fastcgi.pid"
    nginx -e "$RUN_DIR/nginx/error.log" -p "$RUN_DIR/nginx" -c "$RUN_DIR/nginx/nginx.conf"
    for i in $(seq 240); do
        [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$WEB_PORT/Admin/Login.aspx")" = 200 ] && return 0
        sleep 0.5
    done
    echo "The site did not start; see $RUN_DIR/fastcgi.log and $RUN_DIR/nginx/error.log" >&2
    return 1
}

stop_site() {
    stop_pid "$RUN_DIR/nginx/nginx.pid"
    stop_pid "$RUN_DIR/fastcgi.pid"
}
