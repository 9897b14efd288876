// Resources "Audio/SFX/…" and "Audio/Music/…": a silent clip for every sound the code names.
using UnityEngine;

/// <summary>
/// Register adds every clip each time it is called, so the host calls it once from
/// GameHost.Register, before any scene asks for a sound.
/// </summary>
public static class AudioAssets
{
	/// <summary>
	/// The names carry no folder prefix: the registration loop adds "Audio/SFX/", and each clip
	/// keeps the bare name.
	/// </summary>
	static readonly string[] Effects =
	{
		"alrator_sfx_alratorVitaminas", "alrator_sfx_barrida", "alrator_sfx_botones", "alrator_sfx_caida",
		"alrator_sfx_choque", "alrator_sfx_choque_autos", "alrator_sfx_compraRealizada", "alrator_sfx_estrellas",
		"alrator_sfx_jetta", "alrator_sfx_pesero", "alrator_sfx_poder_agarrarPoderes",
		"alrator_sfx_poder_choque_EscudoMegaAlrator", "alrator_sfx_poder_escudo_fin", "alrator_sfx_poder_escudo_inicio",
		"alrator_sfx_poder_escudo_loop", "alrator_sfx_poder_iman_fin", "alrator_sfx_poder_iman_inicio",
		"alrator_sfx_poder_iman_loop", "alrator_sfx_swipes", "alrator_sfx_vocho",
		"alrator_voces_bombero", "alrator_voces_charro", "alrator_voces_corredor", "alrator_voces_cupido",
		"alrator_voces_santa", "alrator_voces_normal", "alrator_voces_esquivar_1", "alrator_voces_esquivar_2",
		"alrator_voces_esquivar_3", "alrator_voces_esquivar_4", "alrator_voces_general_1", "alrator_voces_general_2",
		"alrator_voces_general_3", "alrator_voces_general_4", "alrator_voces_general_5", "alrator_voces_general_6",
		"alrator_voces_general_7", "alrator_voces_general_8", "alrator_voces_general_9", "alrator_voces_general_10",
		"alrator_voces_general_11", "alrator_voces_general_12", "alrator_voces_general_13",
		"alrator_voces_objetivoCompletado_01", "alrator_voces_objetivoCompletado_02",
		"alrator_voces_perder_CochesChocados", "alrator_voces_perder_barricadaAlta", "alrator_voces_perder_barricadaBaja",
		"alrator_voces_perder_cupido", "alrator_voces_perder_jetta", "alrator_voces_perder_tacos",
		"alrator_voces_perder_vocho", "voice_3starFinish", "voice_activateSamurai", "voice_alratorVolador",
		"voice_ayAsombrado", "voice_buyAstronaut", "voice_buyAztec", "voice_buySamuraiPower", "voice_buySamuraiSuit",
		"voice_buyTipico", "voice_crashTacos", "voice_llegue", "voice_llegueLoLogre", "voice_loLogre",
		"voice_ouchMeDolio", "voice_quienPusoEsto", "voice_startAstronaut", "voice_startAztec", "voice_startTipico",
		"voice_superVitaminas"
	};

	/// <summary>
	/// Music tracks registered under "Audio/Music/". Car.Start and the REV environment pick them by
	/// these exact names, for example "DrAlrator_Musica_Corredor".
	/// </summary>
	static readonly string[] Music =
	{
		"CybeRex_Musica_Menu_Draft", "DrAlrator_Musica_Bombero", "DrAlrator_Musica_Charro", "DrAlrator_Musica_Corredor",
		"DrAlrator_Musica_Cupido", "DrAlrator_Musica_Normal_Draft1", "DrAlrator_Musica_Playa", "DrAlrator_Musica_Santa"
	};

	public static void Register()
	{
		foreach (string name in Effects)
		{
			// Build.Clip makes seconds × 1000 mono samples at 1000 Hz. For 1f that is 1000
			// samples, one second, under a path such as "Audio/SFX/alrator_sfx_botones".
			UnityPlayer.RegisterAsset("Audio/SFX/" + name, Build.Clip(name, 1f));
		}
		foreach (string name in Music)
		{
			// At 120f, Build.Clip gives 120000 samples, so a track lasts two minutes of simulated
			// time before it ends or loops.
			UnityPlayer.RegisterAsset("Audio/Music/" + name, Build.Clip(name, 120f));
		}
	}
}
