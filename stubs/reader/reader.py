#!/usr/bin/env python3
# Stands in for the PAC-PU card reader: answers FrameNX frames on a pseudo-terminal and keeps
# simulated MIFARE cards while it runs. Started by start.sh; usage: reader.py CONTROL_FIFO
# (prints the pty's slave path). Control lines on the FIFO: "insert <UID hex> [type hex]", "remove".
import errno
import os
import select
import sys
import termios
import time
import tty

FIRMWARE = b"PAC-PU-V1.00"
SUCCESS, NOT_ALLOWED, ERROR = 0xFF, 0x09, 0x01
TRAILER = bytes([0xFF] * 6 + [0xFF, 0x07, 0x80, 0x69] + [0xFF] * 6)

cards = {}          # UID bytes -> {"type": int, "blocks": [[bytearray(16) x 4] per sector]}
field = None        # UID of the card in the field
selected = None     # card selected since the last select / antenna on
logged = None       # sector logged in to
key = None          # loaded dynamic key
autoreader = bytes([0x02, 20, 0x01, 0x04, 0x01])


def control(line):
    global field, selected, logged
    words = line.split()
    if words and words[0] == "insert" and len(words) in (2, 3):
        uid = bytes.fromhex(words[1])
        if uid not in cards:
            ctype = int(words[2], 16) if len(words) == 3 else 0x50
            sectors = 40 if ctype == 0x70 else 16
            cards[uid] = {"type": ctype, "blocks": [[bytearray(16), bytearray(16), bytearray(16),
                                                      bytearray(TRAILER)] for _ in range(sectors)]}
        field = uid
    elif words == ["remove"]:
        field = None
    else:
        raise ValueError("unknown control line: " + line)
    selected = logged = None


def command(cmd, data):
    global selected, logged, key, autoreader
    card = cards.get(selected)
    if cmd == 0xFE:
        return SUCCESS, FIRMWARE
    if cmd == 0x10 and len(data) == 1:
        if data[0] == 0:
            selected = logged = None
        return SUCCESS, b""
    if cmd == 0x40:
        selected = logged = None
        return SUCCESS, b""
    if cmd == 0x12:
        selected, logged = field, None
        if field is None:
            return ERROR, b"\x01"
        return SUCCESS, bytes([0x00, cards[field]["type"]]) + field
    if cmd == 0x14 and len(data) == 6:
        key = bytes(data)
        return SUCCESS, b""
    if cmd == 0x18 and len(data) == 2 and data[1] == 0xAA:
        logged = None
        if card is None or card["type"] == 0xDF or data[0] >= len(card["blocks"]):
            return NOT_ALLOWED, b""
        if card["blocks"][data[0]][3][:6] != key:
            return NOT_ALLOWED, b""
        logged = data[0]
        return SUCCESS, b""
    if cmd in (0x1C, 0x1E) and len(data) == (17 if cmd == 0x1C else 1) and data[0] < 4:
        if card is None or logged is None:
            return NOT_ALLOWED, b""
        block = card["blocks"][logged][data[0]]
        if cmd == 0x1E:
            return SUCCESS, bytes(block)
        block[:] = data[1:]
        return SUCCESS, b""
    if cmd == 0x5A:
        return SUCCESS, autoreader
    if cmd == 0x58 and len(data) >= 5:
        autoreader = bytes(data)
        return SUCCESS, b""
    if cmd == 0x70 and len(data) == 2:
        return SUCCESS, b""
    if cmd == 0x3A and card is not None and card["type"] == 0xDF and (
            len(data) == 19 and data[:2] == b"\xa8\x90" or data == b"\xaa"):
        if data == b"\xaa":
            card["type"] = 0x50
            selected = None
        return SUCCESS, b""
    return ERROR, b""


def answer(addr, cmd, status, data):
    frame = bytearray([0xFF, 6 + len(data), addr, cmd | 0x01, status]) + data
    chk = 0
    for b in frame:
        chk ^= b
    return bytes(frame + bytes([chk]))


def main():
    master, slave = os.openpty()
    tty.setraw(slave)
    path = os.ttyname(slave)
    print(path, flush=True)
    os.close(slave)
    attached = False
    ctl = os.open(sys.argv[1], os.O_RDWR | os.O_NONBLOCK)
    ctlbuf, buf = b"", bytearray()
    while True:
        ready = select.select([master, ctl], [], [])[0]
        if ctl in ready:
            ctlbuf += os.read(ctl, 4096)
            *lines, ctlbuf = ctlbuf.split(b"\n")
            for line in filter(bytes.strip, lines):
                try:
                    control(line.decode())
                except ValueError as exc:
                    print("reader:", exc, file=sys.stderr)
            continue  # control lines go first; the pty is read on the next turn
        try:
            buf += os.read(master, 4096)
            attached = True
        except OSError as exc:
            if exc.errno != errno.EIO:
                raise
            if attached:  # the port was closed: drop what it left unread, as a real port does
                fd = os.open(path, os.O_RDWR | os.O_NOCTTY)
                termios.tcflush(fd, termios.TCIFLUSH)
                os.close(fd)
                attached = False
            buf.clear()
            time.sleep(0.01)
            continue
        while buf:
            if buf[0] != 0xFF:
                del buf[0]
                continue
            if len(buf) < 2 or len(buf) < buf[1]:
                break
            n = buf[1]
            chk = 0
            for b in buf[:n - 1]:
                chk ^= b
            if n < 5 or chk != buf[n - 1] or buf[3] & 0x01:
                del buf[0]
                continue
            status, data = command(buf[3], bytes(buf[4:n - 1]))
            os.write(master, answer(buf[2], buf[3], status, data))
            del buf[:n]


if __name__ == "__main__":
    main()
