/*
 * Declares an empty MonoBehaviour next to a using directive for the Facebook.Unity namespace.
 */
using UnityEngine;
using Facebook.Unity;

public class TestDLL : MonoBehaviour
{
}
