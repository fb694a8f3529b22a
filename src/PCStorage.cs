/*
 * Implements ISHStorage on disk under Application.persistentDataPath, joining directory and path
 * by plain concatenation, so paths must start with a separator. GetFiles lists .hot files newest
 * first and backs up the newest if it predates a fixed cutoff. It returns names relative to the
 * directory, in the form the read and write methods accept.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

using UnityEngine;

public class PCStorage : ISHStorage
{
	public string saveDirectory
	{
		get
		{
			return Application.persistentDataPath;
		}
	}
	public static string SaveDirectory
	{
		get
		{
			return Application.persistentDataPath;
		}
	}
	public string ReadText(string path)
	{
		return File.ReadAllText(saveDirectory + path);
	}
	public string ReadText(string path, Encoding encoding)
	{
		return File.ReadAllText(saveDirectory + path, encoding);
	}
	public byte[] ReadBytes(string path)
	{
		return File.ReadAllBytes(saveDirectory + path);
	}

	public void WriteText(string path, string data)
	{
		File.WriteAllText(saveDirectory + path, data);
	}
	public void WriteText(string path, string data, Encoding encoding)
	{
		File.WriteAllText(saveDirectory + path, data, encoding);
	}
	public void WriteBytes(string path, byte[] data)
	{
		File.WriteAllBytes(saveDirectory + path, data);
	}

	public void Delete(string path)
	{
		File.Delete(saveDirectory + path);
	}
	public bool Exists(string path)
	{
		return File.Exists(saveDirectory + path);
	}

	public string[] GetFiles()
	{
		var files = Directory.GetFiles(saveDirectory, "*.hot");
		if(files != null && files.Length > 0)
		{
			var now = System.DateTime.Now;
			// Future write times are reset to now; if that fails, the file is ranked with a fixed
			// old timestamp, placing it near the end.
			files = files.OrderByDescending(x => {
				var time = File.GetLastWriteTime(x);
				if(time > now)
				{
					try
					{
						File.SetLastWriteTime(x, now);
					}
					catch
					{
						var jan12019 = new System.DateTime(2000, 1, 1);
						return jan12019.Ticks;
					}
					time = now;
				}
				return time.Ticks;

			}).ToArray();

			BackupIfOld(files[0]);

			for(int i = 0; i < files.Length; i++)
			{
				// Stripping the directory leaves the leading separator, and backslashes become
				// forward slashes.
				files[i] = files[i].Replace(saveDirectory, "");

				files[i] = files[i].Replace("\\", "/");
			}
		}
		return files;
	}

	public void BackupIfOld(string fileName)
	{
		var backuptime = new DateTime(2019,12,1);
		
		// backup.hot is written once and never overwritten; it matches *.hot, so later calls list
		// it too.
		if(File.GetLastWriteTime(fileName) < backuptime && File.Exists(saveDirectory+"/backup.hot") == false)
		{
			File.Copy(fileName, saveDirectory+ "/backup.hot");
		}
	}
}
