/*
 * Empty ScriptableObject type with no fields or methods.
 */
using UnityEngine;


public class SpawnData1 : ScriptableObject
{
   
   
}
