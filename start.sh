#!/usr/bin/env bash
# Starts the game on its stand-ins: builds it, starts the game server stand-in on 127.0.0.1 unless one answers
# there already (it is left running, so the next start finds the same users and ranking), then runs the host,
# which reads typed commands from standard input (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-8765}"
export GAME_SERVER_URL="${GAME_SERVER_URL:-http://127.0.0.1:$GAME_SERVER_PORT}"
dotnet build -nologo -v q host/Host.csproj > /dev/null
dotnet build -nologo -v q stubs/GameServer/GameServer.csproj > /dev/null
if ! (exec 3<> "/dev/tcp/127.0.0.1/$GAME_SERVER_PORT") 2> /dev/null; then
  nohup dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > /dev/null 2>&1 &
  echo "game server stand-in started on port $GAME_SERVER_PORT (pid $!)" >&2
  for _ in $(seq 50); do (exec 3<> "/dev/tcp/127.0.0.1/$GAME_SERVER_PORT") 2> /dev/null && break; sleep 0.1; done
fi
exec dotnet host/bin/Debug/net10.0/Host.dll
