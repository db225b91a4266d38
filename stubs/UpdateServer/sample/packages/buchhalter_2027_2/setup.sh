#!/bin/sh
# sample setup of the Buchhalter update: the service stand-in records version 27.2.0.0 on exit code 0
echo "Buchhalter 27.2.0.0 installiert" > "$(dirname "$0")/setup.log"
sleep 2
exit 0
