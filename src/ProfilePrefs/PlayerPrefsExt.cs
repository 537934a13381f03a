/*
 * Helpers for storing values. PlayerPrefsExt saves bools as 0/1 ints. Bool, Float and Int keep
 * their value in memory masked by a random offset, with a fresh offset on every write, and
 * implicit conversions let them stand in for plain values.
 */
using UnityEngine;
using System;

namespace ProfilePrefs
{
    public static class PlayerPrefsExt
    {
        public static bool GetBool(string key, bool defaultValue = false)
        {
            // Only a stored 1 reads as true; any other int reads as false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Stores the value XORed with a random bit. E.g. true with bit true stores false, and reading
    /// gives false XOR true, which is true.
    /// </summary>
    public class Bool
    {
        private bool m_value;
        private bool m_random;

        public Bool(bool value)
        {
            // Fields are zeroed first; the Value setter then picks the bit and the stored value.
            m_value = false;
            m_random = false;
            Value = value;
        }

        public bool Value
        {
            get { return m_value ^ m_random; }
            set 
            { 
                // Even numbers in -1000000..999999 give true; a negative even number has remainder
                // 0 as well.
                m_random = UnityEngine.Random.Range(-1000000, 1000000) % 2 == 0;
                m_value = value ^ m_random; 
            }
        }

        public static implicit operator bool(Bool i)
        {
            return i.Value;
        }

        public static implicit operator Bool(bool i)
        {
            // Each conversion creates a new Bool with its own random bit.
            return new Bool(i);
        }
    }

    /// <summary>
    /// Stores the value shifted by a random offset; the shifted value is kept in a double, so reading
    /// subtracts the offset back without losing the float's low bits.
    /// </summary>
    public struct Float
    {
        private double m_value;
        private double m_random;

        public Float(float f)
        {
            m_value = 0;
            m_random = 0;
            Value = f;
        }

        public float Value
        {
            get { return (float)(m_value - m_random); }
            set 
            { 
                // Example: 3.5 with offset 120000.25 stores 120003.75, and reading subtracts the
                // offset back to 3.5.
                m_random = UnityEngine.Random.Range(-1000000f, 1000000f);
                m_value = value + m_random; 
            }
        }

        public static implicit operator float(Float i)
        {
            return i.Value;
        }

        public static implicit operator Float(float i)
        {
            return new Float(i);
        }
    }

    /// <summary>
    /// Same masking as Float, kept exact in an int, since the offset lies in -1000000..999999 and int
    /// arithmetic wraps symmetrically.
    /// </summary>
    public struct Int
    {
        private int m_value;
        private int m_random;

        public Int(int value)
        {
            m_value = 0;
            m_random = 0;
            Value = value;
        }

        public int Value
        {
            get { return m_value - m_random; }
            set 
            { 
                // Example: 10 with offset -500 stores -490, and reading returns 10.
                m_random = UnityEngine.Random.Range(-1000000, 1000000);
                m_value = value + m_random; 
            }
        }

        public static implicit operator int(Int i)
        {
            return i.Value;
        }

        public static implicit operator Int(int i)
        {
            // Assigning an int creates a new struct with a fresh offset.
            return new Int(i);
        }
    }
}
