#!/bin/sh
# Stand-in for cmd.exe running csh.cmd: runs the WSH script $1 under cscript.js, with input from $2 ("<" + path).
exec node "$(dirname "$0")/cscript.js" "$1" < "${2#<}"
