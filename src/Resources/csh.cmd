@cscript //NoLogo %1
