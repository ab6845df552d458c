#!/bin/bash
# Builds the gadgets and serves them on http://127.0.0.1:8080/: nginx in front of Mono's FastCGI
# server on 127.0.0.1:9000. Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
dotnet build src/AnalyticsGadget.csproj
mkdir -p obj
nginx -p "$PWD" -c nginx.conf &
trap "kill $!" EXIT
fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000
