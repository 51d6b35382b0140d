namespace Foundation.FileAssotiations
{
	/// <summary>
	/// A verb of a ProgID: the name of its subkey under "shell" and the command that it runs.
	/// </summary>
	public class ProgramVerb
	{
		public ProgramVerb(string name, string command)
		{
			Name = name;
			Command = command;
		}

		/// <summary>
		/// Gets the verb name, e.g. "open".
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the command line, the default value of "shell\verb\command".
		/// </summary>
		public string Command { get; private set; }
	}
}
