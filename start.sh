#!/usr/bin/env bash
# Starts the project's MariaDB server, builds the program and opens the unpack bill window.
set -euo pipefail
cd "$(dirname "$0")"
bash db/start.sh
dotnet build dal/Torvoza.Fgs.DAL.UnSetPackage.csproj -nologo -v q
exec mono bin/Torvoza.Eip.UnSetPackage.exe
