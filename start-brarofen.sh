#!/usr/bin/env bash
# Starts BraroFen on the stand-in host with its server stand-in on 127.0.0.1; the app reads its commands from standard input.
set -e
cd "$(dirname "$0")"
for p in stubs/BraroFenServer BraroFen.DroidNORLERA; do
  dotnet build -nologo -v q $p >/dev/null || { echo "$p does not build: dotnet build $p" >&2; exit 1; }
done
export BRAROFEN_SERVER_PORT=${BRAROFEN_SERVER_PORT:-5181}
# What the server would send by SMS or email (codes, new passwords) goes to this log.
log=${TMPDIR:-/tmp}/brarofen-server.log
dotnet stubs/BraroFenServer/bin/Debug/net10.0/BraroFenServer.dll </dev/null >"$log" 2>&1 &
server=$!
trap "kill $server" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$BRAROFEN_SERVER_PORT) 2>/dev/null; do kill -0 $server; sleep 0.2; done
echo "server on 127.0.0.1:$BRAROFEN_SERVER_PORT, its messages in $log" >&2
BRAROFEN_HOST=http://127.0.0.1:$BRAROFEN_SERVER_PORT/ dotnet run --no-build --project BraroFen.DroidNORLERA
