/*
 * Packs values clamped to 0..1 into one float: three at 8 bits or two at 12 bits. Either way the
 * packed integer is at most 2^24-1, so a float holds it exactly.
 */
using UnityEngine;

public static class Packer 
{
    // encode 3 normalized floats into one floating point number
    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;

		// For x=1, y=0.5, z=0: 255 + (127 << 8) + 0 = 32767.
		return (Mathf.FloorToInt(z * 0xff) << 16) + (Mathf.FloorToInt(y * 0xff) << 8) + Mathf.FloorToInt(x * 0xff); // 255 as 1f
    }
    
    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        
		// For x=1, y=0.5: 4095 + (2047 << 12) = 8388607.
		return (Mathf.FloorToInt(y * 0xfff) << 12) + Mathf.FloorToInt(x * 0xfff); // 4095 as 1f
    }
}
