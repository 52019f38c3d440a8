using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Runs the game through the host in a folder of its own, with the repo's levels (or a
/// test's own), PlayerPrefs as given, and the commands typed on stdin; gives what it printed.</summary>
public class Game
{
	public static readonly string Root = FindRoot();
	public readonly string Dir = Directory.CreateTempSubdirectory("onestroke").FullName;

	static string FindRoot()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "host", "Host.csproj")))
			d = Path.GetDirectoryName(d);
		return d;
	}

	/// <summary>The repo's Assets are linked, or copied where the game or the test writes levels.</summary>
	public Game(string prefs = "{}", bool copyAssets = false)
	{
		string assets = Path.Combine(Root, "Assets");
		if (copyAssets)
			foreach (string f in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(Dir, Path.GetRelativePath(Root, f));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
		else
			Directory.CreateSymbolicLink(Path.Combine(Dir, "Assets"), assets);
		File.WriteAllText(Path.Combine(Dir, "PlayerPrefs.json"), prefs);
	}

	public void Level(string path, string json)
	{
		File.WriteAllText(Path.Combine(Dir, "Assets", "Resources", path + ".txt"), json);
	}

	/// <summary>The draw command along the last hint path shown, which draws the level.</summary>
	public static string Solve(string output)
	{
		string hint = output.Split('\n').Last(l => l.StartsWith("  hint: ")).Substring(8).Trim();
		return "draw " + Regex.Replace(hint, @"\(\d\)|flag@", "");
	}

	public static string Today { get { return DateTime.Now.ToString("MM/dd"); } }

	/// <summary>PlayerPrefs with these values and the daily reward taken today, so a start opens the
	/// bare title screen.</summary>
	public static string Title(string values)
	{
		return "{\"prevRecieveDate\":\"" + Today + "\"," + values + "}";
	}

	public string Prefs { get { return File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json")); } }

	public string Run(string commands, string args = "", string region = "")
	{
		string bin = AppContext.BaseDirectory.Replace(Path.DirectorySeparatorChar + "tests" + Path.DirectorySeparatorChar, Path.DirectorySeparatorChar + "host" + Path.DirectorySeparatorChar);
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(bin, "Host.dll") + "\" " + args)
		{
			WorkingDirectory = Dir,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		psi.Environment["REGION"] = region;
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
