#!/bin/bash
# Builds SoapTrace.slnx and runs every test assembly with NUnit 2.6 under Mono; run as root.
# Installs the Debian packages it needs first when any is missing.
cd "$(dirname "$0")" || exit 1
missing=""
for p in mono-complete libnunit-cil-dev nunit-console libpcap-dev xvfb xauth iproute2 gcc; do
	dpkg-query -W -f='${Status}' $p 2>/dev/null | grep -q "ok installed" || missing="$missing $p"
done
command -v python3 >/dev/null || missing="$missing python3"
if [ -n "$missing" ]; then
	apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi
dotnet build SoapTrace.slnx || exit 1

# The WinPcap tests run in a network namespace of their own: veth0 (198.51.100.1/24, lo down,
# IPv6 off), paired with veth1 (198.51.100.2) in a second namespace where a TCP listener waits on
# port 8080. WinPcap.Tests/App.config describes these surroundings.
ns=soaptrace-$$
cleanup() { [ -n "$listener" ] && kill $listener; ip netns del $ns; ip netns del $ns-peer; } 2>/dev/null
trap cleanup EXIT
trap 'exit 1' INT TERM
listener=""
ip netns add $ns && ip netns add $ns-peer || exit 1
for n in $ns $ns-peer; do
	ip netns exec $n sh -c 'for f in all default; do echo 1 > /proc/sys/net/ipv6/conf/$f/disable_ipv6; done' 2>/dev/null
done
ip -n $ns link add veth0 type veth peer name veth1 netns $ns-peer &&
ip -n $ns addr add 198.51.100.1/24 brd + dev veth0 && ip -n $ns link set veth0 up &&
ip -n $ns-peer addr add 198.51.100.2/24 dev veth1 && ip -n $ns-peer link set veth1 up || exit 1
ip netns exec $ns-peer python3 -m http.server -b 198.51.100.2 8080 >/dev/null 2>&1 &
listener=$!
for i in $(seq 50); do ip netns exec $ns-peer ss -Hltn 'sport = :8080' | grep -q . && break; sleep 0.1; done

# tests [WRAPPER...] ASSEMBLY: runs one test assembly, through WRAPPER when given.
status=0
tests() { MONO_IOMAP=all "${@:1:$#-1}" nunit-console -nologo -noshadow -noresult "${@: -1}" || status=1; }
tests ip netns exec $ns WinPcap.Tests/bin/Debug/net48/WinPcap.Tests.dll
tests xvfb-run -a SoapTrace.Tests/bin/Debug/net48/SoapTrace.Tests.dll
exit $status
