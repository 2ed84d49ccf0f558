#!/usr/bin/env bash
# Regenerates the C# of the two protocols (needs a restore of 010_App/App.csproj for protoc).
set -euo pipefail
cd "$(dirname "$0")"
T=$(ls -d ~/.nuget/packages/google.protobuf.tools/*/tools | tail -1)
P=$T/linux_x64/protoc; chmod +x "$P"
G=$(mktemp -d); "$P" -I. -I"$T" --csharp_out="$G" ClusterApi.proto DiscoveryApi.proto
D=../src/VelbeBex/Common/Proto
python3 trim.py "$G/ClusterApi.cs" $D/ClusterApi.cs --no-reflection
python3 trim.py "$G/DiscoveryApi.cs" $D/DiscoveryApi.cs
rm -r "$G"
