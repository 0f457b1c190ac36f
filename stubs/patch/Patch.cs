/*
 * Stand-in of the patch program that the update server hands out: it installs the new VERSION
 * (the one the update folder announces, built into it) into the folder it runs in, and exits 0.
 */
using System;
using System.IO;

namespace DalnoVanPatch
{
	static class Patch
	{
		static int Main()
		{
			using (Stream stream = typeof(Patch).Assembly.GetManifestResourceStream("VERSION"))
			using (StreamReader reader = new StreamReader(stream))
			{
				File.WriteAllText(Path.Combine(Directory.GetCurrentDirectory(), "VERSION"), reader.ReadToEnd());
			}
			return 0;
		}
	}
}
