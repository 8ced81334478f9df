using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A coin that pops out of a treasure floor: it flies up and sideways for a moment, then goes away.
	/// </summary>
	public class TreasureCoin : MonoBehaviour
	{
		private const float LifeTime = 1f;
		private const float RiseSpeed = 6f;

		private int _value;
		private float _speed;
		private float _age;
		private bool _isShown;

		public void Show(int pValue, Vector3 pPosition, float pSpeed, float pScale)
		{
			_value = pValue;
			_speed = pSpeed;
			_age = 0;
			_isShown = true;
			transform.position = pPosition;
			transform.localScale = Vector3.one * pScale;

			tk2dTextMesh text = GetComponentInChildren<tk2dTextMesh>();
			if (text != null)
			{
				text.text = _value.ToString();
				text.Commit();
			}
		}

		protected void Update()
		{
			if (!_isShown)
				return;

			_age += Time.deltaTime;
			transform.position += new Vector3(_speed, RiseSpeed, 0) * Time.deltaTime;
			if (_age >= LifeTime)
			{
				_isShown = false;
				Destroy(gameObject);
			}
		}
	}
}
