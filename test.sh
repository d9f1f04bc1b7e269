#!/bin/bash
# Builds every part, starts the Redmine server that the 002 tests file tickets to, runs all the tests
# under Mono and Xvfb, then stops the server.
set -e
cd "$(dirname "$0")"
dotnet build Project.slnx
scripts/redmine.sh start
trap 'scripts/redmine.sh stop' EXIT
set -a; . scripts/redmine.env; set +a
MONO_IOMAP=all xvfb-run -a dotnet test Project.slnx --no-build
