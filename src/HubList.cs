/*
 * Keeps an ordered list of hub strings in memory and stores it as one line per entry in Hubs.txt,
 * next to the executing assembly. Save overwrites that file. Load clears and refills the list only
 * when the file exists, then trims each line and drops blanks. Enumeration hands out the inner
 * list's enumerator, so changing the list during a foreach throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SmartDC
{
	public class HubList : IEnumerable<string>
	{
		protected List<string> hubs = new List<string>();

		public void Add(string hub)
		{
			hubs.Add(hub);
		}

		public void Remove(string hub)
		{
			hubs.Remove(hub);
		}

		public int Count {
			get { return hubs.Count; }
		}

		public void Save()
		{
			FileStream fs = new FileStream(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Hubs.txt"), FileMode.Create);
			StreamWriter sw = new StreamWriter(fs);
			foreach (string hub in hubs)
				sw.WriteLine(hub);

			sw.Close();
			fs.Close();
		}

		public void Load()
		{
			string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Hubs.txt");
			if (!File.Exists(path))
				return;

			hubs.Clear();

			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(fs);

			string all = sr.ReadToEnd();
			hubs.AddRange(all.Split('\n'));
				
			sr.Close();
			fs.Close();

			for (int i = 0; i < hubs.Count; i++)
			{
				hubs[i] = hubs[i].Trim();
				if (hubs[i].Length == 0)
				{
					hubs.RemoveAt(i);
					// Stepping back re-checks the entry that slid into slot i, so two blank lines
					// in a row are both removed.
					i--;
				}
			}
		}

		#region IEnumerable<string> Members

		public IEnumerator<string> GetEnumerator()
		{
			return hubs.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return hubs.GetEnumerator();
		}

		#endregion
	}
}
