#!/bin/sh
# Builds the program and the tests, then runs the tests under Mono inside a virtual display.
set -e
cd "$(dirname "$0")"
dotnet build tests/SmartDC.Tests.csproj
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/SmartDC.Tests.dll -noshadow
