// placeholder
using UnityEngine;

public static class LegacyScenes
{
	public static void Register()
	{
	}
}
