#!/usr/bin/env python3
"""Stand-in for the ECU's datalogging link (the device ConnectionSettings.cs polls), for runs on this machine.

It is a pretend engine on a Linux pty. Its own model sweeps the engine from full load to idle and back
every 20 s (rpm, load, throttle, speed, O2, ignition), warms the coolant up, and sets trouble code 3
(MAP sensor) whenever the load reaches the top of the sensor range; the code stays until cleared.
At the top of the sweep the load column index runs past the last column of a 24-column table.
VTEC engages (high cam) above VTEC_RPM; the map switch selects the secondary maps on the second half of
each sweep, from idle back up to full load.
The engine starts, at full load, with the first sample asked for.

Start:  python3 stubs/ecu_standin.py [LINK]
  LINK  the symlink made to the pty, default /dev/ttyUSB_ECU0 (Mono's SerialPort.GetPortNames() lists only
        /dev/ttyS*, /dev/ttyUSB* and /dev/ttyACM*; needs write access to /dev). Set the datalog port
        (settings, Datalogging tab; AppConfig string_1) to exactly this name.
It prints "ready LINK -> /dev/pts/N" once it listens, and removes LINK on Ctrl-C or SIGTERM.
The program must run with LD_PRELOAD=stubs/libptyshim.so (stubs/ptyshim.c), or Mono cannot open a pty.

Protocol (as ConnectionSettings.cs states it; hex; s = 8-bit sum of the reply bytes before it):
  44 'D'  -> rpm/50, ECT+40, IAT+40, TPS*255/100, MAP mbar*255/3000, O2 V*255/5, km/h, ignition deg*4
             (signed), battery V*10, load column index, cam and map set (bit 0 high cam, bit 1
             secondary maps), s                                                             one sample
  45 'E'  -> n, n trouble code numbers, s                                                    trouble codes
  43 'C'  -> 4F 'O'                                                                          clear codes
Any other byte is ignored. Nothing is sent unasked.
"""
import math
import os
import select
import signal
import sys
import time
import tty

VTEC_RPM = 5500


class Engine:
    def __init__(self):
        self.start = None
        self.codes = []

    def sample(self):
        if self.start is None:
            self.start = time.monotonic()
        t = time.monotonic() - self.start
        load = (1 + math.cos(2 * math.pi * t / 20)) / 2  # 1 at full load .. 0 at idle
        rpm = 900 + 6100 * load
        mbar = 350 + 2600 * load
        ect = min(90, 20 + 2 * t)
        o2 = 0.45 + 0.4 * math.sin(t * 7) if load < 0.8 else 0.9
        map_raw = round(mbar * 255 / 3000)
        if map_raw >= 250 and 3 not in self.codes:
            self.codes.append(3)
        data = [round(rpm / 50), round(ect + 40), 30 + 40, round(load * 255), map_raw, round(o2 * 255 / 5),
                round(rpm / 60), round((10 + 20 * load) * 4), 138, map_raw * 26 // 256,
                (rpm > VTEC_RPM) | (t % 20 >= 10) << 1]
        return bytes(data)

    def answer(self, c):
        if c == 0x44:
            data = self.sample()
        elif c == 0x45:
            data = bytes([len(self.codes)] + self.codes)
        elif c == 0x43:
            self.codes = []
            return b"O"
        else:
            return b""
        return data + bytes([sum(data) & 0xFF])


def main():
    link = sys.argv[1] if len(sys.argv) > 1 else "/dev/ttyUSB_ECU0"
    if os.path.lexists(link) and not os.path.islink(link):
        sys.exit(link + " exists and is not a symlink")
    master, slave = os.openpty()
    tty.setraw(slave)  # the slave stays open here too, so the pty lives while the program reopens it
    pts = os.ttyname(slave)
    if os.path.islink(link):
        os.unlink(link)
    os.symlink(pts, link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("ready %s -> %s" % (link, pts), flush=True)
    engine = Engine()
    try:
        while True:
            if select.select([master], [], [], 1.0)[0]:
                for c in os.read(master, 4096):
                    reply = engine.answer(c)
                    if reply:
                        os.write(master, reply)
                    else:
                        print("ignored byte %02X" % c, file=sys.stderr, flush=True)
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(link) and os.readlink(link) == pts:
            os.unlink(link)


if __name__ == "__main__":
    main()
