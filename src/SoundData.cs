/*
 * Holds one sound entry: its index, location, type, value and loaded clip.
 */
using UnityEngine;

public class SoundData
{
    public int _index;
    public string _path;
    public string _fileName;
    public int _type;
    public int _value;
    public AudioClip _audioClip;
}
