#!/bin/sh
# Builds NemHandel Klient and the gateway stand-in (stubs/gateway), starts the stand-in on
# 127.0.0.1:$GATEWAY_PORT (default 5080), and runs the client under Mono on the current display
# (under xvfb-run when there is none). The client's data (configuration, document store, insert
# folder, logs) goes under $APPDATA (default ~/NemHandelKlient). The stand-in stops with the client.
set -e
cd "$(dirname "$0")"

dotnet build stubs/gateway/gateway.csproj -nologo -v q
dotnet build dk.gov.oiosi.client.ui/dk.gov.oiosi.client.ui.csproj -nologo -v q

GATEWAY_PORT=${GATEWAY_PORT:-5080}
export GATEWAY_BASEURL="http://127.0.0.1:$GATEWAY_PORT/"
export APPDATA="${APPDATA:-$HOME/NemHandelKlient}"
export MONO_IOMAP=all
mkdir -p "$APPDATA"

mono stubs/gateway/bin/Debug/net48/gateway.exe "$GATEWAY_PORT" > "$APPDATA/gateway.log" 2>&1 &
GATEWAY_PID=$!
trap 'kill $GATEWAY_PID 2>/dev/null' EXIT
# Wait until the stand-in answers (it refuses the licence: 401 is its normal answer).
for i in $(seq 1 50); do
    curl -s -o /dev/null "${GATEWAY_BASEURL}api/whoami" && break
    sleep 0.2
done

CLIENT=dk.gov.oiosi.client.ui/bin/Debug/net48/dk.gov.oiosi.client.ui.exe
set +e
if [ -n "$DISPLAY" ]; then
    mono "$CLIENT"
else
    xvfb-run -a mono "$CLIENT"
fi
STATUS=$?
exit $STATUS
