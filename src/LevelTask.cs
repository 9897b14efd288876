/*
 * Defines a serializable player task that is judged by how much a game stat grows during a
 * session, not by the stat's absolute value. StartTracking records the current stat in
 * PreviousValue. Completed, GetProgress and GetMaxProgressForLevel then subtract that snapshot
 * from the live stat, so StartTracking has to run at the start of each session. GetStatValue is
 * the single place that maps a TaskType to its counter: the coin balance, a field of
 * UserDataManager.globalTriggerData, the total distance or the game score. GetDescription and
 * GetSprite map the same TaskType to Spanish text and to an icon under Resources.
 */
using UnityEngine;
using System;

/// <summary>
/// Tasks that the player has to do withing a Level. They use the stats tracked through the session.
/// </summary>
[Serializable]
public class LevelTask
{
	/// <summary>
	/// Stat that is being checked
	/// </summary>
	public TaskType Type;

    /// <summary>
    /// The constructor sets this to Global, and no method of this class reads it.
    /// </summary>
    public TaskCondition Condition;

	/// <summary>
	/// Value that needs to be reached during a session
	/// </summary>
	public int targetValue;

	/// <summary>
	/// Chance to increase the target value when
	/// the user complets a mission.
	/// </summary>
	public float increaseChance;

	/// <summary>
	/// The stat value at the start of a session/mission
	/// </summary>
	[NonSerialized]
	public int PreviousValue;

	/// <summary>
	/// A scratch buffer that only GetDescription uses. It is overwritten on every call.
	/// </summary>
	private string tempString;

	/// <summary>
	/// Creates an empty LevelTask
	/// </summary>
	public LevelTask()
	{
		// Defaults: a coin task with target 0. Because the delta is never below 0 at the start of
		// tracking, Completed reports true for an untouched default task as soon as tracking
		// begins.
		Type = TaskType.coinHits;
        Condition = TaskCondition.Global;
		targetValue = 0;
		increaseChance = 0f;
	}

	/// <summary>
	/// Called when a Session starts. For tracking the values, based on
	/// when the level message session begins.
	/// </summary>
	public void StartTracking()
	{
		// Takes a snapshot of the stat through the same TaskType mapping that Completed and
		// GetProgress use later. As a result, the baseline and the live value always come from the
		// same counter.
		PreviousValue = GetStatValue();
	}

    /// <summary>
    /// Check if the target value was achieved during a Session.
    /// </summary>
    /// <returns></returns>
    public bool Completed() {
        // Do not just check if values was greater than target. Check the difference.
        return (GetStatValue() - PreviousValue >= targetValue);
	}

	/// <summary>
	/// Gets the description of the task.
	/// </summary>
	/// <returns>The task description.</returns>
	public string GetDescription()
	{
		// Reset first, so that a TaskType with no case below returns an empty string instead of
		// the previous description.
		tempString = "";

		// Most cases choose singular wording when targetValue is exactly 1 and otherwise put the
		// number into plural wording. For example, coinHits with targetValue 5 produces "RECOLECTA
		// 5 SIMIVITAMINAS". Zero and negative targets take the plural branch.
		switch(Type)
		{
            case TaskType.coinHits:
                tempString = (targetValue == 1) ? "RECOLECTA 1 SMIVITAMINA" : "RECOLECTA " + targetValue + " SIMIVITAMINAS";
                break;
            case TaskType.bigCoinHits:
                tempString = (targetValue == 1) ? "RECOLECTA 1 SMIVITAMINA GRANDE" : "RECOLECTA " + targetValue + " SIMIVITAMINAS GRANDES";
                break;
            case TaskType.jumpedTacos:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 PUESTO DE TACOS" : "BRINCA " + targetValue + " VECES PUESTOS DE TACOS";
                break;
            case TaskType.jumpedVallasBajas:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 VALLA BAJA" : "BRINCA " + targetValue + " VECES LAS VALLAS BAJAS";
                break;
            case TaskType.jumpedVochos:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 AUTO NARANJA" : "BRINCA " + targetValue + " VECES AUTOS NARANJAS";
                break;
            case TaskType.jumpedJettas:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 AUTO MORADO" : "BRINCA " + targetValue + " VECES AUTOS MORADOS";
                break;
            case TaskType.nearMissVochos:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 AUTO NARANJA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES AUTOS NARANJAS";
                break;
            case TaskType.nearMissJettas:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 AUTO MORADO" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES AUTOS MORADOS";
                break;
            case TaskType.nearMissPeseros:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 TRANSPORTE PÚBLICO" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES TRANSPORTE PÚBLICO";
                break;
            case TaskType.nearMissTacos:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 PUESTO DE TACOS" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES PUESTOS DE TACOS";
                break;
            case TaskType.nearMissVallaAlta:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 VALLA ALTA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES VALLAS ALTAS";
                break;
            case TaskType.nearMissVallaBaja:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 VALLA BAJA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES VALLAS BAJAS";
                break;
            case TaskType.runMeters:
                // Distance and score have no singular branch, so a target of 1 still reads as
                // "CORRE 1 METROS".
                tempString = "CORRE " + targetValue + " METROS";
                break;
            case TaskType.scorePoints:
                tempString = "ALCANZA UNA PUNTUACION DE " + targetValue;
                break;
            case TaskType.VallaAltaSlide:
                tempString = (targetValue == 1) ? "PASA POR DEBAJO DE 1 VALLA ALTA" : "PASA POR DEBAJO DE " + targetValue + " VALLAS ALTAS";
                break;
            case TaskType.AngelReached:
                tempString = (targetValue == 1) ? "PASA A LADO DEL ÁNGEL DE LA INDEPENDENCIA" : "PASA A LADO DEL ÁNGEL DE LA INDEPENDENCIA " + targetValue + " VECES";
                break;
            case TaskType.BellasArtesReached:
                tempString = (targetValue == 1) ? "PASA A LADO DE BELLAS ARTES" : "PASA A LADO DE BELLAS ARTES " + targetValue + " VECES";
                break;
            case TaskType.breakableObstacleHits:
                tempString = (targetValue == 1) ? "DESTRUYE UN OBJETO" : "DESTRUYE " + targetValue + " OBJETOS";
                break;
            // BEACH
            case TaskType.jumpMayanCalendar:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 CALENDARIO MAYA" : "BRINCA " + targetValue + " VECES CALENDARIOS MAYA";
                break;
            case TaskType.nearMissMayanCalendar:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 CALENDARIO MAYA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES CALENDARIOS MAYA";
                break;
            case TaskType.nearMissMask:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 MÁSCARA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES MÁSCARAS";
                break;
            case TaskType.slideBeachSign:
                tempString = (targetValue == 1) ? "PASA POR DEBAJO DE 1 SEÑAL DE PLAYA" : "PASA POR DEBAJO DE " + targetValue + " SEÑALES DE PLAYA";
                break;
            case TaskType.nearMissBeachSign:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 SEÑAL DE PLAYA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES SEÑALES DE PLAYA";
                break;
            case TaskType.jumpJetSki:
                tempString = (targetValue == 1) ? "BRINCA SOBRE 1 JET SKI" : "BRINCA " + targetValue + " VECES JETS SKI";
                break;
            case TaskType.nearMissJetSki:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 JET SKI" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES JETS SKI";
                break;
            case TaskType.nearMissJeep:
                tempString = (targetValue == 1) ? "ESQUIVA AL ÚLTIMO MOMENTO 1 CAMIONETA" : "ESQUIVA AL ÚLTIMO MOMENTO " + targetValue + " VECES CAMIONETAS";
                break;
            case TaskType.ChichenItzaReached:
                tempString = (targetValue == 1) ? "PASA A LADO DE CHICHÉN ITZÁ" : "PASA A LADO DE CHICHÉN ITZÁ " + targetValue + " VECES";
                break;
            case TaskType.NohochMulReached:
                tempString = (targetValue == 1) ? "PASA A LADO DE NOHOCH MUL" : "PASA A LADO DE NOHOCH MUL " + targetValue + " VECES";
                break;
		}
		// Types without a case, including any added to TaskType later, fall through and return the
		// empty string set above.
		return tempString;
	}

    /// <summary>
    /// Gets the progress of the target value for a given Level Session
    /// </summary>
    /// <returns>The progress.</returns>
    public float GetProgress(int relative = 0) {
        // Mathf.InverseLerp maps the session delta onto relative..targetValue and clamps the
        // result to 0..1. Example: PreviousValue 10, live stat 25 and targetValue 30 give a delta
        // of 15 and a progress of 0.5; with relative 10 the same numbers give (15-10)/(30-10) =
        // 0.25. When relative equals targetValue, InverseLerp returns 0.
        return Mathf.InverseLerp(relative, targetValue, GetStatValue() - PreviousValue);                                             
    }

	/// <summary>
	/// Gets the value that should be the maximum progress bar width
	/// </summary>
	/// <returns>The max progress for level.</returns>
	public int GetMaxProgressForLevel()
	{
		// Returns the raw, unclamped session delta. Unlike GetProgress, this value can exceed
		// targetValue, or fall below 0 if the stat drops during the session.
		return GetStatValue() - PreviousValue;
	}

	/// <summary>
	/// Gets the Stat value that is used for checking if the task is completed.
	/// </summary>
	/// <returns>The stat value.</returns>
	protected int GetStatValue()
	{
		// The trigger data is read once per call. Every case except coins, distance and score
		// reads a counter from this object.
		EnvironmentTriggerData triggerData = UserDataManager.globalTriggerData;

		switch(Type)
		{
			// Coin tasks read the player's coin balance rather than a trigger counter, so anything
			// else that changes the balance during a session also changes this task's delta.
			case TaskType.coinHits: return UserDataManager.Coins;
			case TaskType.bigCoinHits: return triggerData.bigCoinHits;
			case TaskType.jumpedTacos: return triggerData.jumpedTacos;
			case TaskType.jumpedVallasBajas: return triggerData.jumpedVallaBaja;
			case TaskType.jumpedVochos: return triggerData.jumpedVochos;
			case TaskType.jumpedJettas: return triggerData.jumpedJettas;
			case TaskType.nearMissVochos: return triggerData.nearMissVocho;
			case TaskType.nearMissJettas: return triggerData.nearMissJetta;
            case TaskType.nearMissPeseros: return triggerData.nearMissPesero;
			case TaskType.nearMissTacos: return triggerData.nearMissTacos;
			case TaskType.nearMissVallaAlta: return triggerData.nearMissVallaAlta;
			case TaskType.nearMissVallaBaja: return triggerData.nearMissVallaBaja;
            case TaskType.VallaAltaSlide: return triggerData.vallaAltaSlide;
            case TaskType.AngelReached: return triggerData.angelReached;
            case TaskType.BellasArtesReached: return triggerData.bellasArtesReachedn;
			// Distance and score are cast to int, which drops the fractional part. For example,
			// 123.9 meters counts as 123.
			case TaskType.runMeters: return (int)MonoSingleton<UserDataManager>.Instance.gameProgress.totalDistance;
			case TaskType.scorePoints: return (int)GameManager.Score;

                // BEACH
            case TaskType.ChichenItzaReached: return triggerData.chichenItzaReached;
            case TaskType.NohochMulReached: return triggerData.nohochMulReached;
            case TaskType.nearMissMayanCalendar: return triggerData.nearMissMayanCalendar;
            case TaskType.nearMissMask: return triggerData.nearMissMask;
            case TaskType.nearMissBeachSign: return triggerData.nearMissBeachSign;
            case TaskType.nearMissJetSki: return triggerData.nearMissJetSki;
            case TaskType.nearMissJeep: return triggerData.nearMissJeep;
            case TaskType.slideBeachSign: return triggerData.slideBeachSign;
            case TaskType.jumpMayanCalendar: return triggerData.jumpedMayanCalendar;
            case TaskType.jumpJetSki: return triggerData.jumpedJetSki;
		}

		// Any TaskType without a case reads 0 both at StartTracking and afterwards, so its delta
		// stays 0.
		return 0;
	}

    /// <summary>
    /// Gets the icon for the task
    /// </summary>
    /// <returns>The sprite.</returns>
    public Sprite GetSprite() {

        // Each call loads the sprite through Resources.Load. The result is not cached here, so
        // callers that draw often should keep the returned sprite.
        switch (Type) {
            case TaskType.jumpedJettas: return Resources.Load<Sprite>("MissionIcons/JumpCar");
            case TaskType.jumpedVochos: return Resources.Load<Sprite>("MissionIcons/JumpVocho");
            case TaskType.jumpedVallasBajas: return Resources.Load<Sprite>("MissionIcons/JumpVallaBaja");
            case TaskType.jumpedTacos: return Resources.Load<Sprite>("MissionIcons/JumpTacos");

            case TaskType.coinHits: return Resources.Load<Sprite>("MissionIcons/CoinsCollect");
            case TaskType.bigCoinHits: return Resources.Load<Sprite>("MissionIcons/BigCoinsCollect");

            case TaskType.nearMissJettas: return Resources.Load<Sprite>("MissionIcons/AvoidCar");
            case TaskType.nearMissPeseros: return Resources.Load<Sprite>("MissionIcons/AvoidPecero");
            case TaskType.nearMissTacos: return Resources.Load<Sprite>("MissionIcons/AvoidTacos");
            case TaskType.nearMissVochos: return Resources.Load<Sprite>("MissionIcons/AvoidVocho");
            case TaskType.nearMissVallaBaja: return Resources.Load<Sprite>("MissionIcons/AvoidVallaBaja");
            case TaskType.nearMissVallaAlta: return Resources.Load<Sprite>("MissionIcons/AvoidVallaAlta");
            case TaskType.VallaAltaSlide: return Resources.Load<Sprite>("MissionIcons/SlideValla");

            case TaskType.runMeters: return Resources.Load<Sprite>("MissionIcons/RunMeters");
            case TaskType.AngelReached: return Resources.Load<Sprite>("MissionIcons/AngelReached");
            case TaskType.BellasArtesReached: return Resources.Load<Sprite>("MissionIcons/BellasArtesReached");

            // BEACH
            case TaskType.jumpMayanCalendar: return Resources.Load<Sprite>("MissionIcons/Beach/CalendarJump");
            case TaskType.nearMissMayanCalendar: return Resources.Load<Sprite>("MissionIcons/Beach/CalendarAvoid");
            case TaskType.nearMissMask: return Resources.Load<Sprite>("MissionIcons/Beach/MaskAvoid");
            case TaskType.slideBeachSign: return Resources.Load<Sprite>("MissionIcons/Beach/BeachSignSlide");
            case TaskType.nearMissBeachSign: return Resources.Load<Sprite>("MissionIcons/Beach/BeachSignAvoid");
            case TaskType.jumpJetSki: return Resources.Load<Sprite>("MissionIcons/Beach/JetskiJump");
            case TaskType.nearMissJetSki: return Resources.Load<Sprite>("MissionIcons/Beach/JetskiAvoid");
            case TaskType.nearMissJeep: return Resources.Load<Sprite>("MissionIcons/Beach/JeepAvoid");
            case TaskType.ChichenItzaReached: return Resources.Load<Sprite>("MissionIcons/Beach/ChichenItza");
            case TaskType.NohochMulReached: return Resources.Load<Sprite>("MissionIcons/Beach/NohochMul");
        }

        // This is the fallback icon for types without a case, for example scorePoints and
        // breakableObstacleHits.
        return Resources.Load<Sprite>("MissionIcons/CoinsCollect");
    }
}
