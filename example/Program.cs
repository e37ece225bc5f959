using System;

namespace Example
{
	/// <summary>
	/// The start: does the host's part (the engine loads a scene, sends messages each frame) and
	/// reads typed commands from standard input. See README.md for the commands.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			using (Runner runner = new Runner(Console.Out))
			{
				runner.Start(args.Length > 0 ? args[0] : Scenes.TitleScene);
				string line;
				while ((line = Console.ReadLine()) != null && runner.Execute(line))
				{
				}
			}
			return 0;
		}
	}
}
