#!/usr/bin/env bash
# Builds and starts SecondaryUse. Makes the program's SQLite data file from the shipped SQL
# scripts when it is missing (@@HOST@@ in them becomes this machine's host name), and puts the
# stand-in Windows commands (stubs/bin) on PATH.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/002_SecondaryUseUControl/SecondaryUse.csproj" -nologo -v q
app="$here/002_SecondaryUseUControl/bin/Debug"
if [ ! -f "$app/SecondaryUse.db" ]; then
  cat "$app"/data/*.sql | sed "s/@@HOST@@/$(hostname)/g" | sqlite3 "$app/SecondaryUse.db"
fi
# The report menus' personal folder.
mkdir -p "$HOME/INI"
export PATH="$here/stubs/bin:$PATH" MONO_IOMAP=all
cd "$app"
exec mono SecondaryUse.exe "$@"
