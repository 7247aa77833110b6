#!/usr/bin/env python3
"""Stand-in for the chip burner (the EPROM programmer DatalogController.cs talks to), for runs on this machine.

It is a pretend programmer on a Linux pty holding one 32768-byte chip image. It answers the two commands of
galroVex/src/DatalogController.cs: a written block is stored, a read block returns the stored bytes.

Start:  python3 stubs/burner_standin.py LINK [IMAGE] [--save FILE]
  LINK   the symlink made to the pty, e.g. /dev/ttyUSB_BURN0. Mono's SerialPort.GetPortNames() lists only
         /dev/ttyS*, /dev/ttyUSB* and /dev/ttyACM*, so use such a name (needs write access to /dev) and set
         the burner port (AppConfig.BurnerPort) to exactly it.
  IMAGE  optional 32768-byte .bin: the chip at start (otherwise 32768 x FF, a blank chip).
  FILE   where the chip image is written when the stand-in stops.
It prints "ready LINK -> /dev/pts/N" once it listens, logs each command to stderr, and removes LINK on
Ctrl-C or SIGTERM. The program must run with LD_PRELOAD=stubs/libptyshim.so, or Mono cannot open a pty.

Protocol (hex; n = block number 00..7F, the block is chip[n*256 .. n*256+255]; s = sum8, the 8-bit sum of d):
  52 n              R  -> d[256] s        read a block
  57 n d[256] s     W  -> 4F              write a block; 45 if s is wrong or n is past the chip
A part-command idle for 1 s is dropped; a byte that starts no command is dropped.
"""
import argparse
import os
import select
import signal
import sys
import time
import tty

SIZE = 32768


def sum8(data):
    return sum(data) & 0xFF


def answer(chip, p):
    """The reply to one complete command p, and a log line."""
    n = p[1]
    if n >= SIZE // 256:
        return b"E", "%s %02X out of range" % (chr(p[0]), n)
    if p[0] == 0x52:
        d = bytes(chip[n * 256:n * 256 + 256])
        return d + bytes([sum8(d)]), "R %02X" % n
    if sum8(p[2:258]) != p[258]:
        return b"E", "W %02X bad sum %02X, want %02X" % (n, p[258], sum8(p[2:258]))
    chip[n * 256:n * 256 + 256] = p[2:258]
    return b"O", "W %02X" % n


def serve(master, chip):
    buf, last = bytearray(), time.monotonic()
    while True:
        readable, _, _ = select.select([master], [], [], 0.2)
        now = time.monotonic()
        if readable:
            buf += os.read(master, 65536)
            last = now
            while buf:
                if buf[0] not in (0x52, 0x57):
                    print("dropped stray byte %02X" % buf[0], file=sys.stderr, flush=True)
                    del buf[0]
                    continue
                n = 2 if buf[0] == 0x52 else 259
                if len(buf) < n:
                    break
                reply, what = answer(chip, bytes(buf[:n]))
                del buf[:n]
                os.write(master, reply)
                print(what, file=sys.stderr, flush=True)
        elif buf and now - last > 1.0:
            print("dropped %d bytes of an unfinished command" % len(buf), file=sys.stderr, flush=True)
            buf.clear()


def main():
    ap = argparse.ArgumentParser(description="Chip burner stand-in on a pty (see the top of this file).")
    ap.add_argument("link")
    ap.add_argument("image", nargs="?")
    ap.add_argument("--save")
    args = ap.parse_args()
    chip = bytearray(b"\xff" * SIZE)
    if args.image:
        with open(args.image, "rb") as f:
            chip[:] = f.read()
        if len(chip) != SIZE:
            sys.exit("%s: %d bytes, want %d" % (args.image, len(chip), SIZE))
    if os.path.lexists(args.link) and not os.path.islink(args.link):
        sys.exit(args.link + " exists and is not a symlink")
    master, slave = os.openpty()
    tty.setraw(slave)  # the slave stays open here too, so the pty lives while the program reopens it
    pts = os.ttyname(slave)
    if os.path.islink(args.link):
        os.unlink(args.link)
    os.symlink(pts, args.link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("ready %s -> %s" % (args.link, pts), flush=True)
    try:
        serve(master, chip)
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(args.link) and os.readlink(args.link) == pts:
            os.unlink(args.link)
        if args.save:
            with open(args.save, "wb") as f:
                f.write(chip)


if __name__ == "__main__":
    main()
