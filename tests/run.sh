#!/bin/bash
set -e
cd "$(dirname "$0")/.."
dotnet build tests
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
runner="$(dotnet nuget locals global-packages --list | sed 's/^[^/]*//')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a env LD_PRELOAD=$PWD/stubs/ptyshim.so mono "$runner" tests/bin/Debug/net48/DFV_History.Tests.dll
