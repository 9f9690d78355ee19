#!/usr/bin/env bash
# Starts an app on the device stand-in (commands on standard input) with the service stand-in running;
# the server stops when the device quits. Usage: bash stubs/start.sh [003_JallaTraAndroid|002_VelriDor]
set -e
root="$(cd "$(dirname "$0")/.." && pwd)"
app="${1:-003_JallaTraAndroid}"
. "$root/stubs/setup.sh"
dotnet build "$root/JallaTra.sln" -nologo -v q -clp:ErrorsOnly >&2
. "$root/stubs/services.sh"
trap 'kill "$STUB_SERVER_PID" 2>/dev/null' EXIT
dll="$root/$app/bin/Debug/net10.0/$(basename "$root/$app"/*.csproj .csproj).dll"
dotnet "$root/stubs/Device/bin/Debug/net10.0/Device.dll" "$dll"
