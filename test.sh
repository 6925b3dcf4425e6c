#!/bin/bash
# Starts the service, loads the tests' own rows and runs the tests.
set -e
cd "$(dirname "$0")"
./start.sh
mysql --default-character-set=utf8mb4 talrotix < tests/dados.sql
dotnet test tests/tests.csproj
