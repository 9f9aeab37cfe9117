#!/usr/bin/env bash
# Builds every project of Onboarder.sln, then runs the tests under Mono with xunit's console runner.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Onboarder.sln -c Release
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
results=tests/Onboarder.Tests/bin/TestResults.xml
status=0
mono "$runner" tests/Onboarder.Tests/bin/Release/net48/Onboarder.Tests.dll -noshadow -xml "$results" || status=$?
sed -n 's/.*<assembly [^>]* passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 passed, \2 failed/p' "$results"
exit $status
