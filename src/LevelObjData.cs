/*
 * Serializable record of one placed level object: prefab index and name, position, z rotation,
 * scale, a prop flag held as an int, and four extra float values. The constructor sets every field
 * except _value to _value4, which stay 0 until assigned.
 */
using UnityEngine;

 [System.Serializable]
public class LevelObjData
{
	public int _index;
	
	public string _name;
	
	public float _xPos;
	
	public float _yPos;
	
	public float _zPos;

	public float _zRotation;

	public int _isProp;

	public float _value;
	
	public float _value2;
	
	public float _value3;
	
	public float _value4;

	public float _xScale;

	public float _yScale;
	
	public LevelObjData(int index, string name, float x, float y, float z, float rotation, float xScale, float yScale, int isProp)
	{
		_index = index;
		
		_name = name;
		
		_xPos = x;
		
		_yPos = y;
		
		_zPos = z;

		_zRotation = rotation;

		_xScale = xScale;

		_yScale = yScale;

		_isProp = isProp;
	}
}
