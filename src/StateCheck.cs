/*
 * Caches the sibling Car on Start and reads its current state each frame.
 */
using UnityEngine;

public class StateCheck : MonoBehaviour {

    private Car cachedCar;
    private void Start() {
        cachedCar = GetComponent<Car>();
    }
    private void Update() {
        var currentState = cachedCar.currentState;
    }
}
