#!/usr/bin/env bash
# Starts the stand-in display module (stubs/vfd-device.py) on /dev/ttyUSB9, once, in the background,
# after building the pty shim (stubs/ptyfix.so) when it is missing. Its log is stubs/device.log.
cd "$(dirname "$0")/.."
[ -f stubs/ptyfix.so ] || gcc -shared -fPIC -o stubs/ptyfix.so stubs/ptyfix.c -ldl || exit 1
if ! pgrep -f "link=/dev/ttyUSB9" >/dev/null; then
    setsid socat pty,raw,echo=0,link=/dev/ttyUSB9,ignoreeof EXEC:"python3 stubs/vfd-device.py",pty,raw,echo=0 2>>stubs/device.log </dev/null &
fi
for i in $(seq 50); do [ -e /dev/ttyUSB9 ] && exit 0; sleep 0.1; done
echo "stand-in did not start, see stubs/device.log" >&2
exit 1
