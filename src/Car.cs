/*
 * Runs the player's character along a chain of track segments and handles its crash, stunt and
 * power-up behaviour. Start builds extra finite-state-machine states, then TrackPositionUpdate
 * turns speed into distance each frame, carries overshoot into the next segment and places the
 * transform on the segment's loft, triggering stunts, splits and camera moves along the way.
 * Shield, magnet, crash mode, super vitaminas, floating and samurai sword each cancel the others
 * before starting and share the immunity field and the single HUD timer. Most of them run as
 * coroutines started and stopped by string name, while the magnet runs on an energy value that
 * EffectsAndVisualsUpdate counts down. Near misses are checked on lane switches and feed the
 * mission counters in UserDataManager.globalTriggerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Car : BaseCar
{
	/// <summary>
	/// Seeds the static shieldDuration, which ShieldCoroutine and the HUD timer read; the other
	/// *_BASE constants below seed their statics the same way.
	/// </summary>
	public const float SHIELD_DURATION_BASE = 5f;

	public const float MAGNET_DURATION_BASE = 10f;

	public const float CRASH_MODE_DURATION_BASE = 7f;

	public const float CRASH_FILL_BASE = 0.1f;

	public const int MULTIPLIER_BASE = 1;

	public const float BOOST_DURATION = 0.5f;

	public const int BOOST_DURATIONPU = 4;

	/// <summary>
	/// Clamps the index into alratorNames, so -1 loads entry 0 and 99 loads entry 9 of the ten
	/// names. The clone is renamed to the bare name, dropping Unity's "(Clone)" suffix, so that
	/// index(Car) and the name checks in Start and IntroWaveOnEnter can match it.
	/// </summary>
	public static Car Load(int index)
	{
		index = Mathf.Clamp(index, 0, Car.alratorNames.Length - 1);
		GameObject carObject = UnityEngine.Object.Instantiate(Resources.Load("Characters/" + Car.alratorNames[index], typeof(GameObject))) as GameObject;
		Car car = carObject.GetComponent<Car>();
		car.name = Car.alratorNames[index];
		return car;
	}

	/// <summary>
	/// These members all forward to upgradeManager's active upgrade set, so they change whenever
	/// that manager switches sets.
	/// </summary>
	public CarStats stats
	{
		get
		{
			return this.upgradeManager.activeUpgradeSet.stats;
		}
	}

	public int activeUpgradeIndex
	{
		get
		{
			return this.upgradeManager.activeUpgradeIndex;
		}
	}

	public UpgradeManager.UpgradeSet activeUpgradeSet
	{
		get
		{
			return this.upgradeManager.activeUpgradeSet;
		}
	}

	public void SetActiveUpgradeSet(int index)
	{
	}

	public GameObject[] GetNewPartsForUpgradeSet(UpgradeManager.UpgradeSet upgradeSet)
	{
		return this.upgradeManager.GetNewPartsForUpgradeSet(upgradeSet);
	}

	public int upgradeCount
	{
		get
		{
			return this.upgradeManager.upgradeCount;
		}
	}

	/// <summary>
	/// Returns -1 when the name is not in alratorNames, for example on a clone that still carries
	/// the "(Clone)" suffix; cars created through Load match.
	/// </summary>
	public static int index(Car car)
	{
		return Array.IndexOf<string>(Car.alratorNames, car.name);
	}

	public static int index(string carName)
	{
		return Array.IndexOf<string>(Car.alratorNames, carName);
	}

	protected override void Start()
	{
		base.landDelegate = new SimpleDelegate(this.DisableAirBoostParticles);
		base.Start();
		// The music is chosen by substring of the object name in this order, and the first match
		// wins. Only characters that match none fall back to the level environment (beach) or to
		// the default track.
		if (base.name.Contains("Bombero"))
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Bombero", true);
		}
		else if (base.name.Contains("Cupido"))
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Cupido", true);
		}
		else if (base.name.Contains("Charro"))
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Charro", true);
		}
		else if (base.name.Contains("Corredor"))
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Corredor", true);
		}
		else if (base.name.Contains("Santa"))
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Santa", true);
		}
		else if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Environment == MapEnvironments.Beach)
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Playa", true);
		}
		else
		{
			AudioManager.PlayMusic("DrAlrator_Musica_Normal_Draft1", true);
		}
		// The check uses the GameObject name: a bought car gets light intensity 1, any other gets
		// 0.5.
		if (MonoSingleton<UserDataManager>.Instance.gameProgress.buyedCarNames.Contains(base.gameObject.name))
		{
			this.lightIntensity = 1f;
		}
		else
		{
			this.lightIntensity = 0.5f;
		}
		// The default is the current color written as three comma-separated values, in the
		// invariant culture so that a locale with comma decimals does not split it differently.
		string colorString = PlayerPrefs.GetString(base.name + " color", string.Format(CultureInfo.InvariantCulture, "{0:0.00}, {1:0.00}, {2:0.00}", this.color.r, this.color.g, this.color.b));
		// float.Parse with the invariant culture allows leading white space, so the space after
		// each comma parses. A saved string with fewer than three parts makes the indexing below
		// throw.
		string[] colorParts = colorString.Split(new char[]
		{
			','
		});
		this.color = new Color(float.Parse(colorParts[0], CultureInfo.InvariantCulture), float.Parse(colorParts[1], CultureInfo.InvariantCulture), float.Parse(colorParts[2], CultureInfo.InvariantCulture));
		this.SetupStates();
		// This returns at once unless doubleCoinerEnabled is set, so at start it only clears an
		// effect that is still active.
		this.DisableSuperVitaminas();
	}

	/// <summary>
	/// Creates four effect objects from Resources and hides each one. Magnet, shield and barrer are
	/// parented to stuntTransform so they follow the stunt's height and rotation; crecer is
	/// parented to carChild so it follows the lane offset instead.
	/// </summary>
	protected override void InitEffects()
	{
		base.InitEffects();
		this.magnet = (UnityEngine.Object.Instantiate(Resources.Load("Effects/PowerUps/iman dr")) as GameObject);
		this.magnet.transform.parent = this.stuntTransform;
		this.magnet.transform.localScale = Vector3.one;
		this.magnet.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		this.magnet.SetActive(false);
		this.shield = (UnityEngine.Object.Instantiate(Resources.Load("Effects/PowerUps/escudo dr")) as GameObject);
		this.shield.transform.parent = this.stuntTransform.transform;
		this.shield.transform.localPosition = new Vector3(0f, 0.33f, 0f);
		this.SetParticleSystemsEnabled(this.shield.transform, false);
		this.barrer = (UnityEngine.Object.Instantiate(Resources.Load("Effects/Regular/derrapar Dr")) as GameObject);
		this.barrer.transform.parent = this.stuntTransform.transform;
		this.barrer.transform.localPosition = new Vector3(0.3f, 0.3f, -0.2f);
		this.barrer.SetActive(false);
		this.crecer = (UnityEngine.Object.Instantiate(Resources.Load("Effects/PowerUps/crecer")) as GameObject);
		this.crecer.transform.parent = this.carChild.transform;
		this.crecer.transform.localPosition = new Vector3(0f, 1f, -1f);
		this.crecer.SetActive(false);
	}

	/// <summary>
	/// Registers four states on top of the base ones; every SetState call in this class depends on
	/// these exact names. Crash has no exit callback, so RestoreFromCrash undoes its changes
	/// instead.
	/// </summary>
	public override void SetupStates()
	{
		base.SetupStates();
		this.stateCarStunt = new CarStuntState(this);
		base.AddState(new FiniteStateMachine.State("Stunt", new FiniteStateMachine.State.SimpleDelegate(this.stateCarStunt.OnEnter), new FiniteStateMachine.State.SimpleDelegate(this.stateCarStunt.OnUpdate), new FiniteStateMachine.State.SimpleDelegate(this.stateCarStunt.OnExit)));
		base.AddState(new FiniteStateMachine.State("Crash", new FiniteStateMachine.State.SimpleDelegate(this.StateCrashOnEnter), new FiniteStateMachine.State.SimpleDelegate(this.StateCrashOnUpdate), null));
		base.AddState(new FiniteStateMachine.State("Wave", new FiniteStateMachine.State.SimpleDelegate(this.IntroWaveOnEnter), new FiniteStateMachine.State.SimpleDelegate(this.WaveUpdate), new FiniteStateMachine.State.SimpleDelegate(this.WaveOnExtit)));
		this.stateHeadStart = new CarHeadStartState(this);
		base.AddState(new FiniteStateMachine.State("HeadStart", new FiniteStateMachine.State.SimpleDelegate(this.stateHeadStart.OnEnter), new FiniteStateMachine.State.SimpleDelegate(this.stateHeadStart.OnUpdate), new FiniteStateMachine.State.SimpleDelegate(this.stateHeadStart.OnExit)));
	}

	/// <summary>
	/// Sets the saludar bool that WaveUpdate later clears and plays one voice clip chosen by name
	/// substring; the first match returns. A name matching none of them, such as AlratorNormal,
	/// gets the generic clip.
	/// </summary>
	private void IntroWaveOnEnter()
	{
		this.anim.SetBool("saludar", true);
		if (base.name.Contains("Bombero"))
		{
			AudioManager.PlaySFX("alrator_voces_bombero", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("Charro"))
		{
			AudioManager.PlaySFX("alrator_voces_charro", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("Corredor"))
		{
			AudioManager.PlaySFX("alrator_voces_corredor", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("Santa"))
		{
			AudioManager.PlaySFX("alrator_voces_santa", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("Cupido"))
		{
			AudioManager.PlaySFX("alrator_voces_cupido", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("AlratorAstronauta"))
		{
			AudioManager.PlaySFX("voice_startAstronaut", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("AlratorAzteca"))
		{
			AudioManager.PlaySFX("voice_startAztec", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("AlratorHuichol"))
		{
			AudioManager.PlaySFX("voice_startTipico", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		if (base.name.Contains("AlratorSamurai"))
		{
			AudioManager.PlaySFX("voice_activateSamurai", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
			return;
		}
		AudioManager.PlaySFX("alrator_voces_normal", this.stuntTransform.gameObject, 1f, 1f, 0.1f, false);
	}

	/// <summary>
	/// esquCount is 0 only before the first call; it then picks 1 to 4 (Random.Range with ints
	/// excludes the upper bound). After playing, it adds 1 or 2 and wraps anything above 4 to 1, so
	/// the same clip never plays twice in a row: 3 becomes 4 or 5→1, and 4 becomes 1.
	/// </summary>
	private void VocesEsquivar()
	{
		if (this.esquCount == 0)
		{
			this.esquCount = UnityEngine.Random.Range(1, 5);
		}
		AudioManager.PlaySFX("alrator_voces_esquivar_" + this.esquCount, this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		this.esquCount += UnityEngine.Random.Range(1, 3);
		if (this.esquCount > 4)
		{
			this.esquCount = 1;
		}
	}

	/// <summary>
	/// Does nothing until animator layer 0 is in the Saludar state. Past half the clip it clears
	/// the bool so the wave does not replay, and at 98% it switches to Drive, which runs
	/// WaveOnExtit.
	/// </summary>
	private void WaveUpdate()
	{
		if (!this.anim.GetCurrentAnimatorStateInfo(0).IsName("Saludar"))
		{
			return;
		}
		if (this.anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
		{
			this.anim.SetBool("saludar", false);
		}
		if (this.anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.98f)
		{
			base.SetState("Drive", 0f);
		}
	}

	private void WaveOnExtit()
	{
		// The starting speed after the wave is 10.
		this.speed = 10f;
		// GlobalUpdate may later override this with 25 once the third mission is complete.
		this.maxSpeed = MonoSingleton<UserDataManager>.Instance.CurrentLevel.MaxLevelSpeed;
	}

	/// <summary>
	/// Places the car on the first segment and snaps the camera with a last argument of 0, where
	/// TrackPositionUpdate uses 0.75 for later segments. The car starts 15% into that segment, so a
	/// length of 100 gives a distance of 15. One TrackPositionUpdate call places the transform
	/// before the Wave state begins.
	/// </summary>
	protected override void StartRaceOnEnter()
	{
		this.currentTrackSegment = GameManager.trackCreator.trackSegments[0];
		GameManager.gameCamera.SetPolarPosition(this.currentTrackSegment.cameraStartPosition, this.currentTrackSegment.randomizeAngleAxis, 0f, 0f);
		base.StartRaceOnEnter();
		// NGUI sends touch events that hit no widget to this object.
		UICamera.fallThrough = base.gameObject;
		this.distance = this.currentTrackSegment.GetLength(this.currentLoftIndex) * 0.15f;
		this.shieldTime = 0f;
		this.TrackPositionUpdate();
		base.SetState("Wave", 0f);
	}

	protected override void GlobalUpdate()
	{
		// Once mission index 2 of the current level is completed, maxSpeed is forced to 25 on
		// every call, overriding the level value. Missions must therefore hold at least three
		// entries.
		if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[2].Completed())
		{
			this.maxSpeed = 25f;
		}
		this.shadowTransform.gameObject.SetActive(true);
		this.stuntTransform.localPosition = new Vector3(0f, this.stuntTransformHeight.updateValue, 0f);
		GameManager.gameCamera.viewOffset = new Vector2(0f, this.cameraAimYoffset.updateValue);
		// shieldTime keeps growing while shieldEnabled is set, including the extra second
		// ShieldCoroutine waits after the effect is hidden, and mission status is rechecked on
		// each of those calls.
		if (this.shieldEnabled)
		{
			this.shieldTime += Time.deltaTime;
			MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
		}
	}

	public void Crash(Vector3 crashOffset, Vector3 crashRotation, float crashHeight)
	{
		// Takes back a near miss counted just before the crash. If nearObsTime is still positive
		// after subtracting this frame, RemoveNearObstacleUnit undoes one count for the current
		// mission.
		if (this.nearObs)
		{
			this.nearObsTime -= Time.deltaTime;
			if (this.nearObsTime > 0f)
			{
				Debug.Log("remove near miss ");
				this.RemoveNearObstacleUnit();
				this.nearObsTime = 0f;
			}
		}
		// StateCrashOnUpdate tweens toward the offset, rotation and height stored here.
		this.crashStartDistance = this.distance;
		this.crashStartTotalDistance = this.totalDistance;
		this.crashOffset = crashOffset;
		this.crashRotation = crashRotation;
		this.crashHeight = crashHeight;
		base.SetState("Crash", 0f);
		MonoSingleton<GameManager>.Instance.GameOver();
	}

	/// <summary>
	/// Waits one frame, then slerps stuntTransform's world rotation from the car's rotation to that
	/// rotation composed with the given one over duration seconds. With a duration of 1 s, the
	/// rotation at 0.5 s is halfway. The last step stops just short of t/duration = 1.
	/// </summary>
	private IEnumerator CrashCoroutine(float duration, Quaternion rotation)
	{
		Quaternion startRotation = this.cachedTransform.rotation;
		Quaternion endRotation = startRotation * rotation;
		yield return null;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			this.stuntTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t / duration);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Disables the first child collider and stops every coroutine and pending Invoke on this
	/// component, which includes the power-up and slide coroutines. It then zeroes boost, crash
	/// fill, jump state and speed, and stops camera follow. The starting pose is captured so
	/// StateCrashOnUpdate can tween from it.
	/// </summary>
	private void StateCrashOnEnter()
	{
		base.GetComponentInChildren<Collider>().enabled = false;
		base.StopAllCoroutines();
		base.CancelInvoke();
		if (this.airBoosterEnabled)
		{
			this.DisableAirBoostParticles();
		}
		this.airBoosterEnabled = false;
		this.DisableBoost();
		this.DisableFloorSparks();
		this.EnableTireFire(false);
		GameManager.CrashFill = 0f;
		this.boost.value = 0f;
		AlratorCamera.boostWeight = this.boost.value;
		this.jumping = false;
		this.jumpCount = 0;
		this.stuntTransformHeight.value = this.stuntTransformHeight.targetValue = this.stuntTransformDefaultHeight;
		AlratorCamera.stopFollowing = true;
		this.crashStartPosition = this.stuntTransform.localPosition;
		this.crashStartRotation = this.stuntTransform.localEulerAngles;
		this.crashStartSpeed = this.speed;
		// RestoreFromCrash sets this flag back to true; until then carMaxSpeed stays at the 0
		// written below.
		CarStatus.updateCarMaxSpeed = false;
		this.speed = (CarStatus.carMaxSpeed = 0f);
	}

	private void StateCrashOnUpdate()
	{
		// Dividing by 1.5 makes the tumble last 1.5 s: at 0.75 s progress is 0.5. Vector3.Lerp,
		// SmoothStep and Mathf.Lerp all clamp, so rotation and the linear height part hold their
		// end values after 1.5 s.
		float progress = base.currentState.time / 1.5f;
		float t = Tweener.SampleEaseOut(progress, 0f, 1f, 1f);
		this.EffectsAndVisualsUpdate();
		// Wheels and lane tweening keep updating during the crash, with speed already 0.
		this.WheelsUpdate(this.speed);
		this.LaneSwitchUpdate();
		this.stuntTransform.localEulerAngles = (this.shadowTransform.localEulerAngles = Vector3.Lerp(this.crashStartRotation, this.crashRotation, Mathf.SmoothStep(0f, 1f, t)));
		// Height is a linear move from the start Y to crashOffset.y plus jumpAnimationCurve
		// sampled at twice the progress and scaled by crashHeight. At progress 0.25 the curve is
		// read at 0.5.
		this.stuntTransformHeight.value = (this.stuntTransformHeight.targetValue = Mathf.Lerp(this.crashStartPosition.y, this.crashOffset.y, progress) + BaseCar.jumpAnimationCurve.Evaluate(progress * 2f) * this.crashHeight);
	}

	/// <summary>
	/// Undoes StateCrashOnEnter. Crash distance markers restart at the current distance, and speed
	/// restarts at 5 so TrackPositionUpdate's SmoothDamp ramps it back toward maxSpeed. Blinking
	/// lasts 5 s, or 0.5 s when a REVCarBattleDriver is current.
	/// </summary>
	public void RestoreFromCrash()
	{
		base.GetComponentInChildren<Collider>().enabled = true;
		this.crashStartDistance = this.distance;
		this.crashStartTotalDistance = this.totalDistance;
		this.speed = 5f;
		CarStatus.updateCarMaxSpeed = true;
		this.stuntTransform.localEulerAngles = (this.shadowTransform.localEulerAngles = Vector3.zero);
		this.stuntTransformHeight.value = (this.stuntTransformHeight.targetValue = this.stuntTransformDefaultHeight);
		base.SetState("Drive", 0f);
		AlratorCamera.stopFollowing = false;
		if (REVCarBattleDriver.current == null)
		{
			base.StartCoroutine(this.BlinkCoroutine(5f));
			return;
		}
		base.StartCoroutine(this.BlinkCoroutine(0.5f));
	}

	public void Blink(float duration)
	{
		base.StartCoroutine(this.BlinkCoroutine(duration));
	}

	/// <summary>
	/// Sets blinking, which EffectsAndVisualsUpdate counts down. t*10 % 2 &lt; 1 hides the
	/// renderers for 0.1 s and shows them for the next 0.1 s: at t=0.05 it gives 0.5 (hidden), at
	/// t=0.15 it gives 1.5 (shown). The renderers always end visible.
	/// </summary>
	public IEnumerator BlinkCoroutine(float duration)
	{
		this.blinking = duration;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			if (t * 10f % 2f < 1f)
			{
				this.renderersActive = false;
			}
			else
			{
				this.renderersActive = true;
			}
			yield return null;
		}
		this.renderersActive = true;
		yield break;
	}

	public override void TrackPositionUpdate()
	{
		// SmoothDamp uses acceleration as the smoothing time, so speed approaches maxSpeed without
		// overshooting.
		this.speed = Mathf.SmoothDamp(this.speed, this.maxSpeed, ref this.speedVel, this.acceleration);
		// Boost adds ten times its value, and the total is capped at 45: a speed of 40 with boost
		// 1 gives 50, which is capped to 45.
		this.totalSpeed = Mathf.Min(this.speed + this.boost.value * 10f, 45f);
		this.distance += this.totalSpeed * Time.deltaTime;
		this.totalDistance += this.totalSpeed * Time.deltaTime;
		// gameProgress.distance holds the whole units of this run, while
		// gameProgress.totalDistance is only ever added to here.
		MonoSingleton<UserDataManager>.Instance.gameProgress.distance = (int)this.totalDistance;
		MonoSingleton<UserDataManager>.Instance.gameProgress.totalDistance += this.totalSpeed * Time.deltaTime;
		UIHUDView.Instance.SetScore(MonoSingleton<UserDataManager>.Instance.gameProgress.distance);
		// Fires on any frame whose whole part is a multiple of 10. It can fire on consecutive
		// frames (10.2, then 10.9) or miss a multiple when one frame moves more than one unit.
		if ((int)MonoSingleton<UserDataManager>.Instance.gameProgress.totalDistance % 10 == 0)
		{
			MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
		}

		if (this.distance > this.currentTrackSegment.GetLength(this.currentLoftIndex))
		{
			// The overshoot past the old segment's end carries into the new segment, measured on
			// the loft the car was on. For example, a length of 50 and a distance of 52 leave 2 on
			// the next segment, so movement is not lost at the seam.
			this.distance %= this.currentTrackSegment.GetLength(this.currentLoftIndex);
			// A new segment always starts on loft 0 with the split swap cleared.
			this.currentLoftIndex = 0;
			this.currentLoftSwapped = false;
			this.previousTrackSegment = this.currentTrackSegment;
			// Order: take the next segment, cache its stunt component (null on non-stunt
			// segments), reset shaders on the segment after it, build another segment ahead, then
			// advance the index.
			this.currentTrackSegment = GameManager.trackCreator.GetNextTrackSegment(this.currentTrackSegment);
			this.trackSegmentStunt = this.currentTrackSegment.GetComponent<TrackSegmentStunt>();
			if (this.currentTrackSegment.nextTrackSegment != null)
			{
				this.currentTrackSegment.nextTrackSegment.SetDefaultShaders();
			}
			GameManager.trackCreator.BuildNextTrackSegment();
			GameManager.trackCreator.currentSegmentIndex++;
			this.nextSegmentCameraSet = false;
			// Entering an Orange segment in crash mode ends crash mode. ExitCrashModeCoroutine
			// clears crashMode immediately there, so the per-frame ExitCrashMode call below does
			// not restart it.
			if (this.currentTrackSegment.type == ETrackSegmentType.Orange && this.crashMode)
			{

				Debug.Log("Stoping crahsmode");
				base.StopCoroutine("EnterCrashModeCoroutine");
				base.StartCoroutine("ExitCrashModeCoroutine");
			}
		}
		float alpha = this.distance / this.currentTrackSegment.GetLength(this.currentLoftIndex);
		this.distance = alpha * this.currentTrackSegment.GetLength(this.currentLoftIndex);
		// At 95% along, and once per segment, the camera starts moving toward the next segment's
		// start; the flag is cleared when the segment changes.
		if (alpha > 0.95f && !this.nextSegmentCameraSet)
		{
			TrackSegment nextTrackSegment = GameManager.trackCreator.GetNextTrackSegment(this.currentTrackSegment);
			if (nextTrackSegment != null)
			{
				GameManager.gameCamera.SetPolarPosition(nextTrackSegment.cameraStartPosition, nextTrackSegment.randomizeAngleAxis, nextTrackSegment.cameraDodge, 0.75f);
				this.nextSegmentCameraSet = true;
			}
		}
		this.currentTrackSegment.UpdateCameras(alpha);
		if (this.currentTrackSegment.type == ETrackSegmentType.Orange)
		{
			if (this.crashMode && this.trackSegmentStunt == null)
			{
				this.ExitCrashMode();
			}

			// On an Orange segment that follows a stunt segment, the boost target drops to 0 from
			// 90% along.
			if (this.previousTrackSegment != null && this.previousTrackSegment.GetComponent<TrackSegmentStunt>() != null && alpha >= 0.9f)
			{
				this.boost.targetValue = 0f;
			}
		}
		// The stunt window runs from stuntStartAlpha to stuntStartAlpha + stuntLength. With 0.3
		// and 0.4, Stunt starts past 0.3 and the landing happens past 0.7. The started and ended
		// flags live on the segment, so each fires once.
		if (this.trackSegmentStunt != null)
		{
			if (alpha > this.trackSegmentStunt.stuntStartAlpha && !this.trackSegmentStunt.started)
			{
				this.trackSegmentStunt.started = true;
				this.SetState("Stunt", 0f);
			}
			if (alpha > this.trackSegmentStunt.stuntStartAlpha + this.trackSegmentStunt.stuntLength && !this.trackSegmentStunt.ended)
			{
				this.trackSegmentStunt.ended = true;
				this.EnableFloorSparks();
				base.Invoke("DisableFloorSparks", 0.125f);
				// The camera shakes only when fewer than 4 stunts were performed.
				if (this.stateCarStunt.stuntsPerformed < 4)
				{
					AlratorCamera.shakeWeight = 2f;
				}
				// The landing ends the stunt.
				base.SetState("Drive", 0f);
			}
		}
		// Rotation is sampled 5% further along (alpha 0.5 reads 0.525), so the car turns into
		// upcoming curves. The second call overwrites position with the point at alpha itself.
		float aheadAlpha = alpha * 1.05f;
		Vector3 position;
		Quaternion aheadRotation;
		this.currentTrackSegment.GetPositionAndRotation(this.currentLoftIndex, aheadAlpha, out position, out aheadRotation);
		Quaternion rotation;
		this.currentTrackSegment.GetPositionAndRotation(this.currentLoftIndex, alpha, out position, out rotation);
		this.cachedTransform.position = position;
		float previousYaw = this.cachedTransform.eulerAngles.y;
		// The rotation eases toward the ahead rotation at a rate of 5 per second instead of
		// snapping.
		this.cachedTransform.rotation = Quaternion.Slerp(this.cachedTransform.rotation, aheadRotation, Time.deltaTime * 5f);
		// Doubles this frame's yaw change and smooths it, so a 1° turn aims trackDrift at 2°.
		// LaneSwitchUpdate adds this value to driftingTransform's yaw.
		this.trackDrift = Mathf.LerpAngle(this.trackDrift, (this.cachedTransform.eulerAngles.y - previousYaw) * 2f, Time.deltaTime * 10f);
		Shader.SetGlobalFloat("_Distance", this.totalDistance);
		// On a split segment, the switch to loft 1 happens only inside the window from splitPoint
		// to splitPoint + 0.1 (0.4 to 0.5 for a split at 0.4), once per segment, and only when the
		// lane target is 1. The lane target is then snapped to 0 or 1 by the current lane, and the
		// segments ahead are reconnected.
		if (this.currentTrackSegment.type == ETrackSegmentType.Split && (alpha > this.currentTrackSegment.splitPoint && alpha < this.currentTrackSegment.splitPoint + 0.1f) && !this.currentLoftSwapped && this.lane.targetValue == 1f)
		{
			this.currentLoftSwapped = true;
			this.currentLoftIndex = 1;
			if (this.lane.cachedValue < 0.5f)
			{
				this.lane.targetValue = 0f;
			}
			else
			{
				this.lane.targetValue = 1f;
			}
			GameManager.trackCreator.ReconnectTrackSegmentsAheadOf(this.currentTrackSegment, true, Vector3.zero);
		}
		// While landing without jumping, the near-miss expiry below is skipped.
		if (!this.jumping && this.landing)
		{
			return;
		}
		if (this.currentState != this.States["Crash"])
		{
			// The near-miss flag expires 0.6 s after nearObsTime, except in the Crash state.
			if (this.nearObs && Time.time > this.nearObsTime + 0.6f)
			{
				this.nearObs = false;
			}
		}
	}

	private bool IsNearMissMission()
	{
		// Only the first current mission is consulted. The mayan calendar, mask, beach sign, jet
		// ski and jeep types that AddNearObstacleUnit counts are not in this list.
		TaskType type = MonoSingleton<MissionManager>.Instance.CurrentMissions[0].Type;
		return type == TaskType.nearMissJettas || type == TaskType.nearMissPeseros || type == TaskType.nearMissTacos || type == TaskType.nearMissVallaAlta || type == TaskType.nearMissVallaBaja || type == TaskType.nearMissVochos;
	}

	/// <summary>
	/// Decrements only the six listed counters and leaves other mission types unchanged. There is
	/// no lower bound, so a count of 0 becomes -1.
	/// </summary>
	private void RemoveNearObstacleUnit()
	{
		switch (MonoSingleton<MissionManager>.Instance.CurrentMissions[0].Type)
		{
		case TaskType.nearMissJettas:
			UserDataManager.globalTriggerData.nearMissJetta--;
			break;
		case TaskType.nearMissVochos:
			UserDataManager.globalTriggerData.nearMissVocho--;
			break;
		case TaskType.nearMissPeseros:
			UserDataManager.globalTriggerData.nearMissPesero--;
			break;
		case TaskType.nearMissVallaAlta:
			UserDataManager.globalTriggerData.nearMissVallaAlta--;
			break;
		case TaskType.nearMissVallaBaja:
			UserDataManager.globalTriggerData.nearMissVallaBaja--;
			break;
		case TaskType.nearMissTacos:
			UserDataManager.globalTriggerData.nearMissTacos--;
			break;
		}
	}

	/// <summary>
	/// Counts a near miss only when the object's name equals the exact string tied to the first
	/// mission's type. Under nearMissVochos, "Vocho" counts and returns true, while "Jetta" returns
	/// false. Pooled objects therefore need exact names with no "(Clone)" suffix.
	/// </summary>
	private bool AddNearObstacleUnit(string obstacle, GameObject obstacleObject)
	{
		switch (MonoSingleton<MissionManager>.Instance.CurrentMissions[0].Type)
		{
		case TaskType.nearMissJettas:
			if (obstacle == "Jetta")
			{
                AudioManager.PlaySFX("alrator_sfx_jetta", obstacleObject, 0.5f, 1f, 0f, false);
				UserDataManager.globalTriggerData.nearMissJetta++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissVochos:
			if (obstacle == "Vocho")
			{
                AudioManager.PlaySFX("alrator_sfx_vocho", obstacleObject, 0.5f, 1f, 0f, false);
				UserDataManager.globalTriggerData.nearMissVocho++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissPeseros:
			if (obstacle == "Pesero")
			{
                AudioManager.PlaySFX("alrator_sfx_pesero", obstacleObject, 0.5f, 1f, 0f, false);
				UserDataManager.globalTriggerData.nearMissPesero++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				Debug.Log("near miss pesero " + UserDataManager.globalTriggerData.nearMissPesero);
				return true;
			}
			break;
		case TaskType.nearMissVallaBaja:
			if (obstacle == "Valla")
			{
				UserDataManager.globalTriggerData.nearMissVallaBaja++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissVallaAlta:
			if (obstacle == "VallaAlta")
			{
				UserDataManager.globalTriggerData.nearMissVallaAlta++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissTacos:
			if (obstacle == "Tacos")
			{
				UserDataManager.globalTriggerData.nearMissTacos++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissMayanCalendar:
			if (obstacle == "MayanCalendar")
			{
				UserDataManager.globalTriggerData.nearMissMayanCalendar++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissMask:
			if (obstacle == "Mask")
			{
				UserDataManager.globalTriggerData.nearMissMask++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissBeachSign:
			if (obstacle == "BeachSign")
			{
				UserDataManager.globalTriggerData.nearMissBeachSign++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissJetSki:
			if (obstacle == "JetSki")
			{
				UserDataManager.globalTriggerData.nearMissJetSki++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		case TaskType.nearMissJeep:
			if (obstacle == "Jeep")
			{
				UserDataManager.globalTriggerData.nearMissJeep++;
				MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
				return true;
			}
			break;
		}
		return false;
	}

	private void CheckNearMiss()
	{
		// Runs before base.ControlLeftAction/ControlRightAction, so it measures from the car's
		// position before this lane switch takes effect.
		this.GatherNearObstacles();
		float lateralOffset;
		for (int i = 0; i < this.nearObstacles.Count; i++)
		{
			Transform obstacleTransform;
			if (this.nearObstacles[i].CompareTag("NPCCar"))
			{
				// NPC cars are measured from their child named "Position"; Find returns null when
				// that child is missing, and the .transform access then throws.
				obstacleTransform = this.nearObstacles[i].transform.Find("Position").transform;
			}
			else
			{
				obstacleTransform = this.nearObstacles[i].transform;
			}
			// An obstacle counts when it lies within ±0.3 sideways in carChild's space and between
			// 0.1 and 7 units away: x=0.2 at 5 units counts, x=0.5 does not. The voice plays for
			// each qualifying obstacle until one is counted, and then the loop stops.
			lateralOffset = this.carChild.InverseTransformPoint(obstacleTransform.position).x;
			if (lateralOffset > -0.3f && lateralOffset < 0.3f)
			{
				float obstacleDistance = Vector3.Distance(obstacleTransform.position, this.stuntTransform.position);
				if (obstacleDistance > 0.1f && obstacleDistance < 7f)
				{
					this.VocesEsquivar();
					if (this.AddNearObstacleUnit(this.nearObstacles[i].name, this.nearObstacles[i].gameObject))
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the list from the current segment's spawned objects only. It keeps objects within
	/// 10 units and more than 0.3 ahead on stuntTransform's local z that are tagged PhysicsGroup or
	/// NPCCar. The Contains check keeps a repeated spawn entry from being added twice.
	/// </summary>
	private void GatherNearObstacles()
	{
		this.nearObstacles.Clear();
		for (int i = 0; i < this.currentTrackSegment.spawnedObjectsList.Count; i++)
		{
			PoolManaged poolManaged = this.currentTrackSegment.spawnedObjectsList[i];
			float z = this.stuntTransform.InverseTransformPoint(poolManaged.cachedTransform.position).z;
			if (Vector3.Distance(poolManaged.cachedTransform.position, this.stuntTransform.position) < 10f && z > 0.3)
			{
				if (!this.nearObstacles.Contains(poolManaged) && (poolManaged.CompareTag("PhysicsGroup") || poolManaged.CompareTag("NPCCar")))
				{
					this.nearObstacles.Add(poolManaged);
				}
			}
			else if (this.nearObstacles.Contains(poolManaged))
			{
				this.nearObstacles.Remove(poolManaged);
			}
		}
	}

	public override void LaneSwitchUpdate()
	{
		float cachedValue = this.lane.cachedValue;
		float alpha = this.distance / this.currentTrackSegment.GetLength(this.currentLoftIndex);
		// Drift builds up from each frame's change in lane and is shown as yaw below, scaled by
		// 200.
		this.laneSwitchDrift.value += this.lane.updateValue - cachedValue;
		this.laneSwitchDriftBounce.value += (this.lane.value - cachedValue) * 2f;
		// Each lane step moves the character 1.25 sideways: lane -1 puts it at x -1.25. The mega
		// and floating height fixes add to its local Y.
		this.carChild.localPosition = new Vector3(this.lane.cachedValue * 1.25f, 0f + this.megaAlratorYFix + this.floatingAlratorYFix, 0f);
		this.driftingTransform.localEulerAngles = new Vector3(0f, this.laneSwitchDrift.updateValue * 200f + this.trackDrift, 0f);
		// The rounded lane plus one picks the lane height index, so lanes -1, 0 and 1 map to 0, 1
		// and 2. Lane height is 0 while the air booster is on.
		this.laneHeight.targetValue = (this.airBoosterEnabled ? 0f : this.currentTrackSegment.GetLaneHeight(Mathf.RoundToInt(this.lane.cachedValue) + 1, alpha));
		// Translate works in local space, lifting the car by laneHeight from wherever
		// cachedTransform currently sits.
		this.cachedTransform.Translate(new Vector3(0f, this.laneHeight.updateValue, 0f));
	}

	/// <summary>
	/// Cancels any pending DisableBoost and stops an exit in progress before starting; the
	/// coroutine names must match their method names exactly.
	/// </summary>
	public void EnterCrashMode()
	{
		base.CancelInvoke("DisableBoost");
		base.StopCoroutine("ExitCrashModeCoroutine");
		base.StartCoroutine("EnterCrashModeCoroutine");
	}

	/// <summary>
	/// Sets immunity to crashModeDuration and doubles the stunt scale after about one frame. It
	/// shakes the camera every frame for crashModeDuration - 2 seconds, then exits. At the base of
	/// 7 s, shaking lasts 5 s and immunity covers 7 s from the start.
	/// </summary>
	private IEnumerator EnterCrashModeCoroutine()
	{
		this.crecer.SetActive(true);
		this.crashMode = true;
		this.immunity = Car.crashModeDuration;
		GameManager.CrashFill = 0f;
		yield return new WaitForSeconds(Time.deltaTime);
		this.stuntTransform.localScale = Vector3.one * 2f;
		for (float t = 0f; t < Car.crashModeDuration - 2f; t += Time.deltaTime)
		{
			AlratorCamera.shakeWeight = 5f;
			yield return null;
		}
		this.crecer.SetActive(false);
		this.ExitCrashMode();
		yield break;
	}

	/// <summary>
	/// This is a no-op unless crashMode is set, which is why every power-up can call it
	/// unconditionally.
	/// </summary>
	public void ExitCrashMode()
	{
		if (this.crashMode)
		{
			base.StopCoroutine("EnterCrashModeCoroutine");
			base.StartCoroutine("ExitCrashModeCoroutine");
		}
	}

	/// <summary>
	/// crashMode is cleared at once only on an Orange segment; elsewhere it stays set through the
	/// 2.5 s of waits. Each exit advances crashIncrementValueIdex by one, capped at the last index:
	/// with 4 entries, 2 becomes 3 and 3 stays 3.
	/// </summary>
	private IEnumerator ExitCrashModeCoroutine()
	{
		this.crecer.SetActive(true);
		if (this.currentTrackSegment.type == ETrackSegmentType.Orange)
		{
			this.crashMode = false;
		}
		yield return new WaitForSeconds(Time.deltaTime);
		this.stuntTransform.localScale = Vector3.one;
		yield return new WaitForSeconds(1.5f);
		yield return new WaitForSeconds(1f);
		this.crecer.SetActive(false);
		GameManager.crashIncrementValueIdex = Mathf.Min(GameManager.crashIncrementValueIdex + 1, GameManager.crashIncrement.Length - 1);
		this.crashMode = false;
		yield break;
	}

	/// <summary>
	/// These timers are not clamped and go negative. The slide ends once slideTime drops below 0
	/// while barrer is on, and the magnet ends once magnetEnergy drops below 0, so EnableSlide's 1
	/// gives about one second of slide.
	/// </summary>
	public override void EffectsAndVisualsUpdate()
	{
		base.EffectsAndVisualsUpdate();
		this.immunity -= Time.deltaTime;
		this.slideTime -= Time.deltaTime;
		this.blinking -= Time.deltaTime;
		this.magnetEnergy -= Time.deltaTime;
		this.doubleCoinerEnergy -= Time.deltaTime;
		this.coinRocketEnergy -= Time.deltaTime;
		if (this.slideTime < 0f && this.anim.GetBool("barrer"))
		{
			this.DisableSlide();
		}
		if (this.magnetEnergy < 0f && this.magnetEnabled)
		{
			this.DisableMagnet();
		}
		AlratorCamera.boostWeight = this.boost.updateValue;
	}

	private void RestoreTimeScale()
	{
		Debug.Log("timeScale res ::");
		GameManager.timeScale = 1f;
	}

	protected override void ControlUpAction()
	{
		// Input is ignored while the floating power-up is active.
		if (Coin.floatingAlratorActive)
		{
			return;
		}
		this.anim.SetBool("jump", true);
		if (this.anim.GetBool("barrer"))
		{
			// Stops a pending SlideColliderChange so its 0.2 s delayed shrink cannot land after
			// the slide is undone; the slide itself ends after about one frame.
			base.StopCoroutine("SlideColliderChange");
			base.StartCoroutine("LateSlideDisable");
		}
		this.stuntOnJump = false;
		base.ControlUpAction();
	}

	protected override void ControlDownAction()
	{
		if (Coin.floatingAlratorActive)
		{
			return;
		}
		if (this.jumping)
		{
			// Pressing down in mid-air sets jumpSpeed to 6.
			this.jumpSpeed = 6f;
		}
		if (!this.anim.GetBool("barrer"))
		{
			this.EnableSlide();
		}
		base.ControlDownAction();
	}

	protected override void ControlLeftAction()
	{
		this.CheckNearMiss();
		base.ControlLeftAction();
	}

	protected override void ControlRightAction()
	{
		this.CheckNearMiss();
		base.ControlRightAction();
	}

	/// <summary>
	/// Reports the pickup, then shuts down every other power-up, including the shield itself so a
	/// second pickup restarts it. It then restarts the single HUD timer and the shield coroutine.
	/// </summary>
	public void EnableShield()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"Shield"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.DisableShield();
		this.DisableMagnet();
		this.DisableSuperVitaminas();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		this.ExitCrashMode();
		UIHUDView.Instance.StopTimer();
		UIHUDView.Instance.StartTimer(Car.shieldDuration, TimerType.Shield);
		base.StartCoroutine("ShieldCoroutine");
	}

	public void EnableMegaAlrator()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"MegaAlrator"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.ExitCrashMode();
		this.DisableShield();
		this.DisableMagnet();
		this.DisableSuperVitaminas();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		UIHUDView.Instance.StopTimer();
		// This timer length matches the shake phase of EnterCrashModeCoroutine.
		UIHUDView.Instance.StartTimer(Car.crashModeDuration - 2f, TimerType.MegaAlrator);
		// ExitCrashMode above starts the exit coroutine, which runs to its first yield at once.
		// EnterCrashMode then stops it, so a repeat pickup restarts crash mode instead of ending
		// it.
		this.EnterCrashMode();
	}

	public void EnableSuperVitaminas()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"Super Vitaminas"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.DisableShield();
		this.DisableMagnet();
		this.ExitCrashMode();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		// Listener delegates start out as empty delegates, so they can be invoked without a null
		// check.
		Car.OnSuperVitaminas(true);
		UIHUDView.Instance.StopTimer();
		UIHUDView.Instance.StartTimer(Car.superVitaminasDuration, TimerType.SuperVitaminas);
		base.StartCoroutine("SuperVitaminasCoroutine");
	}

	/// <summary>
	/// doubleCoinerEnabled stays on for superVitaminasDuration (10 s), then listeners are told the
	/// effect is over.
	/// </summary>
	private IEnumerator SuperVitaminasCoroutine()
	{
		this.doubleCoinerEnabled = true;
		AudioManager.PlaySFX("voice_superVitaminas", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		yield return new WaitForSeconds(Car.superVitaminasDuration);
		this.doubleCoinerEnabled = false;
		Car.OnSuperVitaminas(false);
		yield break;
	}

	public void DisableSuperVitaminas()
	{
		// The guard keeps this from stopping another power-up's HUD timer or playing the end sound
		// when vitaminas is not active. DisableFloatingAlrator and DisableSamuraiSword have no
		// such guard.
		if (!this.doubleCoinerEnabled)
		{
			return;
		}
		UIHUDView.Instance.StopTimer();
		AudioManager.PlaySFX("alrator_sfx_poder_escudo_fin", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		base.StopCoroutine("SuperVitaminasCoroutine");
		this.doubleCoinerEnabled = false;
		Car.OnSuperVitaminas(false);
	}

	public void EnableFloatingAlrator()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"FloatingAlrator"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.DisableShield();
		this.DisableMagnet();
		this.ExitCrashMode();
		this.DisableSuperVitaminas();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		Car.OnFloatingAlrator(true);
		this.bubbles.Play();
		this.anim.SetBool("floatingAlrator", true);
		UIHUDView.Instance.StopTimer();
		UIHUDView.Instance.StartTimer(Car.floatingAlratorDuration, TimerType.FloatingAlrator);
		base.StartCoroutine("FloatingAlratorCoroutine");
	}

	/// <summary>
	/// floatingAlratorYFix feeds carChild's Y in LaneSwitchUpdate. At 0.5 per second the rise to
	/// 1.2 takes about 2.4 s, the hold lasts 10 s and the fall at 1 per second about 1.2 s.
	/// Immunity is set to 10 at the start, so it runs out during the hold.
	/// </summary>
	private IEnumerator FloatingAlratorCoroutine()
	{
		AudioManager.PlaySFX("voice_alratorVolador", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		this.immunity = Car.floatingAlratorDuration;
		this.floatingAlratorYFix = 0f;
		// The lift rises to 1.2 a frame at a time, and the descent below works the same way.
		do
		{
			this.floatingAlratorYFix += Time.deltaTime * 0.5f;
			yield return null;
		}
		while (this.floatingAlratorYFix < 1.2f);
		yield return new WaitForSeconds(Car.floatingAlratorDuration);
		do
		{
			this.floatingAlratorYFix -= Time.deltaTime;
			yield return null;
		}
		while (this.floatingAlratorYFix > 0f);
		this.floatingAlratorYFix = 0f;
		Car.OnFloatingAlrator(false);
		this.bubbles.Stop();
		this.anim.SetBool("floatingAlrator", false);
		yield break;
	}

	public void DisableFloatingAlrator()
	{
		UIHUDView.Instance.StopTimer();
		AudioManager.PlaySFX("alrator_sfx_poder_escudo_fin", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		base.StopCoroutine("FloatingAlratorCoroutine");
		this.anim.SetBool("floatingAlrator", false);
		this.bubbles.Stop();
		// The height snaps back to 0 instead of easing down.
		this.floatingAlratorYFix = 0f;
		Car.OnFloatingAlrator(false);
	}

	public void EnableSamuraiSword()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"Sword"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.DisableShield();
		this.DisableMagnet();
		this.ExitCrashMode();
		this.DisableSuperVitaminas();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		UIHUDView.Instance.StopTimer();
		UIHUDView.Instance.StartTimer(Car.floatingAlratorDuration, TimerType.SamuraiSword);
		base.StartCoroutine("SamuraiSwordCoroutine");
	}

	/// <summary>
	/// Acts only while the samurai model is active. It alternates the katana_01 and katana_02
	/// triggers and sword particles 0 and 1 on each call, so swordParticles needs two entries.
	/// </summary>
	public void SamuraiAnimation()
	{
		if (this.samurai.gameObject.activeInHierarchy)
		{
			if (this.katana1)
			{
				this.anim.SetTrigger("katana_01");
				this.swordParticles[0].Play();
			}
			else
			{
				this.anim.SetTrigger("katana_02");
				this.swordParticles[1].Play();
			}
			this.katana1 = !this.katana1;
		}
	}

	/// <summary>
	/// Swaps anim to alratorAnimators[1] and shows the samurai model, so every other anim call in
	/// this class (slide, jump) drives the samurai until the swap back. Immunity is set one frame
	/// later and lasts samuraiSwordDuration.
	/// </summary>
	private IEnumerator SamuraiSwordCoroutine()
	{
		yield return new WaitForEndOfFrame();
		this.smokeBomb.Play();
		this.anim = this.alratorAnimators[1];
		this.samurai.gameObject.SetActive(true);
		this.currentAlrator.gameObject.SetActive(false);
		this.anim.SetTrigger("katana_01");
		AudioManager.PlaySFX("voice_activateSamurai", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		yield return new WaitForEndOfFrame();
		this.immunity = Car.samuraiSwordDuration;
		yield return new WaitForSeconds(Car.samuraiSwordDuration);
		this.smokeBomb.Play();
		this.anim = this.alratorAnimators[0];
		this.currentAlrator.gameObject.SetActive(true);
		this.samurai.gameObject.SetActive(false);
		this.anim.SetBool("jump", false);
		this.anim.SetTrigger("katana_01");
		yield break;
	}

	/// <summary>
	/// Every Enable* method calls this before starting its own effect, so immunity is zeroed before
	/// the new effect sets its own; the magnet sets none. The model swap back happens only if the
	/// samurai is showing.
	/// </summary>
	public void DisableSamuraiSword()
	{
		UIHUDView.Instance.StopTimer();
		AudioManager.PlaySFX("alrator_sfx_poder_escudo_fin", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		base.StopCoroutine("SamuraiSwordCoroutine");
		this.immunity = 0f;
		if (this.samurai.gameObject.activeInHierarchy)
		{
			this.smokeBomb.Play();
			this.anim = this.alratorAnimators[0];
			this.anim.SetBool("jump", false);
			this.currentAlrator.gameObject.SetActive(true);
			this.samurai.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Immunity lasts shieldDuration (5 s at base) while this local timer counts down. After the
	/// effect hides, shieldEnabled stays set one more second, so shieldTime keeps counting for
	/// about 6 s in total.
	/// </summary>
	private IEnumerator ShieldCoroutine()
	{
		this.shieldEnabled = true;
		this.immunity = Car.shieldDuration;
		this.SetParticleSystemsEnabled(this.shield.transform, true);
		AudioManager.PlaySustainedSFX("alrator_sfx_poder_escudo_inicio", "alrator_sfx_poder_escudo_loop", this.stuntTransform.gameObject, 1f, 1f, 0f);
		float shileTimer = Car.shieldDuration;
		while (shileTimer > 0f)
		{
			shileTimer -= Time.deltaTime;
			yield return null;
		}
		this.SetParticleSystemsEnabled(this.shield.transform, false);
		AudioManager.PlaySFX("alrator_sfx_poder_escudo_fin", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
		yield return new WaitForSeconds(1f);
		Debug.Log("Shield end");
		this.shieldEnabled = false;
		yield break;
	}

	public void DisableShield()
	{
		if (this.shieldEnabled)
		{
			UIHUDView.Instance.StopTimer();
			AudioManager.PlaySFX("alrator_sfx_poder_escudo_fin", this.stuntTransform.gameObject, 1f, 1f, 0f, false);
			base.StopCoroutine("ShieldCoroutine");
			this.immunity = 0f;
			this.SetParticleSystemsEnabled(this.shield.transform, false);
			this.shieldEnabled = false;
		}
	}

	/// <summary>
	/// No coroutine is used: magnetEnergy is counted down by EffectsAndVisualsUpdate, which calls
	/// DisableMagnet once it drops below 0.
	/// </summary>
	public void EnableMagnet()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{
				"powerUp",
				"Magnet"
			}
		};
		MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PowerUp_Used, parameters);
		this.DisableMagnet();
		this.DisableShield();
		this.ExitCrashMode();
		this.DisableSuperVitaminas();
		this.DisableFloatingAlrator();
		this.DisableSamuraiSword();
		this.magnetEnabled = true;
		this.magnetEnergy = Car.magnetDuration;
		this.magnet.SetActive(this.magnetEnabled);
		UIHUDView.Instance.StopTimer();
		UIHUDView.Instance.StartTimer(Car.magnetDuration, TimerType.Magnet);
		AudioManager.PlaySustainedSFX("alrator_sfx_poder_iman_inicio", "alrator_sfx_poder_iman_loop", this.stuntTransform.gameObject, 1f, 1f, 0f);
	}

	public void DisableMagnet()
	{
		if (!this.magnetEnabled)
		{
			return;
		}
		Debug.Log("Magnet off");
		this.magnetEnabled = false;
		this.magnet.SetActive(this.magnetEnabled);
		// Releases the sustained loop started in EnableMagnet, ending it with the closing clip.
		AudioManager.ReleaseSustainedSFX("alrator_sfx_poder_iman_fin", this.stuntTransform.gameObject, 1f, 1f, 0.5f);
	}

	/// <summary>
	/// The collider shrinks 0.2 s later through SlideColliderChange, the slide lasts about 1 s
	/// through slideTime, and the FOV bump to 10 is reset by ResetZoom after 0.125 s. prevSlidePos
	/// seeds the first sweep.
	/// </summary>
	public void EnableSlide()
	{
		base.StartCoroutine("SlideColliderChange");
		this.anim.SetBool("barrer", true);
		this.previousRayCastCollider = null;
		this.slideTime = 1f;
		AlratorCamera.miniCrashFOV.targetValue = 10f;
		AlratorCamera.miniCrashFOV.smoothTime = LANE_SWICTH_DURATION;
		base.Invoke("ResetZoom", 0.125f);
		this.prevSlidePos = this.stuntTransform.position;
		base.StartCoroutine("CheckForSlideCollisions");
	}

	private IEnumerator SlideColliderChange()
	{
		yield return new WaitForSeconds(0.2f);
		AudioManager.PlaySFX("alrator_sfx_barrida", this.stuntTransform.gameObject, 0.9f, 1f, 0f, false);
		this.barrer.SetActive(true);
		// Uses the first BoxCollider among the children, halving its height from 0.8 to 0.4 and
		// lowering its centre from 0.5 to 0.4; DisableSlide restores both.
		BoxCollider boxCollider = base.GetComponentInChildren<BoxCollider>();
		boxCollider.size = new Vector3(0.5f, 0.4f, 0.6f);
		boxCollider.center = new Vector3(0f, 0.4f, 0f);
		yield break;
	}

	/// <summary>
	/// Each frame it checks the current position and six points from 15% to 90% of the way from
	/// last frame's position. A 2-unit move therefore gets checks about 0.3 apart, so objects
	/// between frames are not skipped. The loop runs until DisableSlide stops it.
	/// </summary>
	private IEnumerator CheckForSlideCollisions()
	{
		for (;;)
		{
			this.CheckSlideCollisions(this.stuntTransform.position);
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.15f));
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.3f));
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.45f));
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.6f));
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.75f));
			this.CheckSlideCollisions(Vector3.Lerp(this.prevSlidePos, this.stuntTransform.position, 0.9f));
			this.prevSlidePos = this.stuntTransform.position;
			yield return null;
		}
	}

	private IEnumerator LateSlideDisable()
	{
		yield return new WaitForSeconds(Time.deltaTime);
		this.DisableSlide();
		yield break;
	}

	public void DisableSlide()
	{
		BoxCollider boxCollider = base.GetComponentInChildren<BoxCollider>();
		boxCollider.size = new Vector3(0.5f, 0.8f, 0.6f);
		boxCollider.center = new Vector3(0f, 0.5f, 0f);
		this.anim.SetBool("barrer", false);
		this.slideTime = 0f;
		this.barrer.SetActive(false);
		base.StopCoroutine("CheckForSlideCollisions");
	}

	public void EnableTireFire(bool isEnabled)
	{
	}

	protected void EnableAirBoostParticles(Vector3 position)
	{
	}

	protected void DisableAirBoostParticles()
	{
	}

	/// <summary>
	/// Only toggles the root GameObject's active state; the particle systems under it follow.
	/// </summary>
	private void SetParticleSystemsEnabled(Transform root, bool enabled)
	{
		root.gameObject.SetActive(enabled);
	}

	private void ResetZoom()
	{
		AlratorCamera.miniCrashFOV.targetValue = 0f;
		AlratorCamera.miniCrashFOV.smoothTime = LANE_SWICTH_DURATION;
	}

	/// <summary>
	/// The duration is set before SetState so the head-start state sees it on entry. The use count
	/// is saved at once and achievements are rechecked.
	/// </summary>
	public void ActivateHeadStart(float duration)
	{
		this.stateHeadStart.SetDuration(duration);
		base.SetState("HeadStart", 0f);
		MonoSingleton<UserDataManager>.Instance.gameProgress.headStartsUsed++;
		MonoSingleton<UserDataManager>.Instance.Save();
		MonoSingleton<AchievementManager>.Instance.UpdateAchievementsStatus();
	}

	public Car()
	{
	}

	/// <summary>
	/// The order defines the indices used by Load and index. Each name must match a prefab under
	/// Resources/Characters, and Start and IntroWaveOnEnter test substrings of these names.
	/// </summary>
	public static string[] alratorNames = new string[]
	{
		"AlratorNormal",
		"AlratorBombero",
		"AlratorCharro",
		"AlratorCorredor",
		"AlratorSanta",
		"AlratorCupido",
		"AlratorAstronauta",
		"AlratorAzteca",
		"AlratorHuichol",
		"AlratorSamurai"
	};

	/// <summary>
	/// Static, so one value is shared by every Car; these are initialised from the *_BASE
	/// constants.
	/// </summary>
	public static float shieldDuration = Car.SHIELD_DURATION_BASE;

	public static float magnetDuration = Car.MAGNET_DURATION_BASE;

	public static float crashModeDuration = Car.CRASH_MODE_DURATION_BASE;

	public static float crashFill = Car.CRASH_FILL_BASE;

	public static float bonusGameFindChance = 0f;

	public static float freeRevives = 0f;

	public static float multiplier = Car.MULTIPLIER_BASE;

	private bool updateTrackPositionOnStunt = true;

	[NonSerialized]
	public FloatSDInterpolator cameraAimYoffset = new FloatSDInterpolator(1f);

	private CarStuntState stateCarStunt;

	private CarHeadStartState stateHeadStart;

	private float crashStartSpeed;

	private Vector3 crashStartRotation;

	private Vector3 crashRotation;

	private Vector3 crashStartPosition;

	private Vector3 crashOffset;

	private float crashHeight;

	private float crashStartDistance;

	private float crashStartTotalDistance;

	[NonSerialized]
	public float immunity;

	[NonSerialized]
	public float slideTime;

	[NonSerialized]
	public float blinking;

	[NonSerialized]
	public bool miniCrashEnabled;

	private GameObject shield;

	[NonSerialized]
	public bool shieldEnabled;

	[NonSerialized]
	public float shieldTime;

	private GameObject magnet;

	private float magnetEnergy;

	[NonSerialized]
	public bool magnetEnabled;

	private GameObject barrer;

	private GameObject crecer;

	/// <summary>
	/// 0 until the first dodge voice plays; after that it cycles between 1 and 4.
	/// </summary>
	private int esquCount;

	private Vector3 prevSlidePos;

	private bool nearObs;

	/// <summary>
	/// Crash compares this by subtracting a frame, while TrackPositionUpdate compares it against
	/// Time.time plus 0.6.
	/// </summary>
	private float nearObsTime;

	private int currentMission;

	/// <summary>
	/// Cleared and refilled on each CheckNearMiss.
	/// </summary>
	private List<PoolManaged> nearObstacles = new List<PoolManaged>();

	[NonSerialized]
	private float doubleCoinerEnergy;

	public bool doubleCoinerEnabled;

	private float coinRocketEnergy;

	[NonSerialized]
	public bool coinRocketEnabled;

	[NonSerialized]
	public bool airBoosterEnabled;

	public ParticleSystem airbooster;

	public ParticleSystem airboosterDust;

	[NonSerialized]
	public Color dustColor;

	private int boostChain;

	public bool headStart;

	private ParticleSystem rearLeftTireFire;

	private ParticleSystem rearRightTireFire;

	[NonSerialized]
	public ParticleSystem dustParticles;

	[NonSerialized]
	public NestedParticleSystems stuntParticles;

	public int XPToUnlock;

	private ParticleSystem[] crashAvailableParticles;

	[NonSerialized]
	public bool crashMode;

	private Transform explosionBlastTransform;

	private bool nextSegmentCameraSet;

	[NonSerialized]
	public int freeRevivesLeft;

	[Header("Powerup Elements")]
	public GameObject currentAlrator;

	public GameObject samurai;

	public ParticleSystem smokeBomb;

	public ParticleSystem[] swordParticles;

	[Tooltip("0-CurrentAlrator, 1-Samurai")]
	public Animator[] alratorAnimators;

	public ParticleSystem bubbles;

	/// <summary>
	/// Each starts as an empty delegate, so invoking it needs no null check.
	/// </summary>
	public static Car.BoolDelegate OnSuperVitaminas = delegate(bool state)
	{
	};

	public static Car.BoolDelegate OnFloatingAlrator = delegate(bool state)
	{
	};

	public static Car.BoolDelegate OnSamuraiSword = delegate(bool state)
	{
	};

	/// <summary>
	/// All three power-up lengths are 10 seconds.
	/// </summary>
	private static float superVitaminasDuration = 10f;

	private static float floatingAlratorDuration = 10f;

	private static float samuraiSwordDuration = 10f;

	private float floatingAlratorYFix;

	/// <summary>
	/// Flips on each SamuraiAnimation call to alternate between the two katana triggers.
	/// </summary>
	private bool katana1;

	public delegate void BoolDelegate(bool state);
}
