#!/bin/bash
# Builds the screen into web/bin, makes the database when it is missing, and serves
# http://127.0.0.1:8080/UID02138A.aspx (fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx).
set -e
cd "$(dirname "$0")"
dotnet build src/UID02138A.csproj -o web/bin
mkdir -p web/App_Data web/tmp
[ -f web/App_Data/UID02138A.db ] || cat stubs/framework.sql src/UID02138A.sql | sqlite3 web/App_Data/UID02138A.db
fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 > web/fastcgi.log 2>&1 &
nginx -p "$PWD/web" -c nginx.conf
