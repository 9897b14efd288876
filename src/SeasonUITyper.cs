/*
 * SeasonUI tags an object with a SeasonUIType. SeasonParticles switches two particle objects
 * according to lastSelectedCar. ChristmasParticles shows for car 4 and is set in Awake and
 * whenever UpdateSettings is called. CupidoParticles shows for car 5 and is checked every frame,
 * but only in the scene named "Game".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public enum SeasonUIType{
	Cupido,
	Day,
	Hallowen,
	Valentine,
}

public class SeasonUI : MonoBehaviour {
	public SeasonUIType Type;
}

public class SeasonParticles : MonoBehaviour {

	public GameObject ChristmasParticles;

	public GameObject CupidoParticles;

	bool GameCheck = false;
	void Awake(){
		UpdateSettings();
	}

	void Update(){
		// While CupidoParticles is active in Game, the car is not checked again. In any other
		// scene the particles are switched off.
		if(SceneManager.GetActiveScene().name == "Game" && !CupidoParticles.activeSelf){
			CupidoParticles.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == 5);
		} else if(SceneManager.GetActiveScene().name != "Game"){
			CupidoParticles.SetActive(false);
		}
	}

	/*
	 * Sets the particles depending on the selected car
	 */
	public void UpdateSettings(){
		ChristmasParticles.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == 4);
	}

}
