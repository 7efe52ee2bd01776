#!/usr/bin/env bash
# Starts Tallenor with the stand-ins: the QQ server (bin/QQServer.exe, UDP 127.0.0.1:8000, control TCP 8001; log
# bin/qqserver.log; account 10001 / tallenor), the web stand-in (bin/WebStub/WebStub.exe on
# 127.0.0.1:8118, reached through http_proxy; log bin/webstub.log) and the mail stand-in (python3-aiosmtpd on
# 127.0.0.1:8025, prints each mail to bin/mail.log; set the host settings SMTP 127.0.0.1 and port 8025 to use it).
# They stop when Tallenor ends. Usage: stubs/start.sh [<QQ> <password>]   (build first: stubs/build.sh)
set -euo pipefail
cd "$(dirname "$0")/.."
mono bin/QQServer.exe 8000 > bin/qqserver.log 2>&1 &
qq=$!
mono bin/WebStub/WebStub.exe 8118 > bin/webstub.log 2>&1 &
web=$!
/usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:8025 > bin/mail.log 2>&1 &
mail=$!
trap 'kill $qq $web $mail' EXIT
export MONO_IOMAP=all http_proxy=http://127.0.0.1:8118 no_proxy=127.0.0.1,localhost
mono bin/Tallenor.exe "${1:-10001}" "${2:-tallenor}" 127.0.0.1:8000
