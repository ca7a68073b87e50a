#!/bin/bash
# Stands in for the PAC-PU card reader: starts the reader stand-in (reader.py) on a pseudo-terminal,
# links it as $READER_DIR/COM$READER_PORT and /dev/ttyUSB$READER_PORT, runs the given command (a shell
# when none is given) with the ioctl library preloaded, then stops the reader and removes the links.
# Usage: stubs/reader/start.sh [command...]; put cards in the field with
#   echo "insert 04A1B2C3 [50|70|DF]" > "$READER_CONTROL"   or   echo remove > "$READER_CONTROL"
here=$(cd "$(dirname "$0")" && pwd)
export READER_PORT=${READER_PORT:-7}
export READER_DIR=$(cd "${READER_DIR:-.}" && pwd)
lib=$here/build/ptyioctl.so
if [ ! "$lib" -nt "$here/ptyioctl.c" ]; then
    mkdir -p "$here/build" && gcc -shared -fPIC -O2 -o "$lib" "$here/ptyioctl.c" -ldl || exit 1
fi

run=$(mktemp -d)
export READER_CONTROL=$run/control
com=$READER_DIR/COM$READER_PORT
dev=/dev/ttyUSB$READER_PORT
mkfifo "$READER_CONTROL"
python3 "$here/reader.py" "$READER_CONTROL" > "$run/pty" &
pid=$!
cleanup() {
    kill "$pid" 2> /dev/null
    wait "$pid" 2> /dev/null
    [ -L "$com" ] && rm -f "$com"
    [ -L "$dev" ] && rm -f "$dev"
    rm -rf "$run"
}
trap cleanup EXIT
trap 'exit 130' INT TERM
while [ ! -s "$run/pty" ]; do
    kill -0 "$pid" 2> /dev/null || exit 1
    sleep 0.05
done
pty=$(cat "$run/pty")
ln -sfn "$pty" "$com" || exit 1
if [ -L "$dev" ] || [ ! -e "$dev" ]; then
    ln -sfn "$pty" "$dev" || echo "start.sh: no link $dev" >&2
fi

echo "start.sh: reader on COM$READER_PORT in $READER_DIR; cards: echo \"insert <UID> [50|70|DF]\" > $READER_CONTROL" >&2
export LD_PRELOAD=$lib${LD_PRELOAD:+:$LD_PRELOAD}
[ $# -gt 0 ] || set -- "${SHELL:-/bin/bash}"
"$@"
