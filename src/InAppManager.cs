/*
 * Builds a random three-digit code, keeps it in code, and returns it spelled out as
 * comma-separated words.
 */
using UnityEngine;

public class InAppManager : MonoSingleton<InAppManager> {

	public int [] code;
	
	public string getRandomSequence() {

		string returnValue = "";
		

		foreach(int c in generateRandomSequence()) {

			if (c == 0) {
				returnValue = returnValue + "Zero, ";
			}
			else if (c == 1) {
				returnValue = returnValue + "One, ";
			}
			else if (c == 2) {
				returnValue = returnValue + "Two, ";
			}
			else if (c == 3) {
				returnValue = returnValue + "Three, ";
			}
			else if (c == 4) {
				returnValue = returnValue + "Four, ";
			}
			else if (c == 5) {
				returnValue = returnValue + "Five, ";
			}
			else if (c == 6) {
				returnValue = returnValue + "Six, ";
			}
			else if (c == 7) {
				returnValue = returnValue + "Seven, ";
			}
			else if (c == 8) {
				returnValue = returnValue + "Eight, ";
			}
			else if (c == 9) {
				returnValue = returnValue + "Nine, ";
			}

		}

		// Drops the trailing comma and space: digits 3, 0, 7 give "Three, Zero, Seven, ", which
		// becomes "Three, Zero, Seven".
		returnValue = returnValue.Remove (returnValue.Length - 2, 2);

		return returnValue;

	}

	private int[] generateRandomSequence() {

		int[] randomArray = new int[3];
		
		for (int i = 0; i < 3; i++) {
			
			// The upper bound is exclusive, so each digit is 0 to 9 and always matches one of the
			// branches above.
			randomArray[i] = Random.Range(0, 10);

		}

		code = randomArray;

		return randomArray;
	
	}

}
