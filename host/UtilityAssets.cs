// placeholder
using UnityEngine;

public static class UtilityAssets
{
	public static void Register()
	{
	}
}
