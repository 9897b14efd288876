/*
 * Runs a garage scene in Unity: hinged and sliding doors, a platform that lowers and spins the
 * current car, sun-shaft fades, particle bursts and an upgrade gun with two eased joint angles.
 * Public methods mostly set interpolator targets or start coroutines and iTween tweens. Update is
 * the one place that turns the gun angles into rotations each frame. The car is reached through
 * GameManager.car rather than held here. Awake must collect the sun-shaft renderers before any
 * fade runs.
 */
using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour
{
	public GameObject slidingDoor;
	public GameObject platform;
	public GameObject leftDoor;
	public GameObject rightDoor;
	public GameObject garageSmokePuff;
	public GameObject garageUpgradeGunRay;
	public GameObject garageUnlockParticles;
	public Transform upgradeGunForeArmTransform;
	public Transform upgradeGunTransform;
	public GameObject sunShafts;
	
	FloatSDInterpolator upgradeGunForeArmAngle = new FloatSDInterpolator(0.25f);
	FloatSDInterpolator upgradeGunAngle = new FloatSDInterpolator(0.25f);
	/// <summary>
	/// Filled once in Awake and shared by every fade, so a fade started later still reaches
	/// renderers under sunShafts.
	/// </summary>
	Renderer[] sunshaftRendereres;
	
	const float PLATFORM_SPEED_ANIM_DURATION = 0.5f;


	void Awake()
	{
		sunshaftRendereres = sunShafts.GetComponentsInChildren<Renderer>();
		
		// main turret gun
		upgradeGunForeArmAngle.value = upgradeGunForeArmAngle.targetValue = 45;
		// Setting value and targetValue together puts the gun in its hidden pose with no easing;
		// the angles match HideUpgradeGun.
		upgradeGunAngle.value = upgradeGunAngle.targetValue = 35;
	}


	void Reset()
	{
		leftDoor.transform.localRotation = rightDoor.transform.localRotation = Quaternion.identity;
		gameObject.SetActive( true );
		
		// Start and end are both 1, so this snaps the shafts back to full intensity within about
		// one frame.
		StartCoroutine( FadeSunShaftsCoroutine( 1f, 1f, 0.01f ) );
	}


	public void Deactivate()
	{
		gameObject.SetActive( false );
	}


	public void LoadSelectedCarImmediate()
	{
	}


	public void LoadSelectedCar( int index )
	{
	}


	public void ShowNextCar()
	{
	}


	public void ShowPrevCar()
	{
	}


	void OpenSlidingDoor()
	{
		slidingDoor.GetComponent<Animation>()["Take 001"].speed = -4f;
		// A speed of -4 with time set to the clip length plays the clip backwards from its last
		// frame at four times speed.
		slidingDoor.GetComponent<Animation>()["Take 001"].time = slidingDoor.GetComponent<Animation>()["Take 001"].length;
		slidingDoor.GetComponent<Animation>().CrossFade( "Take 001" );
	}


	public void FadeOutSunShafts()
	{
		StartCoroutine( FadeSunShaftsCoroutine( 1f, 0f, 1f ) );
	}
	

	IEnumerator FadeSunShaftsCoroutine( float start, float end, float duration )
	{
		var t = 0f;
		// A duration of zero or less writes only the end value.
		while( t < duration )
		{
			var intensity = Mathf.Lerp( start, end, t / duration );
			
			// loop over all our renderers and fade their intensity
			foreach( var r in sunshaftRendereres )
			{
				r.material.SetFloat( "_Intensity", intensity );
			}
			yield return null;
			
			// Time is added after the yield, so the first frame always writes the start value;
			// with 1 to 0 over 1 s, t = 0.5 gives 0.5.
			t += Time.deltaTime;
		}

		foreach( var r in sunshaftRendereres )
			r.material.SetFloat( "_Intensity", end );
	}

	
	void CloseSlidingDoor()
	{
		slidingDoor.GetComponent<Animation>()["Take 001"].speed = 4f;
		// The mirror of OpenSlidingDoor: the clip plays forwards from its first frame at four
		// times speed.
		slidingDoor.GetComponent<Animation>()["Take 001"].time = 0;
		slidingDoor.GetComponent<Animation>().CrossFade( "Take 001" );
	}


	// door animating
	public void OpenDoors()
	{
		// A local y of 345 equals -15, so the doors swing to mirrored angles over one second.
		iTween.RotateTo( leftDoor,	iTween.Hash( "y", 345, "time", 1, "islocal", true, "easetype", "easeInOutQuad" ) );
		iTween.RotateTo( rightDoor, iTween.Hash( "y", 15, "time", 1, "islocal", true, "easetype", "easeInOutQuad" ) );
	}


	#region Garage management

	void AddCarToPlatform(Car car)
	{
		GameManager.car.cachedTransform.parent = platform.transform;
		GameManager.car.cachedTransform.localScale = Vector3.one;
		GameManager.car.cachedTransform.localPosition = new Vector3( 0, 0.25f, 0 );
		// The car sits 0.25 above the platform's pivot and, as its child, follows the drop and
		// spin.
		GameManager.car.cachedTransform.localRotation = Quaternion.identity;
	}


	void DetachCarFromPlatform()
	{
		GameManager.car.cachedTransform.parent = null;
	}


	// car loading
	void LoadCar( int carIndex)
	{
		DestroyImmediate( GameManager.car.gameObject );
		AddCarToPlatform( GameManager.car );

		// the door is open but jump forward so we wont have to wait for it.
		Invoke( "OpenSlidingDoor", .5f );

		// drop the platform and spin it half a rev
		iTween.MoveTo( platform, iTween.Hash( "delay", 0.5f, "y", 0, "time", PLATFORM_SPEED_ANIM_DURATION, "islocal", true, "easetype", "easeOutQuad", "onComplete", "DetachCarFromPlatform", "onCompleteTarget", gameObject ) );
		// Uses the same 0.5 s delay and duration as the drop, so the half turn and the drop both
		// end at 1 s, when the drop's onComplete detaches the car.
		iTween.RotateAdd( platform, iTween.Hash( "delay", 0.5f, "y", 180, "time", PLATFORM_SPEED_ANIM_DURATION, "easetype", "easeOutQuad" ) );
	}

	#endregion

	
	void SaveCarData()
	{
		// save the current paint color and active upgrade
		var color = GameManager.car.color;
		// Stored as text under "<name> color", e.g. "1.00, 0.50, 0.25", in the invariant culture as Car reads it.
		PlayerPrefs.SetString( GameManager.car.name + " color", string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}, {1:0.00}, {2:0.00}", color.r, color.g, color.b ) );
		// The upgrade is stored as an integer index under "<name> activeUpgrade".
		PlayerPrefs.SetInt( GameManager.car.name + " activeUpgrade", GameManager.car.activeUpgradeIndex );
	}


	public void ShowUnlockParticles()
	{
		StartCoroutine( PlayParticleEffectsCoroutine( garageUnlockParticles, 5f ) );
	}


	public void ShowUpgradeGun()
	{
		upgradeGunForeArmAngle.targetValue = 0;
		upgradeGunAngle.targetValue = 12;
	}
		
	
	public void HideUpgradeGun()
	{
		upgradeGunForeArmAngle.targetValue = 45;
		upgradeGunAngle.targetValue = 35;
	}

	
	public void FireUpgradeGun()
	{
		StartCoroutine( FireUpgradeGunCoroutine() );
	}
	
	
	public void UnlockCar()
	{
		var go = Instantiate( garageSmokePuff );
		go.transform.position = Vector3.zero;
	}


	void Update()
	{
		// Each axis is read through updateValue every frame, so a target set by ShowUpgradeGun or
		// HideUpgradeGun is reached over several frames.
		upgradeGunForeArmTransform.localRotation = Quaternion.Euler( upgradeGunForeArmAngle.updateValue, 0, 0 );
		upgradeGunTransform.localRotation = Quaternion.Euler( upgradeGunAngle.updateValue, 0, 0 );
	}


	IEnumerator FireUpgradeGunCoroutine()
	{
		AlratorCamera.shakeWeight = 3f;
		
		// fire part 1
		StartCoroutine( PlayParticleEffectsCoroutine( garageUpgradeGunRay, 1 ) );
		
		yield return new WaitForSeconds( 0.25f );
		// Timeline: the ray runs from 0 to 1 s, the smoke from 0.25 to 2.25 s, and the reset below
		// runs at 2.25 s.
		StartCoroutine( PlayParticleEffectsCoroutine( garageSmokePuff, 2 ) );
		yield return new WaitForSeconds( 1 );

		yield return new WaitForSeconds( 1 );

		// reset vehicle
		GameManager.car.cameraAimYoffset.targetValue = 0;
		GameManager.gameCamera.upgradeGunCameraWeight.targetValue = 0;

		HideUpgradeGun();
	}
	

	IEnumerator PlayParticleEffectsCoroutine( GameObject go, float duration )
	{
		// Passing true includes inactive children, which matters because the object is inactive
		// between plays.
		var particleSystems = go.GetComponentsInChildren<ParticleSystem>( true );

		go.SetActive( true );
		foreach( var ps in particleSystems )
		{
			ps.enableEmission = true;
			ps.Play();
		}

		yield return new WaitForSeconds( duration );
		
		foreach( var ps in particleSystems )
		{
			ps.enableEmission = false;
			ps.Stop();
		}

		// Leaves the object inactive, so the next call's SetActive(true) restarts it from a known
		// state.
		go.SetActive( false );
	}
	
}
