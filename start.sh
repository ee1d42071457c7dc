#!/usr/bin/env bash
# Builds, starts the NE server stand-in (stubs/) on 127.0.0.1:PORT (default 8731) in the
# background, then the Server Map Manager; under Xvfb when there is no display.
# Extra arguments go to the stand-in, e.g. --unhealthy.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build RENMETO.slnx -nologo -v q
port=${PORT:-8731}
mono stubs/NEServerStandIn/bin/Debug/net48/NEServerStandIn.exe "$port" "$@" &
standin=$!
trap 'kill $standin' EXIT
cd ServerMapManagerApplication/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then
    mono ServerMapManagerApplication.exe
else
    xvfb-run -a mono ServerMapManagerApplication.exe
fi
