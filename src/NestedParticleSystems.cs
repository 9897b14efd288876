using UnityEngine;

/// <summary>
/// Marks the root of a group of child particle systems (Car.stuntParticles).
/// </summary>
public class NestedParticleSystems : MonoBehaviour
{
}
