// Lints standard input with JSLINT and the options above; writes one line per error to standard error:
// line, reason and evidence, separated by tabs. A null ends a list that JSLint stopped.
var source = WScript.StdIn.ReadAll(), errors, i;
if (!JSLINT(source, options)) {
    errors = JSLINT.errors;
    for (i = 0; i < errors.length && errors[i]; i += 1) {
        WScript.StdErr.WriteLine(errors[i].line + '\t' + errors[i].reason + '\t' + errors[i].evidence);
    }
}
