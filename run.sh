#!/usr/bin/env bash
# Starts the game server stand-in on a loopback port, then the game (an argument names the scene
# to start in), which reads typed commands.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-3000}"
[ -d stubs/server/node_modules ] || npm ci --prefix stubs/server --no-audit --no-fund
PORT="$PORT" node stubs/server/server.js &
server=$!
trap 'kill $server' EXIT
sleep 1
GAME_SERVER_URL="http://127.0.0.1:$PORT/socket.io/" GAME_DATA_DIR="${GAME_DATA_DIR:-$HOME/.board-game-data}" dotnet run --project example -- "$@"
