#!/usr/bin/env bash
# Builds everything and runs the tests with the service stand-in running on a fresh state folder.
set -e
root="$(cd "$(dirname "$0")/.." && pwd)"
. "$root/stubs/setup.sh"
dotnet build "$root/JallaTra.sln" -nologo -v q -clp:ErrorsOnly
work="$(mktemp -d)"
export TMPDIR="$work" STUB_STATE_DIR="$work/state"
. "$root/stubs/services.sh"
trap 'kill "$STUB_SERVER_PID" 2>/dev/null; rm -rf "$work"' EXIT
dotnet test "$root/JallaTra.sln" --no-build
