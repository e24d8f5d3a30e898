// The start: does the Unity player's part. `dotnet run --project host [-- SCENE]`, then typed commands.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Shell.Start(args.Length > 0 ? args[0] : Scenes.Default);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Shell.Execute(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + (e.InnerException ?? e));
			}
		}
	}
}
