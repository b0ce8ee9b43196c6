#!/bin/bash
# Builds everything, starts what the program needs, runs all tests, stops again.
set -e
. "$(dirname "$0")/settings.sh"
. "$ROOT/scripts/services.sh"
cd "$ROOT"
dotnet build Caltalor.slnx
trap stop_services EXIT
start_services
set +e
timeout 1800 mono "$XUNIT_CONSOLE" tests/bin/Debug/net48/Caltalor.Tests.dll -parallel none -xml "$RUN_DIR/tests.xml"
status=$?
python3 - "$RUN_DIR/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find('assembly')
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
PY
exit $status
