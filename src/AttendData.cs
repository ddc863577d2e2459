/*
 * Plain record of a day number with its coin and heart counts.
 */
using UnityEngine;

public class AttendData {
	public int _day;
	public int _coinCount;
	public int _heartCount;
}
