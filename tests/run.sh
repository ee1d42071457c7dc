#!/usr/bin/env bash
# Builds the three parts, the stand-ins and the tests, then runs the tests under mono and Xvfb,
# in a new empty working folder (the libraries keep files relative to it).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/RENMETO.slnx" -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*' | head -1)
cd "$(mktemp -d)"
xvfb-run -a mono "$runner" "$root/tests/bin/Debug/net48/RENMETO.Tests.dll" -parallel none -noshadow "$@"
