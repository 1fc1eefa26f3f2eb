#!/usr/bin/env bash
# Builds, starts the game's server stand-in on a free loopback port, and runs the host against it
# (commands from standard input, or from the file given as the argument). The server stops with the host.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
for project in host/Host.csproj stubs/GameServer/GameServer.csproj; do
    out="$(dotnet build "$root/$project" -nologo -v q 2>&1)" || { echo "$out" >&2; exit 1; }
done
port="${PORT:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}"
log="${SERVER_LOG:-${TMPDIR:-/tmp}/gameserver-$port.log}"
# The server exits when its standard input closes: it reads from fd 3, which closes when this script ends.
exec 3> >(exec dotnet "$root/stubs/GameServer/bin/Debug/net10.0/GameServer.dll" "$port" > "$log" 2>&1)
until (exec 4<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
export WWW_BASE_URL="http://127.0.0.1:$port"
export PLAYERPREFS_FILE="${PLAYERPREFS_FILE:-$HOME/.program-playerprefs.json}"
echo "server: $WWW_BASE_URL (log $log), saves: $PLAYERPREFS_FILE" >&2
status=0
dotnet "$root/host/bin/Debug/net10.0/Host.dll" "$@" || status=$?
exec 3>&-
exit $status
