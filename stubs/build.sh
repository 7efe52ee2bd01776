#!/usr/bin/env bash
# Builds the stand-ins: the kernel32 shim (bin/libkernel32.so, beside Tallenor.exe) and the example native
# plugin (bin/Plugins/NativeExample.dll); then Tallenor.sln: the host (bin/Tallenor.exe), the plugins
# (bin/Plugins/), the QQ stand-in (bin/QQServer.exe), the web stand-in (bin/WebStub/WebStub.exe) and the tests;
# then the web stand-in's CA (bin/WebStub/ca.pem, ca.key; made once, with a name of its own, as Mono finds a CA by
# its name and other checkouts' CAs stay in the store), added to Mono's trust store for the user so https reaches
# the stand-in.
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p bin/Plugins
gcc -shared -fPIC -O2 -o bin/libkernel32.so stubs/kernel32/kernel32.c -ldl
gcc -shared -fPIC -O2 -o bin/Plugins/NativeExample.dll stubs/kernel32/example_plugin.c
dotnet build Tallenor.sln -nologo -v q
[ -f bin/WebStub/ca.key ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Tallenor web stand-in CA $(date +%s%N)" -keyout bin/WebStub/ca.key -out bin/WebStub/ca.pem 2>/dev/null
cert-sync --quiet --user bin/WebStub/ca.pem
