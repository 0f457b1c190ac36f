#!/usr/bin/env bash
# Builds the programs, the library, the stand-ins and the tests, then runs every test under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DalnoVan.slnx -nologo -v quiet
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=tests/bin/results.xml
rm -f "$results"
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/DalnoVan.Tests.dll -noappdomain -xml "$results" "$@"
# A run that a client ended (Environment.Exit in the test process) leaves no results
test -s "$results"
