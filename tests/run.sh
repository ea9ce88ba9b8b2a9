#!/bin/bash
# Builds the program, starts it from another folder as a user would and checks what it prints.
cd "$(dirname "$0")/.."
bash build.sh > /dev/null || exit 1
exe=$PWD/build/ProcessTsuisekiKun.exe
cd "$(mktemp -d)"
passed=0 failed=0
check()
{
    if grep -q -- "^$2" <<< "$3"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}
out=$(mono "$exe" alpha "beta gamma")
check "runs the script" "script: ProcessTsuisekiKun.rdrx" "$out"
check "loads the six libraries in order" "libraries: utopiat.Host.dll Produire.Core.dll Produire.WinControl.dll utopiat.Control.dll Produire.Data.Base.dll Produire.Data.Grid.dll" "$out"
check "hands on the arguments" 'arguments: "alpha" "beta gamma"' "$out"
err=$(mono "$exe" 2>&1 > /dev/full) && failed=$((failed + 1))
check "reports an unhandled exception" "System.IO.IOException" "$err"
echo "$passed passed, $failed failed"
[ $failed = 0 ]
