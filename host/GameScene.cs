// placeholder
using UnityEngine;

public static class GameScene
{
	public static void Register()
	{
	}
}
