/// <summary>
/// Lets car components lazily find and reuse the BaseCar on their object.
/// </summary>
public class CarComponentBase : OptimizedGameObject
{
	private BaseCar _cachedCar;

	public BaseCar cachedCar
	{
		get
		{
			if (_cachedCar == null)
			{
				_cachedCar = GetComponent<BaseCar>();
			}
			return _cachedCar;
		}
	}
}
