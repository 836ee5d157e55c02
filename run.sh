#!/usr/bin/env bash
# Builds everything, starts the stand-ins (stubs/), then runs the tests (`bash run.sh test`)
# or the program (`bash run.sh start`), and stops the stand-ins afterwards.
set -eu
cd "$(dirname "$0")"
root=$PWD
dotnet build dalriRaPSPLinks.slnx -nologo -v q
gcc -shared -fPIC -O2 -o stubs/WinAPI/libwinapi.so stubs/WinAPI/winapi.c

work=$(mktemp -d)
if [ "${1:-}" = test ]; then db=$work/faktury.db; else db=stubs/SqlServer/faktury.db; fi
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 "$db" & sql=$!
dotnet stubs/WebServices/bin/Debug/net10.0/WebServices.dll 18080 stubs/WebServices/ca/ca.pem & web=$!
trap 'kill $sql $web 2>/dev/null; rm -rf "$work"' EXIT
for port in 14330 18080; do
  for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
cert-sync --quiet --user stubs/WebServices/ca/ca.pem

export https_proxy=http://127.0.0.1:18080 http_proxy=http://127.0.0.1:18080 no_proxy=
export LD_LIBRARY_PATH=$root/stubs/WinAPI
[ -n "${DISPLAY:-}" ] || xvfb=(xvfb-run -a -s "-screen 0 1280x800x24")

case "${1:-}" in
  test)
    cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/* tests/bin/Debug/net48/
    cd tests/bin/Debug/net48
    ${xvfb[@]+"${xvfb[@]}"} mono xunit.console.exe Tests.dll -noappdomain ;;
  start)
    ${xvfb[@]+"${xvfb[@]}"} mono dalriRaPSPLinks/bin/Debug/net48/dalriRaPSPLinks.exe ;;
  *) echo "usage: bash run.sh test|start" >&2; exit 2 ;;
esac
