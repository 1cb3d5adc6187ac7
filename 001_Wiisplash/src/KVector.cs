using System;

namespace Wii_splash
{
    /// <summary>
    /// this represents an elementary math vector in 3d and supplies methods
    /// for vector addition, substraction, etc..
    /// </summary>
    class KVector : IComparable
    {

        public float x;
        public float y;
        public float z;

        /// <summary>
        /// create a new vector and initialize all attribs to 0
        /// </summary>
        public KVector() {}

        /// <summary>
        /// copy constructor using a float.
        /// </summary>
        public KVector(float p_i)
        {
            z = x = y = p_i;           
        }

        /// <summary>
        /// copy constructor using an int.
        /// </summary>
        public KVector(int p_i)
        {
            z = x = y = p_i;   
        }

        /// <summary>
        /// copy constructor using x, y and z floats
        /// </summary>
        public KVector(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        /// <summary>
        /// copy constructor using x, y and z ints
        /// </summary>
        public KVector(int p_x, int p_y, int p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;   
        }

        /// <summary>
        /// makes the object comparable to others
        /// </summary>
        public override bool Equals(object obj)
        {

            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            KVector p2 = (KVector)obj;

            // Exact float comparison, so vectors that differ only by rounding are different keys.
            if( (x == p2.x && y == p2.y) && z == p2.z)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// returns an arbitraty integer with property that
        /// if A == B then hash_code(A) == hash_code(B)
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the per-field hashes so vectors that compare equal always hash equal,
            // which dictionaries keyed by KVector depend on.
            return this.x.GetHashCode() * 6967 
                + this.y.GetHashCode() * 7753
                + this.z.GetHashCode() * 5701;
        }
  
        
        /// <summary>
        /// returns the sum of two vectors
        /// </summary>
        public static KVector operator +(KVector p_x, KVector p_v)
        {
            return new KVector(p_x.x + p_v.x, p_x.y + p_v.y, p_x.z + p_v.z);
        }

        public static KVector operator +(KVector p_v, float p_f)
        {
            return new KVector(p_f + p_v.x, p_f + p_v.y, p_f + p_v.z);
        }

        /// <summary>
        /// returns the difference between two vectors;
        /// </summary>
        public static KVector operator -(KVector p_x, KVector p_v)
        {
            return new KVector(p_x.x - p_v.x, p_x.y - p_v.y, p_x.z - p_v.z);
        }

        /// <summary>
        /// multiply a vector with a float.
        /// </summary>
        public static KVector operator *(float p_f, KVector p_v)
        {
            return new KVector(p_f * p_v.x, p_f * p_v.y, p_f * p_v.z);
        }

        public static KVector operator *(KVector p_v, float p_f)
        {
            return new KVector(p_f * p_v.x, p_f * p_v.y, p_f * p_v.z);
        }

        /// <summary>
        /// divide a vector with a devisor.
        /// </summary>
        public static KVector operator /(KVector p_v, float p_f)
        {
            return new KVector(p_v.x / p_f, p_v.y / p_f, p_v.z / p_f);
        }

        /// <summary>
        /// makes this vectors normalized
        /// </summary>
        public void Normalize()
        {
                // A zero vector gives a modulo of 0 and the division turns every field into NaN.
                float mod = Modulo();
                x /= mod;
                y /= mod;
                z /= mod;
        }

        /// <summary>
        /// get the modulo or the vector as float, note:
        /// modulo is the length of the vector.
        /// </summary>
        public float Modulo()
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// returns the sqared modulo of a vector
        /// </summary>
        public float SquaredModulo()
        {
            return x * x + y * y +z*z;
        }

        /// <summary>
        /// Orders by y first, then x, then z, using the sign of the difference.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj.GetType() == GetType())
            {
                if (Equals((KVector)obj))
                {
                    return 0;
                }
                else
                {
                    KVector other = (KVector)obj - this;
                    if (other.y != 0)
                    {
                        return Math.Sign(other.y);
                    }
                    else if (other.x != 0)
                    {
                        return Math.Sign(other.x);
                    }
                    else
                    {
                        return Math.Sign(other.z);
                    }
                }
            }
            else
            {
                throw (new ArgumentException("Object not of type KVector!"));
            }
        }

    }
}
