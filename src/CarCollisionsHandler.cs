/*
 * Turns the player car's collisions into gameplay effects. The base class dispatches each
 * collision by tag, and these overrides handle them. Pickups go back to their pool and switch on a
 * power-up on the cached Car. Coins play a sound whose pitch rises through a quick run and bump
 * coin counters. Obstacles are either knocked away, when the car is in crash mode, immune or
 * shielded, or they crash the car. Counters in UserDataManager.globalTriggerData are bumped before
 * MissionManager.UpdateCompletionStatus is called, so each recheck sees the new count.
 */
using PaperPlaneTools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarCollisionsHandler : CarCollisionsHandlerBase
{
	/// <summary>
	/// Pitch for the next small-coin sound. It starts at 0.75, rises by 0.05 per small coin and
	/// wraps back after passing 1.75.
	/// </summary>
	private float coinAudioPitch = 0.75f;
	/// <summary>
	/// Starting at -1 puts the first small coin more than 0.5 s after the "last" one even at time
	/// zero, so the first pickup resets the pitch.
	/// </summary>
	private float lastCoinHitTime = -1;
	private float lastBoosterHitTime;

	private Car _cachedCar;

	/// <summary>
	/// Looks up the Car on this object on first access and reuses it afterwards; if none is found,
	/// the lookup repeats on each access.
	/// </summary>
	public Car cachedCar
	{
		get
		{
			if (_cachedCar == null)
			{
				_cachedCar = GetComponent<Car>();
			}
			return _cachedCar;
		}
	}

	/// <summary>
	/// Matches the collider name by substring in the order below, so a name containing several keys
	/// takes the first matching branch. Each match returns the pickup to its pool, plays the shared
	/// pickup sound and enables one power-up. Only magnet and shield pickups also bump a counter
	/// and recheck missions. A name matching no key leaves the pickup in place.
	/// </summary>
	protected override void HitCollectible(Collision collision)
	{
        // Pickups are ignored during crash mode or head start; both the headStart flag and a
        // current state named HeadStart count as head start.
        if (cachedCar.crashMode
            || cachedCar.headStart
            || cachedCar.currentState.name == "HeadStart")
        {
            return;
        }

        if (collision.collider.name.Contains("Magnet"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableMagnet();
            UserDataManager.globalTriggerData.magnetHits++;			
            MissionManager.Instance.UpdateCompletionStatus();
        }
        else if (collision.collider.name.Contains("Shield"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableShield();
            UserDataManager.globalTriggerData.shieldHits++;			
            MissionManager.Instance.UpdateCompletionStatus();
        }
        else if (collision.collider.name.Contains("MegaAlrator"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableMegaAlrator();
        }
        else if (collision.collider.name.Contains("SuperVitaminas"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableSuperVitaminas();
        }
        else if (collision.collider.name.Contains("FloatingAlrator"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableFloatingAlrator();
        }
        else if (collision.collider.name.Contains("SamuraiSword"))
        {
            collision.collider.GetComponent<PoolManaged>().Despawn();
            AudioManager.PlaySFX("alrator_sfx_poder_agarrarPoderes", cachedCar.gameObject, 0.9f);
            cachedCar.EnableSamuraiSword();
        }
	}

	protected override void HitCoin(Collision collision)
	{
		// The particles are parented to the stunt transform and raised one unit along this car's
		// up axis from the coin.
		CreateCoinPickupParticles(cachedCar.stuntTransform, collision.collider.transform.position + cachedTransform.up, Color.yellow);
		collision.collider.GetComponent<Coin>().GetPickedUp();

		// A gap over 0.5 s since the last small coin starts a new run at base pitch. With coins at
		// 10.0, 10.3 and 10.9 s, the pitches played are 0.75, 0.80 and then 0.75 again, because
		// the gap is measured from 10.3.
		if (Time.time - lastCoinHitTime > 0.5f)
		{
			coinAudioPitch = 0.75f;
		}

		// An x scale below 1 marks a small coin. Anything else counts as a big coin, which plays
		// at the current pitch but neither raises it nor updates lastCoinHitTime.
		if (collision.collider.transform.localScale.x < 1)
		{
			lastCoinHitTime = Time.time;
			AudioManager.PlaySFX("alrator_sfx_alratorVitaminas", collision.gameObject, 0.75f, coinAudioPitch);
			coinAudioPitch += 0.05f;

			// Keeps the pitch within the 0.75 to 1.75 band during a long run.
			if (coinAudioPitch > 1.75f)
			{
				coinAudioPitch = 0.75f;
			}

			UserDataManager.globalTriggerData.coinHits++;

			// Only the first current mission decides whether to recheck. The counter still rises
			// when a different mission type is first.
			if (MissionManager.Instance.CurrentMissions[0].Type == TaskType.coinHits)
			{
				MissionManager.Instance.UpdateCompletionStatus();
			}
		}
		else
		{
			AudioManager.PlaySFX("alrator_sfx_alratorVitaminas", collision.gameObject, 0.75f, coinAudioPitch);

			UserDataManager.globalTriggerData.bigCoinHits++;

			if (MissionManager.Instance.CurrentMissions[0].Type == TaskType.bigCoinHits)
			{
				MissionManager.Instance.UpdateCompletionStatus();
			}
		}
	}

	/// <summary>
	/// A barrel either breaks apart or crashes the car. Either way, the barrel is then despawned
	/// and DisableShield is called.
	/// </summary>
	protected override void HitBarrel(Collision collision)
	{
        // While the car is blinking or in head start, barrels pass through untouched and the
        // shield stays as it is.
        if (cachedCar.blinking > 0
            || cachedCar.headStart
            || cachedCar.currentState.name == "HeadStart")
        {
            return;
        }

        var crashableObstacle = collision.collider.GetComponent<CrashableObstacle>();

        // The obstacle is flagged crashed before the branch, so the flag is set even when the car
        // is the one that crashes.
        if (crashableObstacle != null)
        {
            crashableObstacle.crashed = true;
        }

        // In crash mode, with immunity above zero or with an active shield, the barrel's child
        // bodies are blown away with force 75 and the car keeps driving.
        if (cachedCar.crashMode || cachedCar.immunity > 0 || cachedCar.shieldEnabled)
        {
            CrashModeCrash(collision.gameObject, collision, 25, 75f);
            AlratorCamera.shakeWeight = 1f;
        }
        else if (cachedCar.immunity <= 0)
        {
            cachedCar.anim.SetBool("chocar", true);

            cachedCar.DisableFloatingAlrator();
            cachedCar.DisableSuperVitaminas();

            // The explosion sits at the first contact point in x and z, but at the car's height.
            PoolManager.SpawnPrefabWithName("Destruccion Dr").cachedTransform.position =
	            new Vector3(collision.contacts[0].point.x, cachedTransform.position.y, collision.contacts[0].point.z);

            AlratorCamera.shakeWeight = 3f;

            // Skipping the Crash state keeps a second hit during a crash from reporting analytics
            // again or restarting the crash.
            if (cachedCar.currentState != cachedCar.States["Crash"])
            {
                var analyticData = new Dictionary<string, object>
                {
                    {
                        "collision_object", collision.collider.name
                    }
                };

                MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PlayerCollision, analyticData);

                cachedCar.Crash(Vector3.zero, new Vector3(0f, 450f, 0f), 0f);
            }
        }

        collision.gameObject.GetComponent<PoolManaged>().Despawn();
        cachedCar.DisableShield();
	}

	/// <summary>
	/// Wakes each body by making it non-kinematic and enabling its collider. It then applies an
	/// impulse of hitVector times force, plus a torque impulse at 5% of that. For example, force 40
	/// on the local direction (0, 0.35, 1.5) gives an impulse of (0, 14, 60) before the transform
	/// to world space.
	/// </summary>
	private void HitRigidBodies(List<Rigidbody> rigidBodies, Vector3 hitVector, float force)
	{
		for (int i = 0; i < rigidBodies.Count; i++)
		{
			rigidBodies[i].isKinematic = false;
			rigidBodies[i].GetComponent<Collider>().enabled = true;
			rigidBodies[i].AddForce(hitVector * force, ForceMode.Impulse);
			rigidBodies[i].AddTorque(hitVector * force * 0.05f, ForceMode.Impulse);
		}
	}

    /// <summary>
    /// Has three outcomes. Crash mode explodes and despawns the group. Immunity or a shield
    /// despawns it with hit sparks. Otherwise the car crashes. Every hit past the guard then
    /// disables the group's own collider, launches its children and calls DisableShield.
    /// </summary>
    protected override void HitPhysicsGroup(Collision collision)
    {
        if (cachedCar.blinking > 0
            || cachedCar.headStart
            || cachedCar.currentState.name == "HeadStart")
        {
            return;
        }


        var crashableObstacle = collision.collider.GetComponent<CrashableObstacle>();

        if (crashableObstacle != null)
        {
            crashableObstacle.crashed = true;
        }

        // Fetched before the branches because it is used after them, once the group may already be
        // despawned.
        var physicsGroup = collision.collider.GetComponent<PhysicsGroup>();

        if (cachedCar.crashMode)
        {
            AudioManager.PlaySFX("alrator_sfx_poder_choque_EscudoMegaAlrator", collision.gameObject);
            CreateExplosionParticles(collision.contacts[0].point + (Vector3.up * 0.25f), true);
            collision.gameObject.GetComponent<PoolManaged>().Despawn();
        }
        else if (cachedCar.immunity > 0 || cachedCar.shieldEnabled)
        {
            AudioManager.PlaySFX("alrator_sfx_poder_choque_EscudoMegaAlrator", collision.gameObject);
            CreateHitParticles(collision.contacts[0].point);
            collision.gameObject.GetComponent<PoolManaged>().Despawn();
            AlratorCamera.shakeWeight = 1f;
            cachedCar.SamuraiAnimation();
        }
        else
        {
            AudioManager.PlaySFX("alrator_sfx_choque", collision.gameObject);
            PlayAlratorVoice(collision.gameObject, 0.2f);

            // A collider named exactly Valla plays the low-crash animation flag; any other name
            // plays the regular one. Both disable the same two power-ups.
            if (collision.transform.name == "Valla")
            {
                cachedCar.anim.SetBool("chocarLow", true);

                cachedCar.DisableFloatingAlrator();
                cachedCar.DisableSuperVitaminas();
            }
            else
            {
                cachedCar.anim.SetBool("chocar", true);

                cachedCar.DisableFloatingAlrator();
                cachedCar.DisableSuperVitaminas();
            }

            // Only the first hit outside the Crash state reports analytics and starts the crash,
            // which pops the car straight up with a 450 spin on y.
            if (cachedCar.currentState != cachedCar.States["Crash"])
            {
                var analyticData = new Dictionary<string, object>
                {
                    {
                        "collision_object", collision.collider.name
                    }
                };

                MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PlayerCollision, analyticData);

                cachedCar.Crash(Vector3.zero, new Vector3(0f, 450f, 0f), 0f);
            }

            AlratorCamera.shakeWeight = 2f;
        }

        // Turning off the group collider leaves only the freed children to collide. The push
        // direction (0, 0.35, 1.5) is local to this car, so it points forward and slightly up.
        physicsGroup.GetComponent<Collider>().enabled = false;
        HitRigidBodies(physicsGroup.childRigidBodies, cachedTransform.TransformDirection(new Vector3(0f, 0.35f, 1.5f)), 40f);

        cachedCar.DisableShield();
    }
		
	/// <summary>
	/// Name substrings choose which landmark counter to bump. Missions are rechecked after every
	/// city collider, even one that matches no landmark.
	/// </summary>
	protected override void HitCityCol(Collision collision)
	{
		if (collision.transform.name.Contains("Angle"))
		{
			Debug.Log("angel reached");
			UserDataManager.globalTriggerData.angelReached++;
		}
		else if (collision.transform.name.Contains("BellasArtes"))
		{
			Debug.Log("bellas artes reached");
			UserDataManager.globalTriggerData.bellasArtesReachedn++;
		}
		else if (collision.transform.name.Contains("ChichenItza"))
		{
			Debug.Log("Chichen Itza reached");
			UserDataManager.globalTriggerData.chichenItzaReached++;
		}
		else if (collision.transform.name.Contains("NohochMul"))
		{
			Debug.Log("Nohoch Mul reached");
			UserDataManager.globalTriggerData.nohochMulReached++;
		}

		MissionManager.Instance.UpdateCompletionStatus();
	}

	protected override void HitNPCCar(Collision collision)
	{
		// Unlike the other guards, this one null-checks currentState before reading its name.
		if (cachedCar.blinking > 0
            || cachedCar.headStart
            || (cachedCar.currentState != null && cachedCar.currentState.name == "HeadStart"))
		{
			return;
		}
		// The collider's ParentLink leads to the root NPC object, from which the NPCCar, its
		// driver, its rigidbody and its pool handle are all fetched.
		GameObject referencedObstacle = collision.gameObject.GetComponent<ParentLink>().parent;

		// A protected car stops the NPC and flags its driver crashed. It then launches the NPC's
		// rigidbody with force 80 and returns the NPC to its pool after 3 seconds.
		if (cachedCar.crashMode || cachedCar.shieldEnabled || cachedCar.immunity > 0)
		{
			if (referencedObstacle.GetComponent<NPCCar>() != null)
			{
				Debug.Log("Car stopped");
				referencedObstacle.GetComponent<NPCCar>().SetState("Stopped", 0);
			}

			if (referencedObstacle.GetComponentInChildren<NPCCarDriver>() != null)
			{
				Debug.Log("Car crashed");
				referencedObstacle.GetComponentInChildren<NPCCarDriver>().crashed = true;
			}

			Rigidbody obstacleRigidbody = referencedObstacle.GetComponentInChildren<Rigidbody>();
			float force = 80f;
			// The direction comes from the stunt transform, so the push follows the car's current
			// stunt rotation.
			Vector3 hitVector = cachedCar.stuntTransform.TransformDirection(new Vector3(0f, 0.35f, 1.5f));

			if (obstacleRigidbody != null)
			{
				obstacleRigidbody.isKinematic = false;
				obstacleRigidbody.useGravity = true;
				obstacleRigidbody.AddForce(hitVector * force, ForceMode.Impulse);
				obstacleRigidbody.AddTorque(hitVector * force * 0.05f, ForceMode.Impulse);
			}

			AudioManager.PlaySFX("alrator_sfx_poder_choque_EscudoMegaAlrator", collision.gameObject);
			cachedCar.SamuraiAnimation();
			referencedObstacle.GetComponentInChildren<PoolManaged>().DespawnAfterSeconds(3f);
		}
		else if (cachedCar.currentState.name != "Crash" &&
		         !referencedObstacle.GetComponentInChildren<NPCCarDriver>().crashed)
		{
			// Reached only when the car is not already in Crash and this NPC's driver has not
			// crashed, so one NPC cannot crash the car twice.
			PlayAlratorVoice(collision.gameObject, 0.2f);
			// A collider name containing pesero plays the regular crash flag; all others play the
			// low one.
			if (collision.transform.name.Contains("pesero"))
			{
				cachedCar.anim.SetBool("chocar", true);
				cachedCar.DisableFloatingAlrator();
				cachedCar.DisableSuperVitaminas();

			}
			else
			{
				cachedCar.anim.SetBool("chocarLow", true);
				cachedCar.DisableFloatingAlrator();
				cachedCar.DisableSuperVitaminas();
			}

			AudioManager.PlaySFX("alrator_sfx_choque_autos", collision.gameObject);
			CreateHitParticles(collision.contacts[0].point);

			var analyticData = new Dictionary<string, object>
			{
				{
					"collision_object", collision.collider.name
				}
			};

			MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.PlayerCollision, analyticData);

			// The crash carries a quarter of the car's speed forward and spins harder than an
			// obstacle crash. At speed 40, the first argument is (0, 0, 10).
			cachedCar.Crash(Vector3.forward * cachedCar.speed * 0.25f,
				new Vector3(180f, 720f, 0f), 2f);
			AlratorCamera.shakeWeight = 4f;
		}

        // Runs after both branches, and also when the hit was ignored because the car was already
        // crashing.
        cachedCar.DisableShield();
	}


	/// <summary>
	/// Picks a crash voice line. When this car's own name contains Cupido, its line plays when
	/// Random.Range(0, 1) exceeds 0.3, about 70% of hits. Otherwise a collider named with Tacos
	/// gets its fixed line, and anything else gets a random case. The delay is passed through to
	/// every line.
	/// </summary>
	private void PlayAlratorVoice(GameObject col, float delay)
	{
		if (name.Contains("Cupido") && Random.Range(0f, 1f) > 0.3f)
		{
			if (name.Contains("Cupido"))
			{
				AudioManager.PlaySFX("alrator_voces_perder_cupido", col,1, 1, delay);
			}
		}
		else
		{
			if (col.name.Contains("Tacos"))
			{
				AudioManager.PlaySFX("voice_crashTacos", col, 1, 1, delay);
				return;
			}

			// Integer Random.Range excludes its upper bound, so the index runs from 0 to 23, one
			// per case below.
			var voiceIndex = Random.Range(0, 24);

			switch (voiceIndex)
			{
				case 0:
					AudioManager.PlaySFX("alrator_voces_perder_vocho", col, 1, 1, delay);
					break;
				case 1:
					AudioManager.PlaySFX("alrator_voces_perder_jetta", col,1, 1, delay);
					break;
				case 2:
					AudioManager.PlaySFX("alrator_voces_perder_barricadaBaja", col,1, 1, delay);
					break;
				case 3:
					AudioManager.PlaySFX("alrator_voces_perder_barricadaBaja", col,1, 1, delay);
					break;
				case 4:
					AudioManager.PlaySFX("alrator_voces_perder_barricadaAlta", col,1, 1, delay);
					break;
				case 5:
					AudioManager.PlaySFX("alrator_voces_perder_tacos", col,1, 1, delay);
					break;
				case 6:
					AudioManager.PlaySFX("alrator_voces_perder_CochesChocados", col,1, 1, delay);
					break;
				case 7:
					AudioManager.PlaySFX("alrator_voces_general_1", col, 1, 1, delay);
					break;
				case 8:
					AudioManager.PlaySFX("alrator_voces_general_2", col,1, 1, delay);
					break;
				case 9:
					AudioManager.PlaySFX("alrator_voces_general_3", col, 1, 1, delay);
					break;
				case 10:
					AudioManager.PlaySFX("alrator_voces_general_4", col,1, 1, delay);
					break;
				case 11:
					AudioManager.PlaySFX("alrator_voces_general_5",col, 1, 1, delay);
					break;
				case 12:
					AudioManager.PlaySFX("alrator_voces_general_6",col, 1, 1, delay);
					break;
				case 13:
					AudioManager.PlaySFX("alrator_voces_general_7", col,1, 1, delay);
					break;
				case 14:
					AudioManager.PlaySFX("alrator_voces_general_8", col, 1, 1, delay);
					break;
				case 15:
					AudioManager.PlaySFX("alrator_voces_general_9",col, 1, 1, delay);
					break;
				case 16:
					AudioManager.PlaySFX("alrator_voces_general_10",col, 1, 1, delay);
					break;
				case 17:
					AudioManager.PlaySFX("alrator_voces_general_11", col,1, 1, delay);
					break;
				case 18:
					AudioManager.PlaySFX("alrator_voces_general_12",col, 1, 1, delay);
					break;
				case 19:
					AudioManager.PlaySFX("alrator_voces_general_13", col,1, 1, delay);
					break;
				case 20:
					AudioManager.PlaySFX("alrator_voces_general_13", col,1, 1, delay);
					break;
				case 21:
					AudioManager.PlaySFX("voice_ayAsombrado",col, 1, 1, delay);
					break;
				case 22:
					AudioManager.PlaySFX("voice_ouchMeDolio",col, 1, 1, delay);
					break;
				case 23:
					AudioManager.PlaySFX("voice_quienPusoEsto",col, 1, 1, delay);
					break;
			}
		}
	}

	/// <summary>
	/// The trigger's accelerometerEnabled flag decides whether tilt input starts or ends on the
	/// CarUserInput beside this handler.
	/// </summary>
	protected override void HitAccelerometerTrigger(Collision collision)
	{
		bool accelerometerEnabled = collision.gameObject.GetComponent<AccelerometerTrigger>().accelerometerEnabled;

		if (accelerometerEnabled)
		{
			GetComponent<CarUserInput>().StartAccelerometerInput(-100f);
		}
		else
		{
			GetComponent<CarUserInput>().EndAccelerometerInput();
		}
	}

    /// <summary>
    /// Places an explosion parented to the car, 0.25 above the first contact. It then pushes the
    /// parent's PhysicsGroup children along the stunt transform's (0, 0.25, 1) with the given
    /// force.
    /// </summary>
    private void CrashModeCrash(GameObject parent, Collision collision, int value, float force)
    {
        CreateExplosionParticles(collision.contacts[0].point + (Vector3.up * 0.25f), true);

        var physicsGroup = parent.GetComponent<PhysicsGroup>();
        HitRigidBodies(physicsGroup.childRigidBodies, cachedCar.stuntTransform.TransformDirection(new Vector3(0f, 0.25f, 1f)), force);
    }

	/// <summary>
	/// Advances the level-1 tutorial one swipe step per trigger, and only while the tutorial is not
	/// done and no step is running. The order is None, SwipeRight, SwipeLeft, SwipeUp, SwipeDown,
	/// keyed on lastTutorialStep. Once SwipeDown is the last step, later triggers start nothing.
	/// </summary>
	protected override void HitTutorialTrigger(Collision collision)
	{
        Debug.Log("current step :: " + MonoSingleton<TutorialLogic>.Instance.currentTutorialStep + " Last tutorial step :: " + MonoSingleton<TutorialLogic>.Instance.lastTutorialStep);
        if (!MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone && MonoSingleton<TutorialLogic>.Instance.currentTutorialStep == TutorialLogic.TutorialStep.None)
        {
            Debug.Log("current level :: " + MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level);
            if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level == 1)
            {
                if (MonoSingleton<TutorialLogic>.Instance.lastTutorialStep == TutorialLogic.TutorialStep.None)
                {
                    Debug.Log("Swipe right step ::");
                    MonoSingleton<TutorialLogic>.Instance.StartStep(TutorialLogic.TutorialStep.SwipeRight, 0f);
                }
                else if (MonoSingleton<TutorialLogic>.Instance.lastTutorialStep == TutorialLogic.TutorialStep.SwipeRight)
                {
                    MonoSingleton<TutorialLogic>.Instance.StartStep(TutorialLogic.TutorialStep.SwipeLeft, 0f);
                }
                else if (MonoSingleton<TutorialLogic>.Instance.lastTutorialStep == TutorialLogic.TutorialStep.SwipeLeft)
                {
                    MonoSingleton<TutorialLogic>.Instance.StartStep(TutorialLogic.TutorialStep.SwipeUp, 0f);
                }
                else if (MonoSingleton<TutorialLogic>.Instance.lastTutorialStep == TutorialLogic.TutorialStep.SwipeUp)
                {
                    MonoSingleton<TutorialLogic>.Instance.StartStep(TutorialLogic.TutorialStep.SwipeDown, 0f);
                }
            }
        }
	}
}
