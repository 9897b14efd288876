// Resources "Lang/StringTable" (the string table as StringTable.Save writes it) and "Meshes" (the baked bush mesh).
using UnityEngine;

public static class UtilityAssets
{
	// BushGenerator asks BakedMeshManager for "<parent>-<name>": a BushGenerator named "Bushes" under "Scenery".
	public const string BushMesh = "Scenery-Bushes";

	// Values[k][l] is Keys[k] in Langs[l].
	const string Table =
		"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
		"<StringTableData xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n" +
		"\t<Langs><SystemLanguage>Spanish</SystemLanguage><SystemLanguage>English</SystemLanguage><SystemLanguage>French</SystemLanguage></Langs>\n" +
		"\t<Keys><string>play</string><string>shop</string><string>coins</string></Keys>\n" +
		"\t<Values>\n" +
		"\t\t<ArrayOfString><string>Jugar</string><string>Play</string><string>Jouer</string></ArrayOfString>\n" +
		"\t\t<ArrayOfString><string>Tienda</string><string>Shop</string><string>Boutique</string></ArrayOfString>\n" +
		"\t\t<ArrayOfString><string>Monedas</string><string>Coins</string><string>Pièces</string></ArrayOfString>\n" +
		"\t</Values>\n" +
		"</StringTableData>\n";

	public static void Register()
	{
		TextAsset table = new TextAsset(Table);
		table.name = "StringTable";
		UnityPlayer.RegisterAsset(StringTable.DefaultLocation, table);

		Mesh bushes = new Mesh();
		bushes.name = BushMesh;
		UnityPlayer.RegisterAsset("Meshes/" + BushMesh, bushes);
	}
}
