#!/usr/bin/env bash
# Builds everything (the program, the stand-ins in stubs/, the tests) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build tests/SDK.Tests/SDK.Tests.csproj -nologo -v q
for out in src/bin/Debug/net48 tests/SDK.Tests/bin/Debug/net48; do
  gcc -shared -fPIC -O2 -o $out/MGTReadCard.dll stubs/MGTReader/MGTReader.c
  gcc -shared -fPIC -O2 -DMULTI_READER -o $out/MGTReadCardM.dll stubs/MGTReader/MGTReader.c
  gcc -shared -fPIC -O2 -o $out/ConCardReader.dll stubs/ConCardReader/ConCardReader.c -lpthread
done

# Windows Forms needs a display, in tests too.
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 &
  trap "kill $!" EXIT
  export DISPLAY=:97
  sleep 1
fi
cd tests/SDK.Tests/bin/Debug/net48
MONO_IOMAP=all mono xunit.console.exe SDK.Tests.dll -noshadow | tee test.out
awk '/Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed" }' test.out
