#!/bin/sh
# Stand-in for the Windows user profile that FolderEX reads: %HOMEDRIVE%%HOMEPATH%, ALLUSERSPROFILE
# and the profile folders every Windows profile has. Sets them up, then runs the command it is given.
export HOMEDRIVE=""
export HOMEPATH="$HOME"
export ALLUSERSPROFILE="${ALLUSERSPROFILE:-/usr/share}"
for folder in Desktop Documents Music Pictures Videos; do
    mkdir -p "$HOME/$folder"
done
exec "$@"
