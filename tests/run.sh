#!/usr/bin/env bash
# Builds the three parts, the stand-ins and the tests, then runs the tests under mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build RENMETO.slnx -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*' | head -1)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/RENMETO.Tests.dll -parallel none "$@"
