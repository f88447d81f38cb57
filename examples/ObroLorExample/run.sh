#!/usr/bin/env bash
# Runs ObroLorExample: starts MariaDB (scripts/env.sh) and the IIS FTP stand-in on a free port of
# 127.0.0.1 over a temp folder, builds the example and runs it under Mono; stops what it started.
set -euo pipefail
cd "$(dirname "$0")/../.."
source ./scripts/env.sh
folder=$(mktemp -d /tmp/obrolor-example-ftp.XXXX)
touch -d '-5 min' "$folder/earlier.txt"
port=$(/usr/bin/python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
/usr/bin/python3 stubs/IisFtpStandIn/iis_ftp.py "$port" station secret "$folder" 2>/dev/null &
STARTED_PIDS+=($!)
trap 'stop_started; rm -rf "$folder"' EXIT
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
dotnet build examples/ObroLorExample -v q -nologo
mono examples/ObroLorExample/bin/Debug/net48/ObroLorExample.exe 127.0.0.1 "$port" station secret 002_ObroLor/Configure/MapLogOption.xml "$OBROLOR_DB"
