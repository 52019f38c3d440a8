using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the one instance of a data root, made on first use.
/// </summary>
public static class DataContainer<T> where T : class, new()
{
	static T data;

	public static T Data
	{
		get
		{
			if (data == null)
				data = new T();
			return data;
		}
	}
}

namespace Data
{
	public class Record
	{
		public bool perfect;
	}

	/// <summary>
	/// One level's record, kept in PlayerPrefs under "perfect&lt;pack&gt;_&lt;level&gt;".
	/// </summary>
	public class LevelContext
	{
		public Record record = new Record();
		string key;

		public LevelContext(string key)
		{
			this.key = key;
			record.perfect = PlayerPrefs.GetInt(key) == 1;
		}

		public void SaveContext()
		{
			PlayerPrefs.SetInt(key, record.perfect ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public class PackContext
	{
		public LevelContext[] levels;

		public bool AllPerfectClear()
		{
			return levels.Take(LevelSceneHandler.LEVEL_COUNT).All(l => l.record.perfect);
		}
	}

	/// <summary>
	/// One pack for each name in packlist, with a record for each of the 100 levels the editor can
	/// address; the game plays the first LevelSceneHandler.LEVEL_COUNT.
	/// </summary>
	public class Root
	{
		public PackContext[] packs;

		public Root()
		{
			packs = new PackContext[PackageSceneHandler.packNames.Length];
			for (int p = 0; p < packs.Length; p++)
			{
				packs[p] = new PackContext();
				packs[p].levels = new LevelContext[100];
				for (int l = 0; l < 100; l++)
					packs[p].levels[l] = new LevelContext("perfect" + p + "_" + (l + 1));
			}
		}
	}
}
