using System;
public class Shell
{
	// Starts program with those arguments, found on the PATH.
	public static void shell(string program, string arguments)
	{
		System.Diagnostics.Process.Start(program, arguments);
	}
}
