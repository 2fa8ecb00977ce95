#!/usr/bin/env python3
"""Stand-in for the DFV device, on a pseudo-terminal linked at LINK: dfv-device.py LINK CSV.
On the request frame of ComPort.Test1 it sends CSV's lines; 0x1B stops it. Ctrl-C ends it."""
import os
import pty
import select
import sys
import time
import tty

REQUEST = bytes([0x41, 0x42, 0x43, 0x81, 0xFD, 0x0D, 0x02, 0x01, 0x00, 0x01, 0x0A, 0x0C])
link, csv = sys.argv[1], sys.argv[2]
master, slave = pty.openpty()
tty.setraw(slave)
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
print("device at", link, "waiting for a request", flush=True)
received = b""
try:
    while True:
        received = (received + os.read(master, 64))[-len(REQUEST):]
        if received != REQUEST:
            continue
        received = b""
        with open(csv, "rb") as f:
            lines = f.read().splitlines()
        print("request: sending", len(lines), "lines of", csv, flush=True)
        for count, line in enumerate(lines, 1):
            os.write(master, line + b"\r\n")
            time.sleep(0.1)
            if select.select([master], [], [], 0)[0] and b"\x1b" in os.read(master, 64):
                print("stop: sent", count, "lines", flush=True)
                break
        else:
            print("sent all lines", flush=True)
        print("waiting for a request", flush=True)
except KeyboardInterrupt:
    os.remove(link)
