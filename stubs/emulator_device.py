#!/usr/bin/env python3
"""Stand-in for the ROM emulator (the device EmulatorController.cs talks to), for runs on this machine.

It is a pretend device on a Linux pty. It holds a 32768-byte image and an 8-byte serial and answers
the commands of galroVex/src/EmulatorController.cs (../shared/notes/emulator-protocol.md §3, §7.1):
writes are stored, reads return the stored bytes, and the sums are those the program checks.

Start:  python3 stubs/emulator_device.py LINK [IMAGE] [--mode MODE]
  LINK   the symlink made to the pty, e.g. /dev/ttyUSB_EMU0. Mono's SerialPort.GetPortNames() lists only
         /dev/ttyS*, /dev/ttyUSB* and /dev/ttyACM*, and the program drops a port it does not list, so use
         such a name (needs write access to /dev) and set the emulator port (string_2) to exactly it.
  IMAGE  optional 32768-byte .bin loaded at start (otherwise 32768 x FF). Kept in memory only.
  MODE   the emulator type chosen in the settings: CobraRTP (default), Demon, Ostrich_1_2, galroVex_ISR,
         const_2 or DemonOLD. It sets the answer to VV; galroVex_ISR answers only 10, 82 and the N commands.
It prints "ready LINK -> /dev/pts/N" once it listens, and removes LINK on Ctrl-C or SIGTERM.
The program must run with LD_PRELOAD=stubs/libptyshim.so (stubs/ptyshim.c), or Mono cannot open a pty.

Protocol (hex; 4F 'O' acknowledges; s = sum8, the 8-bit sum of every byte before it):
  10                     -> CD                              probe (galroVex_ISR)
  82 hi lo               -> image[hi lo .. +255], sum8 of those 256 bytes (galroVex_ISR)
  56 56        VV        -> 3 id bytes: CobraRTP and Ostrich_1_2 14 04 4F (firmware 20.04),
                            Demon 01 02 44, const_2 01 00 31, DemonOLD 0B 01 44
  42 x y s     B         -> BRR 00 (bank right), BER 01, BES 01; any other B (BS0, BR0, BS1, BE1) 4F
  53 x y       S         -> 4F (Ostrich_1_2 baud fallback)
  4E 53 A1     NS        -> serial[8], sum8(serial)
  4E 01|00|6E d[8] s     -> 4F (N1 vendor, N0 reset, Nn: d becomes the serial)
  5A 52 10 e[4] s   ZR   -> e decrypts to n0 n1 00 hi: the 4096 image bytes at hi*256-8000h, encrypted
                            with the chain seeded by e[3] (the last request byte), then their sum8
  5A 57 10 e[4100] s ZW  -> 4F; e decrypts to n0 n1 00 hi data[4096], stored at hi*256-8000h
  57 L e[n+4] s     W    -> 4F; n = L, or 256 when L = 0; e decrypts to n0 n1 hi lo data[n], stored at
                            hi*256+lo-8000h
An 11-byte N, ZR, ZW or W with a wrong sum, or an address outside the image, gets 63 (ZR: no answer).
A new command drops what is still unsent of the last answer; a part-command idle for 1 s is dropped.
The cipher is EmulatorController.Encrypt/Decrypt with the key as that file holds it (ostrichKey and
demonKey: eight zero bytes); no hidden value is decoded or needed, and no handshake depends on one.
"""
import argparse
import os
import select
import signal
import sys
import time
import tty

KEY = bytes(8)  # ostrichKey / demonKey as EmulatorController.cs holds them
SEED = (90 + sum(KEY)) & 0xFF
IDENT = {"CobraRTP": b"\x14\x04O", "Ostrich_1_2": b"\x14\x04O", "Demon": b"\x01\x02D",
         "const_2": b"\x01\x001", "DemonOLD": b"\x0b\x01D", "galroVex_ISR": None}
NAK = b"\x63"


def sum8(data):
    return sum(data) & 0xFF


def encrypt(data, chain):
    out = bytearray()
    for p in data:
        x = p ^ chain
        for j in range(8):
            x = (x + KEY[j]) & 0xFF if j % 2 == 0 else x ^ KEY[j]
        out.append(x)
        chain = x
    return bytes(out)


def decrypt(data, chain):
    out = bytearray()
    for c in data:
        x = c
        for j in range(7, -1, -1):
            x = (x - KEY[j]) & 0xFF if j % 2 == 0 else x ^ KEY[j]
        out.append(x ^ chain)
        chain = c
    return bytes(out)


class Device:
    def __init__(self, mode, image):
        self.mode = mode
        self.mem = bytearray(image)
        self.serial = b"GVX\x00\x00\x01\x02\x03"
        self.cmds = {0x10, 0x82, 0x4E} if mode == "galroVex_ISR" else {0x56, 0x42, 0x53, 0x4E, 0x5A, 0x57}

    def length(self, p):
        """Length of the command at the start of p, None if more bytes are needed, 0 if p[0] is no command."""
        c = p[0]
        if c not in self.cmds:
            return 0
        fixed = {0x10: 1, 0x82: 3, 0x56: 2, 0x42: 4, 0x53: 3}
        if c in fixed:
            return fixed[c]
        if len(p) < 2:
            return None
        if c == 0x4E:
            return {0x53: 3, 0x01: 11, 0x00: 11, 0x6E: 11}.get(p[1], 0)
        if c == 0x5A:
            return {0x52: 8, 0x57: 4104}.get(p[1], 0)
        return (p[1] or 256) + 7

    def answer(self, p):
        c = p[0]
        if c == 0x10:
            return b"\xcd", "PROBE"
        if c == 0x82:
            a = p[1] << 8 | p[2]
            if a + 256 > len(self.mem):
                return b"", "ISR-RD %04X out of range" % a
            d = bytes(self.mem[a:a + 256])
            return d + bytes([sum8(d)]), "ISR-RD %04X" % a
        if c == 0x56:
            return IDENT[self.mode], "VV"
        if c == 0x42:
            return {b"RR": b"\x00", b"ER": b"\x01", b"ES": b"\x01"}.get(bytes(p[1:3]), b"O"), "B" + p[1:3].hex()
        if c == 0x53:
            return b"O", "S"
        if c == 0x4E and p[1] == 0x53:
            return self.serial + bytes([sum8(self.serial)]), "NS"
        name = {0x4E: "N%02X" % p[1], 0x5A: "Z" + chr(p[1]), 0x57: "W"}[c]
        if sum8(p[:-1]) != p[-1]:
            return (b"" if name == "ZR" else NAK), name + " bad sum %02X, want %02X" % (p[-1], sum8(p[:-1]))
        if c == 0x4E:
            if p[1] == 0x6E:
                self.serial = bytes(p[2:10])
            return b"O", name
        if c == 0x5A:
            q = decrypt(p[3:-1], SEED)
            off = (q[3] << 8) - 0x8000
            if off < 0 or off + 4096 > len(self.mem):
                return (b"" if name == "ZR" else NAK), name + " %04X out of range" % (off & 0xFFFF)
            if name == "ZR":
                block = encrypt(self.mem[off:off + 4096], p[6])
                return block + bytes([sum8(block)]), "ZR %04X" % off
            self.mem[off:off + 4096] = q[4:]
            return b"O", "ZW %04X" % off
        n = p[1] or 256
        q = decrypt(p[2:-1], SEED)
        off = (q[2] << 8 | q[3]) - 0x8000
        if off < 0 or off + n > len(self.mem):
            return NAK, "W %04X+%d out of range" % (off & 0xFFFF, n)
        self.mem[off:off + n] = q[4:]
        return b"O", "W %04X+%d" % (off, n)


def serve(master, dev):
    buf, out, last = bytearray(), bytearray(), time.monotonic()
    while True:
        readable, writable, _ = select.select([master], [master] if out else [], [], 0.2)
        now = time.monotonic()
        if readable:
            buf += os.read(master, 65536)
            last = now
            while buf:
                n = dev.length(buf)
                if n is None or len(buf) < (n or 1):
                    break
                if n == 0:
                    print("dropped stray byte %02X" % buf[0], file=sys.stderr, flush=True)
                    del buf[0]
                    continue
                reply, what = dev.answer(bytes(buf[:n]))
                del buf[:n]
                out[:] = reply
                print(what, file=sys.stderr, flush=True)
        elif buf and now - last > 1.0:
            print("dropped %d bytes of an unfinished command" % len(buf), file=sys.stderr, flush=True)
            buf.clear()
        if writable and out:
            try:
                del out[:os.write(master, out)]
            except BlockingIOError:
                pass


def main():
    ap = argparse.ArgumentParser(description="ROM emulator stand-in on a pty (see the top of this file).")
    ap.add_argument("link")
    ap.add_argument("image", nargs="?")
    ap.add_argument("--mode", default="CobraRTP", choices=sorted(IDENT))
    args = ap.parse_args()
    image = b"\xff" * 32768
    if args.image:
        with open(args.image, "rb") as f:
            image = f.read()
        if len(image) != 32768:
            sys.exit("%s: %d bytes, want 32768" % (args.image, len(image)))
    if not any(args.link.startswith(p) for p in ("/dev/ttyS", "/dev/ttyUSB", "/dev/ttyACM")):
        print("warning: Mono's GetPortNames() will not list " + args.link, file=sys.stderr)
    if os.path.lexists(args.link) and not os.path.islink(args.link):
        sys.exit(args.link + " exists and is not a symlink")
    master, slave = os.openpty()
    tty.setraw(slave)  # the slave stays open here too, so the pty lives while the program reopens it
    os.set_blocking(master, False)
    pts = os.ttyname(slave)
    if os.path.islink(args.link):
        os.unlink(args.link)
    os.symlink(pts, args.link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("ready %s -> %s (%s)" % (args.link, pts, args.mode), flush=True)
    try:
        serve(master, Device(args.mode, image))
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(args.link) and os.readlink(args.link) == pts:
            os.unlink(args.link)


if __name__ == "__main__":
    main()
