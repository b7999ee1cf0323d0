#!/bin/bash
# Starts the LANTEBEX service stand-in (port 8096, its log in DATA.server.log) and the device with the app in the foreground.
# Usage: ./start.sh [DATA_FOLDER] [device options, e.g. --manufacturer Honeywell]   (default data/ here; a fresh one
# gives a first start). Type commands on standard input; 'help' lists them.
DATA=$(dirname "$0")/data; case "$1" in ""|-*) ;; *) DATA=$1; shift;; esac; DATA=$(realpath -m "$DATA")
cd "$(dirname "$0")"
PORT=${PORT:-8096}; TAG=${TAG:-start}
dotnet build stubs/LantebexServer/LantebexServer.csproj -p:BuildTag=$TAG -nologo -v q || exit 1
dotnet build stubs/Android/Host/DeviceHost.csproj -p:BuildTag=$TAG -nologo -v q || exit 1
export MONO_IOMAP=all
mono /tmp/build-$TAG/LantebexServer/bin/net48/LantebexServer.exe --port $PORT --data stubs/LantebexServer/data < /dev/null > "${DATA%/}.server.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
http_proxy=http://127.0.0.1:$PORT mono /tmp/build-$TAG/DeviceHost/bin/net48/DeviceHost.exe --data "$DATA" "$@"
