///StringTable class for using localized strings imported from csv data.
///
/// - csv data must have this form:
///   - rows are separated by '|', cells by ','
///   - first row: a key column followed by SystemLanguage names ex. "English", "French"
///   - second+ rows: the key followed by one value per language
///   - cells that contain commas are enclosed in quotes
///--------------------------------------------------------------------------

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds one static table of localized strings. ImportCSV parses csv into a new StringTableData and
/// writes it as XML. Load and LoadDefault read that XML back from a TextAsset. ReadString looks
/// values up, first loading the default resource if Data is still null.
/// </summary>
public class StringTable
{
	/// <summary>
	/// Resources path, without file extension, that LoadDefault passes to Resources.Load.
	/// </summary>
	public static string DefaultLocation = "Lang/StringTable";

	/// <summary>
	/// Keys and Langs act as parallel indexes: Values[k][l] is the string for Keys[k] in Langs[l].
	/// </summary>
	public class StringTableData
	{
		public List<SystemLanguage> Langs { get; private set; }
		public List<string> Keys { get; private set; }
		public List<List<string>> Values { get; private set; }

		public StringTableData ()
		{
			Langs = new List<SystemLanguage>();
			Keys = new List<string>();
			Values = new List<List<string>>();
		}

		/// <summary>
		/// Finds both positions by equality search. Example: Langs = [English, French] and "Hi" is
		/// Keys[2], so ["Hi", French] reads Values[2][1]. Missing rows and cells are first padded
		/// with empty lists and "", so even a read can grow Values. An unknown key gives "". A
		/// known key with an unregistered language falls back to cell 0, the first language, when
		/// the row has any cells.
		/// </summary>
		public string this [string key, SystemLanguage lang]
		{
			get
			{
				int ki = Keys.FindIndex (delegate (String Key)
				{
					return Key == key;
				});

				int li = Langs.FindIndex (delegate (SystemLanguage Lang)
				{
					return Lang == lang;
				});

				if (ki > -1)
				{
					while ( ki >= Values.Count )
						Values.Add ( new List<string>() );

					if (li > -1)
					{
						while ( li >= Values [ki].Count )
							Values [ki].Add ( "" );

						return Values [ki] [li];
					}
					else if (Langs.Count > 0 && Values [ki].Count > 0)
						return Values [ki] [0];
				}

				return "";
			}
			set
			{
				int ki = Keys.FindIndex (delegate (String Key)
				{
					return Key == key;
				});

				int li = Langs.FindIndex (delegate (SystemLanguage Lang)
				{
					return Lang == lang;
				});

				if (ki > -1)
				{
					while (ki >= Values.Count)
						Values.Add (new List<string>());

					if (li > -1)
					{
						while (li >= Values[ki].Count)
							Values[ki].Add ("");

						Values[ki][li] = value;
					}
				}
			}
		}

		/// <summary>
		/// Index-based access used by Import, padding the same way. Writing cell 3 of an empty row
		/// leaves cells 0 to 2 as "".
		/// </summary>
		string this [int keyindex, int langindex]
		{
			get
			{
				while (keyindex >= Values.Count)
					Values.Add (new List<string>());

				while (langindex >= Values[keyindex].Count)
					Values[keyindex].Add ("");

				return Values[keyindex][langindex];
			}
			set
			{
				while (keyindex >= Values.Count)
					Values.Add (new List<string>());

				while (langindex >= Values[keyindex].Count)
					Values[keyindex].Add ("");

				Values[keyindex][langindex] = value;
				Debug.Log (value);
			}
		}

		/// <summary>
		/// Duplicates are skipped, so each key keeps the index that selects its row in Values.
		/// </summary>
		public void AddKey (string key)
		{
			if (!Keys.Contains (key))
				Keys.Add (key);
		}

		public void AddLang (SystemLanguage lang)
		{
			if (!Langs.Contains (lang))
				Langs.Add (lang);
		}

		/// <summary>
		/// Every '|' starts a new row, even inside quotes. Header cells after the first must be
		/// exact SystemLanguage names, or Enum.Parse throws.
		/// </summary>
		public void Import (string csv)
		{
			string[] lines = csv.Split ('|');

			// Lang
			string[] csvbits = lines[0].Split ( ',' );
			// Starts at 1 to skip the key column's header cell.
			for (int bits = 1; bits < csvbits.Length; bits++)
				AddLang ( (SystemLanguage)Enum.Parse ( typeof (SystemLanguage), csvbits[bits] ) );

			// Keys
			for (int rows = 1; rows < lines.Length; rows++)
			{
				csvbits = lines[rows].Split ( ',' );
				AddKey (csvbits[0]);

				// Counts stored values, not split pieces, so a quoted cell rebuilt from several
				// pieces still takes one language slot.
				int langindex = 0;
				for (int bits = 1; bits < csvbits.Length; bits++)
				{
					string cell = csvbits[bits];

					if (cell.Length > 0 && cell[0] == '"')
					{
						// Rejoins pieces until one ends in a quote. Example: pieces `"a` and ` b"`
						// become `"a, b"`, then `a, b`. A lone `"` doesn't count as closed, and
						// the loop stops at the row's last piece.
						while ( (cell.Length < 2 || cell[cell.Length - 1] != '"') && bits + 1 < csvbits.Length )
							cell += "," + csvbits[++bits];

						// Removes every quote character, including ones inside the text.
						cell = cell.Replace ("\"", "");
					}

					// The key's position in Keys picks the value list, so a repeated key's later row
					// replaces its earlier values.
					this[Keys.IndexOf (csvbits[0]), langindex - 0] = cell;
					langindex++;
				}
			}
		}
	}

	/// <summary>
	/// Null until Load, ImportCSV or LoadDefault sets it. LangCount, KeysCount and the static
	/// AddKey and AddLang use it without the null check that ReadString does.
	/// </summary>
	public static StringTableData Data { get; private set; }
	/// <summary>
	/// Language used by the one-argument ReadString.
	/// </summary>
	public static SystemLanguage CurrentLang;

	public static int LangCount
	{
		get { return Data.Langs.Count; }
	}

	public static int KeysCount
	{
		get { return Data.Keys.Count; }
	}

	/// <summary>
	/// Replaces the current table, then overwrites the file with its XML.
	/// </summary>
	public static void ImportCSV (string csv, string file)
	{
		Data = new StringTableData();
		Data.Import (csv);
				
		Save (file);
	}

	/// <summary>
	/// Overwrites the file, since append is false, with Data as UTF-8 XML.
	/// </summary>
	public static void Save (string file)
	{
		TextWriter textWriter = new StreamWriter (file, false, Encoding.UTF8);
		XmlSerializer serializer = new XmlSerializer (typeof (StringTableData));
		serializer.Serialize (textWriter, Data);
		textWriter.Close();
	}

	/// <summary>
	/// Writes an empty table and leaves Data unchanged.
	/// </summary>
	public static void Create (string file)
	{
		TextWriter textWriter = new StreamWriter (file, false, Encoding.UTF8);
		XmlSerializer serializer = new XmlSerializer (typeof (StringTableData));
		serializer.Serialize (textWriter, new StringTableData());
		textWriter.Close();
	}

	/// <summary>
	/// Returns false on any read or deserialize failure, and Data then keeps its previous value.
	/// The reader settings prohibit DTDs and set no resolver.
	/// </summary>
	public static bool Load (TextAsset data)
	{
		MemoryStream stream = new MemoryStream ( data.bytes );
		XmlSerializer dataSerializer = new XmlSerializer (typeof (StringTableData));

		try
		{
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			using (XmlReader reader = XmlReader.Create (stream, settings))
				Data = (StringTableData)dataSerializer.Deserialize (reader);
		}
		catch (Exception e)
		{
			stream.Close();
			return false;
		}
		stream.Close();

		return true;
	}

	public static void LoadDefault ()
	{
		TextAsset asset = Resources.Load (DefaultLocation, typeof (TextAsset)) as TextAsset;
		// A missing or unreadable table gives an empty one, so reads return "" and don't load again.
		if ((asset == null || !Load (asset)) && StringTable.Data == null)
			StringTable.Data = new StringTableData();
	}

	public static void AddKey (string key)
	{
		if (!Data.Keys.Contains (key))
			Data.Keys.Add (key);
	}

	public static void AddLang (SystemLanguage lang)
	{
		if (!Data.Langs.Contains ( lang ))
			Data.Langs.Add ( lang );
	}

	/// <summary>
	/// After LoadDefault, Data is never null, so the indexer call is reached.
	/// </summary>
	public static string ReadString (string key, SystemLanguage lang)
	{
		if (Data == null)
			LoadDefault();

		return Data[key, lang];
	}

	public static string ReadString (string key)
	{
		return ReadString (key, CurrentLang);
	}

	/// <summary>
	/// Reads the value in the operating system's language.
	/// </summary>
	public static string ReadSytemString (string key)
	{
		return ReadString (key, Application.systemLanguage);
	}
}

/// <summary>
/// This class is used to localize a string in the inspector and read it on a playmode from StringTable class
/// </summary>

[Serializable]
public class stString
{
	public string Key;
	public SystemLanguage Lang;
	/// <summary>
	/// Chooses the language source used by StringLang and ToString.
	/// </summary>
	public LangSetting Settings;

	/// <summary>
	/// UserSettings gives CurrentLang, System gives Application.systemLanguage, and any other
	/// setting gives the Lang field.
	/// </summary>
	public SystemLanguage StringLang
	{
		get
		{
			switch (Settings)
			{
				case LangSetting.UserSettings: return StringTable.CurrentLang;
				case LangSetting.System: return Application.systemLanguage;
				default: return Lang;
			}
		}
	}

	override
	public string ToString ()
	{
		switch (Settings)
		{
			case LangSetting.UserSettings: return StringTable.ReadString ( Key );
			case LangSetting.System: return StringTable.ReadSytemString ( Key );
			default: return StringTable.ReadString ( Key, Lang );
		}
	}

	public string ToString (SystemLanguage lang)
	{
		return StringTable.ReadString ( Key, lang );
	}

	/// <summary>
	/// Parses case-insensitively, so "french" gives French. Text that fails to parse is logged and
	/// gives Unknown.
	/// </summary>
	public static SystemLanguage SearchLang (string lang)
	{
		try
		{ return (SystemLanguage)Enum.Parse ( typeof (SystemLanguage), lang, true ); }
		catch (Exception e)
		{
			Debug.Log ( e.Message + " in lang: " + lang );
			return SystemLanguage.Unknown;
		}
	}
}
