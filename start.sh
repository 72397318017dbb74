#!/usr/bin/env bash
# Starts the stand-in server and the console host together; the host reads commands from stdin.
set -euo pipefail
cd "$(dirname "$0")"
port="${NURIE_PORT:-8931}"
dotnet build host/Host.csproj -v q -nologo >&2
python3 stubs/server/server.py "$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
NURIE_SERVER="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll "$@"
