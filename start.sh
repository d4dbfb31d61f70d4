#!/usr/bin/env bash
# Starts the back-end stand-in (stubs/HsmServer, 127.0.0.1:53150) and the app in its host (stubs/Host, text screen).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/HsmServer -v q -nologo >/dev/null
dotnet build stubs/Host -v q -nologo >/dev/null
log="${HSM_CONSOLE:-hsmserver.log}"
rm -f "$log"
dotnet stubs/HsmServer/bin/Debug/net10.0/HsmServer.dll > "$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
# the app re-provisions at once when a provisioning is stored, so the server must listen first
until grep -q "listening" "$log" 2>/dev/null; do kill -0 $server || exit 1; sleep 0.2; done
dotnet stubs/Host/bin/Debug/net10.0/LabelPrinter.Host.dll
