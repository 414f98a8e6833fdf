#!/bin/bash
# Builds everything, starts the stack (./start.sh), runs every test under Mono, stops the stack.
# Its last line is "N passed, N failed".
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all CasJobsServer=127.0.0.1
dotnet build tests/Tests.csproj -nologo -v q -c Debug
./start.sh
set +e
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe \
	tests/bin/Debug/net48/Backend.Tests.dll -noshadow "$@" 2>&1 | tee run/test.log
./start.sh stop > /dev/null 2>&1
sum=$(grep -E "Total: [0-9]+" run/test.log | tail -1)
[ -n "$sum" ] || { echo "0 passed, 1 failed"; exit 1; }
n() { echo "$sum" | sed -E "s/.*$1: ([0-9]+).*/\1/"; }
failed=$(( $(n Failed) + $(n Errors) ))
echo "$(( $(n Total) - failed - $(n Skipped) )) passed, $failed failed"
[ "$failed" = 0 ]
