#!/usr/bin/env bash
# Builds every project, starts the SQL Server stand-in and the page hosts that the tests use,
# runs the tests and stops what it started, also on failure.
set -eu
cd "$(dirname "$0")"
dotnet build WebSite.slnx
run=$(mktemp -d)
pids=()
stop() { kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$run"; }
trap stop EXIT
mono stubs/SqlServer/bin/SqlServer.exe 1433 "$run/ExamDB.db" 003_DBUtility/ExamDB.sql > "$run/sqlserver.log" 2>&1 & pids+=($!)
./serve.sh 001_WebApplication1/src/WebApplication1 8080 > "$run/8080.log" 2>&1 & pids+=($!)
./serve.sh 002_kindeditor/src 8081 > "$run/8081.log" 2>&1 & pids+=($!)
./serve.sh 004_norrera/example 8082 > "$run/8082.log" 2>&1 & pids+=($!)
for port in 1433 8080 8081 8082; do
    for try in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 1; done
done
dotnet test tests --no-build || { tail -n 20 "$run"/*.log; exit 1; }
