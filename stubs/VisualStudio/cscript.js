// Stand-in for Windows Script Host (cscript) on Node.js: runs the WSH script named by the first argument.
var fs = require('fs');
var WScript = {
    StdIn: { ReadAll: function () { return fs.readFileSync(0, 'utf8'); } },
    StdErr: { WriteLine: function (line) { process.stderr.write(line + '\r\n'); } }
};
new Function('WScript', fs.readFileSync(process.argv[2], 'utf8'))(WScript);
