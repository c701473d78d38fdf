#!/usr/bin/env bash
# Starts the built prilaLor.exe under Mono with the stand-ins: the licence server stand-in on
# 127.0.0.1:8765 (reached through http_proxy), the fendevio adapter with its sample list (or the list
# FENDEVIO_APS names), the browser stand-in on PATH and the font stand-in; under xvfb-run where there
# is no display.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
python3 "$top/stubs/licence/licence_server.py" 8765 & licence=$!
trap 'kill $licence 2>/dev/null' EXIT
export http_proxy=http://127.0.0.1:8765 FENDEVIO_APS="${FENDEVIO_APS:-$top/stubs/fendevio/aps.txt}" PATH="$top/stubs:$PATH" FONTCONFIG_FILE="$top/stubs/fonts/fonts.conf"
[ -d /dev/snd ] || export ALSA_CONFIG_PATH="$top/stubs/alsa/asound.conf"
exe="$top/src/prilaLor/bin/Debug/net48/prilaLor.exe"
if [ -n "${DISPLAY:-}" ]; then
	mono "$exe"
else
	xvfb-run -a -s "-screen 0 320x480x24" mono "$exe"
fi
