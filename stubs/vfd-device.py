#!/usr/bin/env python3
# Stand-in for the display module, not the device itself: it answers the serial protocol one line
# at a time (requests on stdin, replies on stdout), keeps its state in memory and logs each request
# to stderr.
import sys

DEFAULTS = ["0"] * 60
values = list(DEFAULTS)
io = [0] * 5
image = bytes(1280)


def indices(text, count):
    parts = text.split(",")
    return len(parts) == count and all(p.isdigit() for p in parts)


def answer(line):
    global values, io, image
    request, rest = line[:1], line[1:]
    if request == "?":
        return "VFD stand-in"
    if request in ("G", "F") and rest == "":
        if request == "F":
            values = list(DEFAULTS)
        return request + ",".join(values)
    if request == "S":
        new = rest.split(",")
        if len(new) != 60:
            return "ERR %d values, 60 expected" % len(new)
        values = new
        return "OK"
    if request == "C":
        return "OK" if indices(rest, 1) else "ERR bad command index"
    if request == "O":
        if not indices(rest, 5):
            return "ERR five IO indices expected"
        io = [int(p) for p in rest.split(",")]
        return "OK"
    if request == "I":
        if len(rest) != 2560:
            return "ERR %d hex digits, 2560 expected" % len(rest)
        try:
            image = bytes.fromhex(rest)
        except ValueError:
            return "ERR not hex"
        return "OK"
    return "ERR unknown request"


for line in iter(sys.stdin.readline, ""):
    line = line.rstrip("\r\n")
    reply = answer(line)
    sys.stderr.write("%s -> %s\n" % (line, reply))
    sys.stderr.flush()
    sys.stdout.write(reply + "\n")
    sys.stdout.flush()
