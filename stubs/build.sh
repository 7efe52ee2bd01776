#!/usr/bin/env bash
# Builds the stand-ins: the kernel32 shim (bin/libkernel32.so, beside Tallenor.exe) and the example native
# plugin (bin/Plugins/NativeExample.dll); then Tallenor.sln: the host (bin/Tallenor.exe), the plugins
# (bin/Plugins/), the QQ stand-in (bin/QQServer.exe), the web stand-in (bin/WebStub/WebStub.exe) and the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p bin/Plugins
gcc -shared -fPIC -O2 -o bin/libkernel32.so stubs/kernel32/kernel32.c -ldl
gcc -shared -fPIC -O2 -o bin/Plugins/NativeExample.dll stubs/kernel32/example_plugin.c
dotnet build Tallenor.sln -nologo -v q
