#!/bin/bash
# bash start.sh CSV: plays the device on CSV at /tmp/ttyDFV and starts the program.
set -e
cd "$(dirname "$0")"
dotnet build src
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
python3 stubs/dfv-device.py /tmp/ttyDFV "$1" &
trap "kill $!" EXIT
xvfb=
[ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
LD_PRELOAD=$PWD/stubs/ptyshim.so $xvfb mono src/bin/Debug/net48/DFV_History.exe
