#!/bin/bash
# Builds the app, the stand-ins and the tests, then runs the tests under Mono.
set -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build tests/MobileTrack.Tests -c Release -nologo -v q -clp:ErrorsOnly || exit 1
RUNNER=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
OUT=$(mktemp)
mono "$RUNNER" tests/MobileTrack.Tests/bin/Release/net48/MobileTrack.Tests.dll -noshadow -parallel none 2>&1 | tee "$OUT"
RC=${PIPESTATUS[0]}
# xunit's summary as the plain closing line: "N passed, N failed" (read as text, also where a test printed bytes)
grep -aE "Total: [0-9]+" "$OUT" | tail -1 | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/' |
  while read t e f s; do echo "$((t-f-s)) passed, $((f+e)) failed, $s skipped"; done
rm -f "$OUT"
exit $RC
