#!/usr/bin/env bash
# Starts the app: the content server stand-in on 127.0.0.1 (http_proxy points the app's server
# address at it) and the example, which reads typed commands. AR_DATA is the app's data folder.
set -e
cd "$(dirname "$0")"
dotnet build ArGuide.slnx -nologo -v q >/dev/null
port=${PORT:-8089}
dotnet stubs/ContentServer/bin/Debug/net10.0/ContentServer.dll stubs/content "$port" "${RATE:-1024}" >/dev/null &
server=$!
trap 'kill $server' EXIT
sleep 1
http_proxy=http://127.0.0.1:$port AR_DATA=${AR_DATA:-$PWD/data} dotnet example/bin/Debug/net10.0/Example.dll
