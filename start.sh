#!/usr/bin/env bash
# Starts the program as a user does: an X display (Xvfb, unless DISPLAY is set), the data center
# replacement, then SDK.exe. Build first with ./build.sh.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
trap 'kill $(jobs -p) 2>/dev/null' EXIT
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :98 -screen 0 1024x768x24 >/dev/null 2>&1 &
  export DISPLAY=:98
  sleep 1
fi
data=${DATACENTER_DATA:-$PWD/stubs/DataCenter/bin/Debug/net48/data}
mkdir -p "$data"
mono stubs/DataCenter/bin/Debug/net48/DataCenter.exe "$data" &
sleep 3
cd src/bin/Debug/net48
mono SDK.exe
