# Starts the service stand-in in the background for the start and test commands (sourced after setup.sh).
# Sets STUB_SERVER_PID; the caller stops it with: kill "$STUB_SERVER_PID".
_stubs_root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
export STUB_STATE_DIR="${STUB_STATE_DIR:-$_stubs_root/stubs/Services/state}"
mkdir -p "$STUB_STATE_DIR"
"$_stubs_root/stubs/Services/bin/Debug/net10.0/Stubs.Services" >> "$STUB_STATE_DIR/server.log" 2>&1 &
STUB_SERVER_PID=$!
for _ in $(seq 1 100); do
    (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null && break
    sleep 0.1
done
