namespace JSLint.VS2010
{
	public class JSLintError
	{
		public int Line { get; private set; }
		public string Message { get; private set; }
		public string Evidence { get; private set; }

		// Reads a line of the WSH script's output (line, reason, evidence); any other line is the message, at line 0.
		public static JSLintError Parse(string output)
		{
			output = output.TrimEnd('\r');
			string[] parts = output.Split(new[] { '\t' }, 3);
			int line;
			if (parts.Length == 3 && int.TryParse(parts[0], out line))
				return new JSLintError { Line = line, Message = parts[1], Evidence = parts[2] };
			return new JSLintError { Message = output, Evidence = string.Empty };
		}
	}
}
