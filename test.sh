#!/usr/bin/env bash
# Builds everything, starts the SQL Server stand-in on 127.0.0.1:1433, runs the tests, stops it.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build WELMETIA.sln
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 1433 &
standin=$!
trap 'kill $standin 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
    (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
    kill -0 $standin || exit 1
    sleep 0.1
done
out=$(mktemp)
dotnet test tests/WELMETIA.Tests --no-build | tee "$out"
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/Tests: \2 passed, \1 failed/p' "$out"
rm -f "$out"
