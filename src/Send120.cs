/*
 * Holds a byte array in img, null until a caller assigns it.
 */
using UnityEngine;

public class Send120 : BaseSend
{
    public byte[] img = null;

    public Send120()
    {

    }

}
