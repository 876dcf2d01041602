#!/usr/bin/env bash
# Builds everything, starts the program (database, mail sink, site) and runs the tests against it.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$ROOT/Escolar.sln" -nologo -v q
"$ROOT/scripts/start.sh" --no-build
set +e
ESCOLAR_URL=${ESCOLAR_URL:-http://127.0.0.1:${PORT:-8080}} dotnet test "$ROOT/tests/Escolar.Tests.csproj" --no-build -nologo
rc=$?
"$ROOT/scripts/stop.sh" >/dev/null 2>&1
exit $rc
