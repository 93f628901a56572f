#!/bin/bash
# Stand-in for the kitchen's build tool (an outside host program): it builds no ROM. It prints the
# variables PRSG gave it and the packages without a _skip marker, which the real tool would put in.
# Runs in the kitchen folder with VERSION, LOCALE and COMPRESS set.
echo "VERSION=$VERSION LOCALE=$LOCALE COMPRESS=$COMPRESS"
for package in BUILDS/"$VERSION"/common/* BUILDS/"$VERSION"/DPI/* BUILDS/"$VERSION"/"$LOCALE"/* EXT/*/*; do
    [ -e "$package/_skip" ] || echo "package: $package"
done
# A real build takes a while; so does this one, so that Stop can be tried.
sleep 5
