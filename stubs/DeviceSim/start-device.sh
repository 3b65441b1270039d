#!/bin/sh
# Stands in for a USB device plugged in: starts DeviceSim on the image folder IMAGE behind a
# pseudo-terminal whose link is LINK (e.g. /dev/ttyUSB5), raw, echo off. Runs until killed.
# usage: start-device.sh LINK IMAGE
set -e
if [ $# -ne 2 ]; then
    echo "usage: $0 LINK IMAGE" >&2
    exit 2
fi
here=$(cd "$(dirname "$0")" && pwd)
dll="$here/bin/Debug/net10.0/DeviceSim.dll"
if [ ! -f "$dll" ]; then
    dotnet build "$here/DeviceSim.csproj" -nologo -v q >&2
fi
image=$(cd "$2" && pwd)
exec socat PTY,link="$1",raw,echo=0 EXEC:"dotnet $dll $image"
