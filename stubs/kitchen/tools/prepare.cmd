#!/bin/bash
# Stand-in for the kitchen's prepare tool (an outside host program): it prepares nothing. It prints
# KITCHENPATH, the only variable PRSG gives it (so no PATH: shell built-ins only), and the build's
# common packages without a _skip marker.
echo "KITCHENPATH=$KITCHENPATH"
for package in "${KITCHENPATH//\\//}"/common/*; do
    [ -e "$package/_skip" ] || echo "package: ${package##*/}"
done
