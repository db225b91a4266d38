#!/bin/sh
# sample setup of the Lohn update: records the installed version where the catalogue's CheckFile looks
cd "$(dirname "$0")/../.." && echo 27.1.0.0 > version.txt
