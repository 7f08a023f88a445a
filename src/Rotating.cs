/*
 * Turns its transform about the local Z axis by -_Speed degrees per second every frame, with a
 * default of 400.
 */
using UnityEngine;

public class Rotating : MonoBehaviour {
	private Transform _trans;
	private float _speed = 400;

	void Start()
	{
		_trans = transform;
	}
	
	void Update ()
	{
		_trans.Rotate(Vector3.forward * Time.deltaTime *-_Speed);
	}

	public float _Speed{
		set{
			_speed = value;
		}
		get{
			// A speed of zero is reset to 400, so setting 0 does not stop the rotation.
			if(_speed==0)
			{
				_speed = 400;
			}
			return _speed;
		}
	}
}
