# Settings shared by the project's scripts; each can be set in the environment.
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN_DIR=${RUN_DIR:-$ROOT/run}
export MONO_IOMAP=${MONO_IOMAP:-all}
XUNIT_CONSOLE=${XUNIT_CONSOLE:-$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe}
