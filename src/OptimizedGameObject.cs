using UnityEngine;

// Base behaviour with lazily cached components: each is looked up on first use, not in Awake,
// because subclasses declare their own Awake and use these inside it.
public class OptimizedGameObject : MonoBehaviour
{
	private Transform _cachedTransform;
	private Camera _cachedCamera;
	private PoolManaged _cachedPoolManaged;

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public Camera cachedCamera
	{
		get
		{
			if (_cachedCamera == null)
			{
				_cachedCamera = GetComponent<Camera>();
			}
			return _cachedCamera;
		}
	}

	public PoolManaged cachedPoolManaged
	{
		get
		{
			if (_cachedPoolManaged == null)
			{
				_cachedPoolManaged = GetComponent<PoolManaged>();
			}
			return _cachedPoolManaged;
		}
	}
}
