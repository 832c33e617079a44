#!/usr/bin/env bash
# Starts MobileBanking on the stand-in host with its server stand-in on 127.0.0.1; the app reads its commands from standard input.
set -e
cd "$(dirname "$0")"
for p in stubs/HomeBankingServer MobileBanking.Droid; do
  dotnet build -nologo -v q $p >/dev/null || { echo "$p does not build: dotnet build $p" >&2; exit 1; }
done
export HOMEBANKING_SERVER_PORT=${HOMEBANKING_SERVER_PORT:-5182}
# One key, made for this run, that both the server and the app take.
export HOMEBANKING_CLIENT_KEY=$(head -c 24 /dev/urandom | base64)
export HOMEBANKING_TOKEN_URI=http://127.0.0.1:$HOMEBANKING_SERVER_PORT HOMEBANKING_API_URI=http://127.0.0.1:$HOMEBANKING_SERVER_PORT/api/v1
# What the server would send by SMS or email (codes, temporary passwords, User IDs) goes to this log.
log=${TMPDIR:-/tmp}/homebanking-server.log
dotnet stubs/HomeBankingServer/bin/Debug/net10.0/HomeBankingServer.dll </dev/null >"$log" 2>&1 &
server=$!
trap "kill $server" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$HOMEBANKING_SERVER_PORT) 2>/dev/null; do kill -0 $server; sleep 0.2; done
echo "server on 127.0.0.1:$HOMEBANKING_SERVER_PORT, its messages in $log" >&2
dotnet run --no-build --project MobileBanking.Droid
