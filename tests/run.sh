#!/bin/bash
# Builds the program and the tests, then runs the tests under mono on a virtual display.
set -e
cd "$(dirname "$0")/.."
dotnet build tests
runner="$(dotnet nuget locals global-packages --list | sed 's/^[^/]*//')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/DFV_History.Tests.dll
