#!/usr/bin/env bash
# Builds every project and runs all tests. The game and launcher tests need an X display:
# without one, a private Xvfb is started for the run.
set -euo pipefail
cd "$(dirname "$0")"
dotnet tool restore
dotnet build AlienInvasion.slnx
if [ -z "${DISPLAY:-}" ]; then
  n=97
  while [ -e /tmp/.X11-unix/X$n ] || [ -e /tmp/.X$n-lock ]; do n=$((n + 1)); done
  Xvfb :$n -screen 0 1280x1024x24 >/dev/null 2>&1 &
  trap "kill $! 2>/dev/null || true" EXIT
  export DISPLAY=:$n
  sleep 1
fi
export ALSOFT_DRIVERS=null
dotnet test AlienInvasion.slnx --no-build
# The launcher's tests (net48) run under Mono with xunit's console runner; `dotnet test` skips them.
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/Launcher.Tests/bin/Debug/net48/Launcher.Tests.dll -parallel none
