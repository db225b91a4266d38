#!/bin/sh
# stand-in for the online registration program LxRegi2: it never registers (the registration INI stays as it is)
exit 0
