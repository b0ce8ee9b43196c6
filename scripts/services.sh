# Starts and stops what the program needs (sourced by start.sh and test.sh).
start_services() {
    mkdir -p "$RUN_DIR"
}

stop_services() {
    :
}
